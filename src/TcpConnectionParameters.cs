/*
 * Value pairing a host address with a 16-bit TCP port, settable only through the constructor.
 */
namespace DortaRia
{
    public struct TcpConnectionParameters
    {
        public TcpConnectionParameters(string address, ushort port)
        {
            Address = address;
            Port = port;
        }

        public string Address { get; private set; }
        public ushort Port { get; private set; }
    }
}
