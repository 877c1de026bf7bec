using System;

namespace QuaraNo.Cms.Messaging.Common {
    /// <summary>
    /// Exception for UND origin event factory call
    /// </summary>
    public class OriginUndefinedException : Exception {
        /// <summary>
        /// Default constructor
        /// </summary>
        public OriginUndefinedException() : base() {
        }
    }

    /// <summary>
    /// Exception for no lock exception
    /// </summary>
    public class LockFailedException : Exception {

        /// <summary>
        /// Default constructor
        /// </summary>
        public LockFailedException() : base() {
        }
    }

    /// <summary>
    /// Exception for timeout errors
    /// </summary>
    public class LockedTimeoutException : Exception {

        /// <summary>
        /// Default error
        /// </summary>
        public LockedTimeoutException() : base() {
        }
    }
}
