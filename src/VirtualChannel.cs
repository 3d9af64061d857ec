/*
 * Simulates a channel against an in-process VirtualDevice. Each Write hands the written bytes to
 * the device and keeps its reply, which later Reads return in order from a cursor. Clear discards
 * the reply. Close drops the device, after which IsOpen and TryOpen both return false.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using log4net;

namespace DortaRia
{
	public class VirtualChannel : TransmissionChannel
	{

		private readonly static ILog _log = LogManager.GetLogger(nameof(VirtualChannel));

		public VirtualChannel(VirtualDevice device)
		{
			VirtualDevice = device;
		}

		protected VirtualDevice VirtualDevice { get; private set; }


		/// <summary>
		/// The device's reply to the latest Write, or null when nothing is pending.
		/// </summary>
		byte[] lastResponse;

		/// <summary>
		/// Index of the next reply byte to hand out.
		/// </summary>
		int lastResponseIndex;

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (null == lastResponse)
			{
				return 0;
			}

			// Example: a 5-byte reply with the cursor at 3 and count 10 copies 2 bytes.
			if (count > lastResponse.Length - lastResponseIndex)
			{
				count = lastResponse.Length - lastResponseIndex;
			}
			for (int i = 0; i < count; ++i)
			{
				buffer[offset+i] = lastResponse[lastResponseIndex];
				++lastResponseIndex;
			}

			return count;
		}

		public override int Clear()
		{
			if (null == lastResponse)
			{
				return 0;
			}

			var count = lastResponse.Length;
			// Returns the full reply length, including bytes already read.
			lastResponse = null;
			return count;
		}

		public override Task Write(byte[] buffer, int offset = 0, int count = 0)
		{
			if (count < 1)
			{
				count = buffer.Length - offset;
			}

			try
			{
				// A new reply replaces any unread rest of the previous one and resets the cursor.
				lastResponse = VirtualDevice.Respond(buffer, offset, count);
				lastResponseIndex = 0;
			}
			catch (Exception ex)
			{
				_log.Error(MethodBase.GetCurrentMethod().Name, ex);
				return Task.FromException(ex);
			}

			return Task.FromResult(0);
		}

		public override bool TryOpen()
		{
			if (null != VirtualDevice) return true;
			else return false;
		}

		public override bool IsOpen()
		{
			return null != VirtualDevice;
		}

		public override bool HasData()
		{
			// True only while unread reply bytes remain.
			return lastResponse != null ? lastResponse.Length - lastResponseIndex > 0 : false;
		}

		public override void Close()
		{
			VirtualDevice = null;
		}

		public override TransmissionType GetTransmissionType()
		{
			return new VirtualTransmissionType();
		}

	}

	public class VirtualTransmissionType : TransmissionType
	{
	}
}
