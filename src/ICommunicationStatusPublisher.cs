namespace DortaRia
{
    /// <summary>
    /// Interface for protocols that can receive communication status updates.
    /// </summary>
    public interface ICommunicationStatusPublisher
    {
        /// <summary>
        /// Subscribe to receive communication status updates.
        /// </summary>
        /// <param name="callback">The callback to invoke when status changes.</param>
        void SubscribeToStatus(System.Action<object, CommunicationStatus> callback);
    }
}
