using System;

namespace DortaRia {

    /// <summary>
    /// Exception wrapping any internal faulting condition.
    /// </summary>
    public class RequestFailureException : Exception {
        /// <summary>
        /// Construct a new RequestFailureException.
        /// </summary>
        public RequestFailureException() {
        }
    }
}
