/*
 * Abstract device that answers a slice of request bytes with response bytes.
 */
namespace DortaRia {
    public abstract class VirtualDevice {
        public abstract byte[] Respond(byte[] request, int offset, int length);
    }
}
