// Stand-in for the 5000-series monitor, for trying the Modbus RTU and DNP3 Ethernet connections here; no real device.
// Its Modbus RTU port: every request frame is answered by the project's own VirtualGridscan5000.
using System;
using System.Net.Sockets;
using DortaRia;

namespace GridscanStandIn
{
    /// <summary>
    /// Modbus RTU over TCP on 127.0.0.1. Holds no register data of its own: each request frame is
    /// passed whole to VirtualGridscan5000.Respond and its reply is sent back.
    /// </summary>
    public class ModbusBridge : LoopbackServer
    {
        private readonly VirtualGridscan5000 device = new VirtualGridscan5000();

        public ModbusBridge(int port) : base(port) { }

        protected override void Serve(NetworkStream stream)
        {
            // Address, function, register, count, byte count, at most 255 data octets and the CRC.
            var buffer = new byte[9 + 255];

            while (ReadFully(stream, buffer, 0, 2))
            {
                int length;
                int have = 2;
                switch (buffer[1])
                {
                    case 0x03:
                    case 0x06:
                        length = 8;
                        break;
                    case 0x10:
                        if (!ReadFully(stream, buffer, 2, 5))
                        {
                            return;
                        }
                        have = 7;
                        length = 9 + buffer[6];
                        break;
                    default:
                        // Unknown length: pass on what has arrived, the device answers it with an exception.
                        length = 2 + (stream.DataAvailable ? stream.Read(buffer, 2, buffer.Length - 2) : 0);
                        have = length;
                        break;
                }

                if (!ReadFully(stream, buffer, have, length - have))
                {
                    return;
                }

                var request = new byte[length];
                Array.Copy(buffer, request, length);

                // One simulated device for every client; its exception reply buffer is shared.
                lock (device)
                {
                    byte[] reply = device.Respond(request, 0, length);
                    stream.Write(reply, 0, reply.Length);
                }
            }
        }
    }
}
