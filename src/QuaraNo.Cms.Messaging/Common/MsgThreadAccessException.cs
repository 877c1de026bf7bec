using System;

namespace QuaraNo.Cms.Messaging.Common
{
    /// <summary>
    /// Exception thrown when thread is not accessible to the user.
    /// </summary>
    public class MsgThreadAccessException : Exception { 
        
        /// <summary>
        /// Carries no thread or user details; callers distinguish it by type alone.
        /// </summary>
        public MsgThreadAccessException()
        {
        }
    }
}
