/*
 * Abstract contract for a byte channel that can be opened, written, polled, read, drained and
 * closed. The second class adds a stored value-type parameter set whose setter subclasses can
 * override to push changes to the underlying connection.
 */
using System.Threading.Tasks;

namespace DortaRia
{
    public abstract class TransmissionChannel
    {
        public abstract int Read(byte[] buffer, int offset, int count);
        /// <summary>
        /// Each channel in this document treats a count below 1 as the rest of the buffer from
        /// offset.
        /// </summary>
        public abstract Task Write(byte[] buffer, int offset = 0, int count = 0);
        public abstract bool HasData();
        public abstract bool IsOpen();
        public abstract bool TryOpen();
        public abstract void Close();
        public abstract int Clear();
        public abstract TransmissionType GetTransmissionType();
    }

    public abstract class ParameterizedTransmissionChannel<P> : TransmissionChannel where P : struct
    {
        protected P ConnectionParameters;

        public virtual P GetConnectionParameters() => ConnectionParameters;

        public virtual void SetConnectionParameters(P connectionParameters) => ConnectionParameters = connectionParameters;
    }
}
