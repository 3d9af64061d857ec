/*
 * Wraps a System.IO.Ports SerialPort as a transmission channel and echoes the bytes it receives,
 * clears and sends to the console through Utilities.ByteArrayToString. Reads are capped at the
 * bytes already waiting and at the space left in the buffer. A failing read or open is logged and
 * reported as 0 bytes or false. A failing write is logged and returned as a faulted task.
 * Parameter changes are compared with the stored set, and only baud rate, parity and stop bits are
 * written to the port before the new set is stored.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading.Tasks;
using log4net;

namespace DortaRia
{
	public class SerialChannel : ParameterizedTransmissionChannel<SerialConnectionParameters>, IDisposable
	{

		protected SerialPort Port { get; set; }

		private readonly static ILog _log = LogManager.GetLogger(nameof(SerialChannel));

		public SerialChannel(SerialPort port)
		{
			// The other fields take the struct constructor's defaults, not the port's current
			// settings.
			this.ConnectionParameters = new SerialConnectionParameters(port.PortName, port.BaudRate, port.Parity, port.StopBits);

			this.Port = port;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Example: count 64 with 10 bytes waiting and a 32-byte buffer at offset 28 becomes
			// 10, then 4.
			if (count > Port.BytesToRead)
			{
				count = Port.BytesToRead;
			}

			if (count > buffer.Length - offset)
			{
				count = buffer.Length - offset;
			}

			try
			{

				var amt = Port.Read(buffer, offset, count);
				if (amt > 0)
				{
					// Copies only the bytes just read, so the log shows these and not the rest of
					// the buffer.
					var arr = new byte[amt];
					for (int i=0;i<arr.Length;++i)
					{
						arr[i] = buffer[offset + i];
					}
					Console.WriteLine("    <<      SERIAL RECEIVED: " + Utilities.ByteArrayToString(arr));
				}
				return amt;
				
				

			}
			catch (Exception ex)
			{
				// Any exception is logged and the caller sees 0 bytes read.
				_log.Error(MethodBase.GetCurrentMethod().Name, ex);
			}

			return 0;
		}

		public override int Clear()
		{
			var numCleared = 0;
			// Loops because more bytes can arrive while draining. Each pass reads a buffer sized
			// to what is waiting, and the sum of all reads is returned.
			while (Port.BytesToRead > 0)
			{
				
				var buffer = new byte[Port.BytesToRead];
				numCleared += Port.Read(buffer, 0, buffer.Length);
				Console.WriteLine("    --      SERIAL CLEARED : " + Utilities.ByteArrayToString(buffer));
			}
			return numCleared;
		}

		/// <summary>
		/// A count below 1 sends the rest of the buffer from offset; the log then shows the whole
		/// buffer.
		/// </summary>
		public override Task Write(byte[] buffer, int offset = 0, int count = 0)
		{
			if (count < 1)
			{
				count = buffer.Length - offset;
				Console.WriteLine("    >>      SERIAL SENT: " + Utilities.ByteArrayToString(buffer));
			}
			else
			{
				var arr = new byte[count];

				for (int i=0;i<count; ++i)
				{
					arr[i] = buffer[offset + i];
				}

				Console.WriteLine("    >>      SERIAL SENT: " + Utilities.ByteArrayToString(arr));
			}

			try
			{
				Port.Write(buffer, offset, count);
			}
			catch(Exception ex)
			{
				_log.Error(MethodBase.GetCurrentMethod().Name, ex);
				// The error goes back in the task instead of being thrown. A successful write
				// completes synchronously.
				return Task.FromException(ex);
			}

			return Task.FromResult(0);
		}

		public override bool HasData()
		{
			return Port.BytesToRead > 0;
		}

		public override void Close()
		{
			if (Port.IsOpen)
			{
				Port.Close();
			}
		}

		public override bool IsOpen()
		{
			return Port.IsOpen;
		}

		public override bool TryOpen()
		{
			// An already open port counts as success.
			if (Port.IsOpen) return true;
			try
			{
				Port.Open();
			}
			catch (Exception ex)
			{
				_log.Error(MethodBase.GetCurrentMethod().Name, ex);
				return false;
			}
			return true;
		}

		public override void SetConnectionParameters(SerialConnectionParameters connectionParameters)
		{
			// Each setting is compared with the stored set, so unchanged values are not written to
			// the port again.
			if (connectionParameters.BaudRate != ConnectionParameters.BaudRate)
			{
				Port.BaudRate = connectionParameters.BaudRate;
				Console.WriteLine($"Underlying serial port was set to baud rate: {connectionParameters.BaudRate}");
			}
			if (connectionParameters.ParityBit != ConnectionParameters.ParityBit)
			{
				Port.Parity = connectionParameters.ParityBit;
				Console.WriteLine($"Underlying serial port was set to parity: {connectionParameters.ParityBit}");
			}
			if (connectionParameters.StopBits != ConnectionParameters.StopBits)
			{
				Port.StopBits = connectionParameters.StopBits;
				Console.WriteLine($"Underlying serial port was set to stop bits: {connectionParameters.StopBits}");
			}
			// The new set is stored only after the port has been updated, so later comparisons use
			// it.
			base.SetConnectionParameters(connectionParameters);
		}

		public virtual void Dispose()
		{
			Console.WriteLine("Disposed of serial port");
			Port.Close();
			Port.Dispose();
		}

		public override TransmissionType GetTransmissionType()
		{
			// Returns a snapshot of the current parameters. A later change does not alter a type
			// already returned.
			return new SerialTransmissionType(ConnectionParameters);
		}
	}

	public class SerialTransmissionType : TransmissionType
	{
		public SerialTransmissionType(SerialConnectionParameters connectionParameters)
		{
			Parameters = connectionParameters;
		}

		public SerialConnectionParameters Parameters { get; private set; }
	}
}
