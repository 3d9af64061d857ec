/*
 * Value-type serial settings. The constructor takes the name, baud rate, parity and stop bits, and
 * fixes the rest at 8 data bits, no handshaking, a 2500 ms read timeout and a 1000 ms write
 * timeout. ApplyAll copies every setting onto a SerialPort. Because it is a struct, assigning it
 * copies the values, and changes to a copy do not reach the original.
 */
using System.IO.Ports;

namespace DortaRia
{
    public struct SerialConnectionParameters
    {
        public SerialConnectionParameters(string portName, int baudRate, Parity parityBit, StopBits stopBits)
        {
            PortName = portName;
            BaudRate = baudRate;
            ParityBit = parityBit;
			StopBits = stopBits;

            DataBits = 8;
            Handshake = Handshake.None;
            ReadTimeout = 2500;
            WriteTimeout = 1000;
        }

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public StopBits StopBits { get; set; }
        public Parity ParityBit { get; set; }
        public int DataBits { get; set; }
        public Handshake Handshake { get; set; }
        public int ReadTimeout { get; set; }
        public int WriteTimeout { get; set; }

        public void ApplyAll(SerialPort port)
        {
            // A null name leaves the port's existing name as it is. Every other setting is always
            // written.
            if (PortName != null)
            {
                port.PortName = PortName;
            }
            port.BaudRate = BaudRate;
            port.DataBits = DataBits;
            port.Parity = ParityBit;
            port.StopBits = StopBits;
            port.Handshake = Handshake;
            port.ReadTimeout = ReadTimeout;
            port.WriteTimeout = WriteTimeout;
        }
    }
}
