/*
 * Builds read and write messages for a field accessor of type F, then sends one over a channel or
 * awaits a response.
 */
using System.Threading.Tasks;

namespace DortaRia
{
    public interface IMessageProtocol<F>
    {
        IMessage GetReadMessage(F fieldAccessor);
        IMessage GetWriteMessage(F fieldAccessor, byte[] data);

        Task SendRequest(TransmissionChannel channel, IMessage message);
        /// <summary>
        /// The timeout bounds how long the listen waits.
        /// </summary>
        Task<IMessage> ListenResponse(TransmissionChannel channel, int timeout);
    }
}
