/*
 * Carries channel bytes over TCP to the address and port in its parameters. Reads, writes and
 * polls go straight to the client's network stream, so they need a connected client. Errors from
 * these calls are thrown to the caller, and only TryOpen logs and absorbs them.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Reflection;
using log4net;

namespace DortaRia
{
    /// <summary>
    /// Network channel over a TcpClient that each TryOpen makes anew, so a failed or dropped
    /// connection can be opened again; Close does not disconnect it.
    /// </summary>
    public class TcpChannel : ParameterizedTransmissionChannel<TcpConnectionParameters>
	{

		private readonly ILog _log = LogManager.GetLogger(nameof(TcpChannel));

		public TcpChannel(TcpConnectionParameters parameters)
        {
            ConnectionParameters = parameters;
        }
        private TcpClient _tcpClient = new TcpClient();

        public override int Read(byte[] buffer, int offset, int count)
        {
            // NetworkStream.Read blocks until some data arrives and returns 0 once the remote side
            // has closed.
            return _tcpClient.GetStream().Read(buffer, offset, count);
        }

        public override int Clear()
        {
            var size = 0;
            // Drains in 16-byte chunks while the stream reports data available, and returns the
            // total read.
            while (HasData())
            {
                var arr = new byte[16];
                size += Read(arr, 0, 16);
            }
            return size;
        }

        public override Task Write(byte[] buffer, int offset = 0, int count = 0)
        {
            if (count < 1)
            {
                count = buffer.Length - offset;
            }
            // Writes synchronously, so the returned task is already complete and a failure is
            // thrown rather than placed in the task.
            _tcpClient.GetStream().Write(buffer, offset, count);
			// Logs the whole buffer regardless of offset and count.
			_log.Info($"    >>      TCP SENT: " + Utilities.ByteArrayToString(buffer));
			return Task.FromResult(0);
        }

        public override bool TryOpen()
        {
            // An existing connection makes TryOpen return false, while SerialChannel returns true
            // when already open.
            if (_tcpClient.Connected) return false;
            try
            {
                // The old client is closed before it is replaced so its socket is released.
                _tcpClient.Close();
                _tcpClient = new TcpClient();
                // Blocks until connected or throws. A throw is logged and reported as false.
                _tcpClient.Connect(ConnectionParameters.Address, ConnectionParameters.Port);
			}
            catch(Exception ex)
            {
				_log.Error(MethodBase.GetCurrentMethod().Name, ex);
				return false;
            }
            return true;

        }

        public override bool IsOpen()
        {
            // TcpClient.Connected reflects the state as of the last socket operation, not a live
            // check.
            return _tcpClient.Connected;
        }

        public override bool HasData()
        {
            return _tcpClient.GetStream().DataAvailable;
        }

        public override void Close()
        {

        }

        public override TransmissionType GetTransmissionType()
        {
            return new TcpTransmissionType(ConnectionParameters);
        }
    }

    public class TcpTransmissionType : TransmissionType
    {
        public TcpTransmissionType(TcpConnectionParameters connectionParameters)
        {
            Parameters = connectionParameters;
        }

        public TcpConnectionParameters Parameters { get; private set; }
    }
}
