using System;

namespace DortaRia {
    /// <summary>
    /// Exception to indicate the current request has been prompted for cancellation.
    /// </summary>
    public class RequestCancelledException : Exception {
        /// <summary>
        /// Construct a new RequestCancelledException instance.
        /// </summary>
        public RequestCancelledException() {
        }
    }
}
