using System.Threading.Tasks;

namespace DortaRia
{
    /// <summary>
    /// Interface for objects that need to be notified when protocols connect to them.
    /// </summary>
    /// <typeparam name="T">The type of object that can connect to protocols.</typeparam>
    public interface IConnectionListener<T>
    {
        /// <summary>
        /// Called when this object is connected by a protocol.
        /// </summary>
        /// <param name="connectedObject">The object being connected (e.g., this Device).</param>
        /// <returns>Task that completes when the connection is established.</returns>
        Task OnConnected(T connectedObject);

        /// <summary>
        /// Called when this object is disconnected by a protocol.
        /// </summary>
        /// <param name="connectedObject">The object being disconnected.</param>
        void OnDisconnected(T connectedObject);
    }
}
