using System;

namespace QuaraNo.Cms.Messaging.Common
{
    /// <summary>
    /// Exception when the entity is already registered.
    /// </summary>
    public class EntityAlreadyRegisteredException : Exception
    {
        /// <summary>
        /// Parameterless only, so message and inner exception keep the base defaults.
        /// </summary>
        public EntityAlreadyRegisteredException()
        {
        }
    }
}
