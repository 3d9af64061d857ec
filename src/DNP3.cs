using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DortaRia
{
    /// <summary>
    /// DNP3 (IEEE 1815) for the 5000-series outstation: link frames with CRC-16/DNP blocks, one
    /// transport segment per message, and one object per request. Values are little-endian.
    /// </summary>
    public class DNP3
    {
        public enum Dnp3FunctionCode : byte
        {
            Read = 0x01,
            Write = 0x02,
            Select = 0x03
        }

        /// <summary>
        /// Addresses from the device's point of view: SourceAddress is the outstation's own,
        /// DestinationAddress the master's. Requests go to SourceAddress from DestinationAddress.
        /// </summary>
        public struct DeviceParameters
        {
            public DeviceParameters(UInt16 source, UInt16 destination)
            {
                SourceAddress = source;
                DestinationAddress = destination;
            }

            public UInt16 SourceAddress { get; private set; }
            public UInt16 DestinationAddress { get; private set; }
        }

        public interface IDevice
        {
            Task<DeviceParameters> GetDnp3Parameters();
            Task SetDnp3Parameters(DeviceParameters parameters);
            void AddListener_Dnp3Parameters(Action<object, DeviceParameters> callback);
        }

        #region FIELDS
        /// <summary>
        /// One point: object group, variation and index, and the function its value is written
        /// with (Read fields are written with WRITE). Cacheable and Writable record the field
        /// table's flags; nothing here enforces them.
        /// </summary>
        public abstract class Field : IComparable, IGenericProcessor
        {
            protected Field(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable, bool Writable)
            {
                this.StartGroup = StartGroup;
                this.Variation = Variation;
                this.PointNr = PointNr;
                this.FunctionCode = FunctionCode;
                this.Cacheable = Cacheable;
                this.Writable = Writable;
            }

            public byte StartGroup { get; private set; }
            public byte Variation { get; private set; }
            public byte PointNr { get; private set; }
            public Dnp3FunctionCode FunctionCode { get; private set; }
            public bool Cacheable { get; private set; }
            public bool Writable { get; private set; }

            public abstract object ProcessToObject(byte[] data, int offset = 0);

            public int CompareTo(object obj) => SortKey.CompareTo(((Field)obj).SortKey);

            private int SortKey => StartGroup << 16 | PointNr << 8 | Variation;
        }

        public abstract class Field<T> : Field, ITypedProcessor<T>
        {
            protected Field(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable, bool Writable)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable) { }

            public override object ProcessToObject(byte[] data, int offset = 0) => Process(data, offset);

            public abstract T Process(byte[] data, int offset = 0);

            public abstract byte[] ProcessToBytes(T data);
        }

        public class UInt16Field : Field<UInt16>
        {
            public UInt16Field(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable = false, bool Writable = true)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable) { }
            public override UInt16 Process(byte[] data, int offset = 0) => BitConverter.ToUInt16(data, offset);
            public override byte[] ProcessToBytes(UInt16 data) => BitConverter.GetBytes(data);
        }

        public class Int16Field : Field<Int16>
        {
            public Int16Field(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable = false, bool Writable = true)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable) { }
            public override Int16 Process(byte[] data, int offset = 0) => BitConverter.ToInt16(data, offset);
            public override byte[] ProcessToBytes(Int16 data) => BitConverter.GetBytes(data);
        }

        public class Int32Field : Field<Int32>
        {
            public Int32Field(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable = false, bool Writable = true)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable) { }
            public override Int32 Process(byte[] data, int offset = 0) => BitConverter.ToInt32(data, offset);
            public override byte[] ProcessToBytes(Int32 data) => BitConverter.GetBytes(data);
        }

        public class UInt32Field : Field<UInt32>
        {
            public UInt32Field(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable = false, bool Writable = true)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable) { }
            public override UInt32 Process(byte[] data, int offset = 0) => BitConverter.ToUInt32(data, offset);
            public override byte[] ProcessToBytes(UInt32 data) => BitConverter.GetBytes(data);
        }

        public class FloatField : Field<float>
        {
            public FloatField(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable = false, bool Writable = true)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable) { }
            public override float Process(byte[] data, int offset = 0) => BitConverter.ToSingle(data, offset);
            public override byte[] ProcessToBytes(float data) => BitConverter.GetBytes(data);
        }

        /// <summary>
        /// ASCII text of at most StrLength characters; a read string ends at the first NUL or the
        /// end of the data.
        /// </summary>
        public class StringField : Field<string>
        {
            public StringField(byte StartGroup, byte Variation, byte PointNr, byte StrLength, Dnp3FunctionCode FunctionCode, bool Cacheable = false, bool Writable = true)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable)
            {
                this.StrLength = StrLength;
            }

            public byte StrLength { get; private set; }

            public override string Process(byte[] data, int offset = 0) => ModbusRTU.RegisterBytesToString(data, offset);

            public override byte[] ProcessToBytes(string data) => Encoding.ASCII.GetBytes(data.Length > StrLength ? data.Substring(0, StrLength) : data);
        }

        /// <summary>
        /// Milliseconds since 1970 UTC in six octets (group 50 variation 1).
        /// </summary>
        public class TimeField : Field<long>
        {
            public TimeField(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable = false, bool Writable = true)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable) { }

            public override long Process(byte[] data, int offset = 0)
            {
                var octets = new byte[8];
                Array.Copy(data, offset, octets, 0, 6);
                return BitConverter.ToInt64(octets, 0);
            }

            public override byte[] ProcessToBytes(long data) => BitConverter.GetBytes(data).Take(6).ToArray();
        }

        public class ByteField : Field<byte>
        {
            public ByteField(byte StartGroup, byte Variation, byte PointNr, Dnp3FunctionCode FunctionCode, bool Cacheable = false, bool Writable = true)
                : base(StartGroup, Variation, PointNr, FunctionCode, Cacheable, Writable) { }
            public override byte Process(byte[] data, int offset = 0) => data[offset];
            public override byte[] ProcessToBytes(byte data) => new byte[] { data };
        }
        #endregion

        #region MESSAGES
        /// <summary>
        /// A whole link frame carrying one application fragment: a request (control, function)
        /// or a response (control, function, IIN1, IIN2), then object headers and objects.
        /// </summary>
        public class ApplicationLayerMsg : IMessage
        {
            private readonly byte[] _frame;
            private readonly byte[] _application;

            public ApplicationLayerMsg(byte[] frame)
            {
                _frame = frame;
                TryParseLinkFrame(frame, 0, out _, out _, out _, out var userData);
                // The first user data octet is the transport header.
                _application = userData.Skip(1).ToArray();
            }

            public byte[] ToCompleteBytes() => _frame;

            /// <summary>
            /// The value octets of the first object, without index, flag or status; empty when
            /// there is no object.
            /// </summary>
            public byte[] ToContentBytes()
            {
                int at = FirstValue(out int size, out _);
                return at < 0 ? new byte[0] : _application.Skip(at).Take(size).ToArray();
            }

            /// <summary>
            /// For a response: IIN2 reports an unsupported function, an unknown object or a
            /// parameter error, or the first object's status octet is not 0.
            /// </summary>
            public bool HasErrors()
            {
                int at = FirstValue(out int size, out int status);
                return (_application[3] & 0x07) != 0 || (status > 0 && _application[at + size] != 0);
            }

            /// <summary>
            /// Offset of the first object's value in the application data, or -1 when there is no
            /// object header.
            /// </summary>
            private int FirstValue(out int size, out int status)
            {
                // Responses (function 0x81 and up) carry IIN1 and IIN2 after the function code.
                int at = _application[1] >= 0x81 ? 4 : 2;
                size = status = 0;
                if (_application.Length < at + 3)
                {
                    return -1;
                }

                byte qualifier = _application[at + 2];
                ObjectLayout(_application[at], _application[at + 1], out int flag, out size, out status);
                // Range octets by range specifier (start-stop 0/1/2, count 7/8/9, none 6), then
                // the first object's index prefix.
                return at + 3 + new[] { 2, 4, 8, 0, 0, 0, 0, 1, 2, 4 }[qualifier & 0x0F] + new[] { 0, 1, 2, 4 }[(qualifier >> 4) & 0x03] + flag;
            }
        }

        /// <summary>
        /// Requests to one outstation as UNCONFIRMED_USER_DATA; the application sequence number
        /// goes up by one per request built.
        /// </summary>
        public class SingleDeviceMessageProtocol : ParameterizedMessageProtocol<DeviceParameters>, IMessageProtocol<Field>
        {
            private byte _sequence;

            public SingleDeviceMessageProtocol(DeviceParameters parameters) : base(parameters) { }

            public IMessage GetReadMessage(Field fieldAccessor)
            {
                return Request(Dnp3FunctionCode.Read, ReadObjects(fieldAccessor));
            }

            /// <summary>
            /// One object with the value in data: qualifier 0x17 (count 1, one-octet index),
            /// except time (0x07, count 1) and internal indications (0x00, start = stop = point).
            /// Strings go with variation = their length.
            /// </summary>
            public IMessage GetWriteMessage(Field fieldAccessor, byte[] data)
            {
                byte group = fieldAccessor.StartGroup, point = fieldAccessor.PointNr;
                byte variation = group == 110 ? (byte)data.Length : fieldAccessor.Variation;
                var header = group == 50 ? new byte[] { group, variation, 0x07, 1 }
                    : group == 80 ? new byte[] { group, variation, 0x00, point, point }
                    : new byte[] { group, variation, 0x17, 1, point };

                // A flag octet (ONLINE) before the value and a status octet (0) after it, where
                // the object has them.
                ObjectLayout(group, variation, out int flag, out _, out int status);
                var value = new byte[flag + data.Length + status];
                if (flag > 0)
                {
                    value[0] = 0x01;
                }
                Array.Copy(data, 0, value, flag, data.Length);

                var function = fieldAccessor.FunctionCode == Dnp3FunctionCode.Read ? Dnp3FunctionCode.Write : fieldAccessor.FunctionCode;
                return Request(function, header.Concat(value).ToArray());
            }

            public async Task SendRequest(TransmissionChannel channel, IMessage message)
            {
                channel.Clear();
                await channel.Write(message.ToCompleteBytes());
            }

            /// <summary>
            /// Waits for one whole frame with good CRCs from the outstation to the master; other
            /// frames and stray octets are dropped. None within timeout ms: TimeoutException.
            /// </summary>
            public async Task<IMessage> ListenResponse(TransmissionChannel channel, int timeout)
            {
                var received = new List<byte>();
                var chunk = new byte[292];
                var clock = Stopwatch.StartNew();
                while (clock.ElapsedMilliseconds < timeout)
                {
                    // A TCP Read blocks, so only read what has arrived.
                    while (channel.HasData())
                    {
                        received.AddRange(chunk.Take(channel.Read(chunk, 0, chunk.Length)));
                    }

                    while (received.Count >= 10)
                    {
                        var octets = received.ToArray();
                        int length = LinkFrameLength(octets[2]);
                        bool header = octets[0] == 0x05 && octets[1] == 0x64 && CRC(octets, 0, 8) == BitConverter.ToUInt16(octets, 8);
                        if (header && octets.Length < length)
                        {
                            break;
                        }

                        if (header && TryParseLinkFrame(octets, 0, out _, out UInt16 destination, out UInt16 source, out _)
                            && source == Parameters.SourceAddress && destination == Parameters.DestinationAddress)
                        {
                            return new ApplicationLayerMsg(octets.Take(length).ToArray());
                        }

                        // A frame with a good header is dropped whole, anything else one octet at a time.
                        received.RemoveRange(0, header ? length : 1);
                    }

                    await Task.Delay(5);
                }

                throw new TimeoutException();
            }

            private IMessage Request(Dnp3FunctionCode function, byte[] objects)
            {
                // Control 0xC4: DIR and PRM set, UNCONFIRMED_USER_DATA.
                return new ApplicationLayerMsg(BuildLinkFrame(0xC4, Parameters.SourceAddress, Parameters.DestinationAddress, RequestUserData(ref _sequence, function, objects)));
            }
        }

        /// <summary>
        /// Master-side link exchange on a serial port: source is the master's own address,
        /// destination the outstation's.
        /// </summary>
        public class SingleDeviceDnp3Messager
        {
            private readonly SerialPort _port;
            private readonly ushort _source;
            private readonly ushort _destination;
            private byte _sequence;
            private bool _fcb;
            /// <summary>
            /// Frame count bit expected on the outstation's next confirmed frame; kept only to be
            /// cleared with the master's.
            /// </summary>
            private bool _outstationFcb;

            public SingleDeviceDnp3Messager(SerialPort port, ushort source, ushort destination)
            {
                _port = port;
                _source = source;
                _destination = destination;
            }

            public void SendMessage(byte[] message)
            {
                _port.Write(message, 0, message.Length);
            }

            /// <summary>
            /// RESET_LINK_STATES: DIR and PRM set, FCV 0, function 0.
            /// </summary>
            public byte[] reset_linkstate_header() => BuildLinkFrame(0xC0, _destination, _source, new byte[0]);

            /// <summary>
            /// Secondary ACK: DIR set, PRM 0, function 0.
            /// </summary>
            public byte[] ACK_req() => BuildLinkFrame(0x80, _destination, _source, new byte[0]);

            public void resetFcb()
            {
                _fcb = false;
            }

            public void resetOutstationFcb()
            {
                _outstationFcb = false;
            }

            /// <summary>
            /// READ of the switch-to-Modbus point as CONFIRMED_USER_DATA (DIR, PRM, FCV, function
            /// 3); FCB toggles per frame and is 1 on the first after a reset.
            /// </summary>
            public byte[] MakeBasicReadModbusSwitchFieldFrame()
            {
                _fcb = !_fcb;
                var userData = RequestUserData(ref _sequence, Dnp3FunctionCode.Read, ReadObjects(Series5000Dnp3Device.F_SwitchProtocol_Modbus));
                return BuildLinkFrame((byte)(0xD3 | (_fcb ? 0x20 : 0)), _destination, _source, userData);
            }
        }
        #endregion

        #region LINK LAYER
        /// <summary>
        /// CRC-16/DNP: reflected polynomial 0xA6BC, initial value 0, result complemented.
        /// </summary>
        public static UInt16 CRC(byte[] data, int offset, int length)
        {
            UInt16 crc = 0;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (UInt16)((crc >> 1) ^ 0xA6BC) : (UInt16)(crc >> 1);
                }
            }
            return (UInt16)~crc;
        }

        public static byte[] UInt16ToLoHiBytes(UInt16 value) => ModbusRTU.UInt16ToLoHiBytes(value);

        public static byte[] UInt16ToHiLoBytes(UInt16 value) => ModbusRTU.UInt16ToHiLoBytes(value);

        /// <summary>
        /// 05 64, LEN, CONTROL, DEST, SRC, header CRC, then the user data in blocks of at most 16
        /// octets, each followed by its CRC.
        /// </summary>
        public static byte[] BuildLinkFrame(byte control, UInt16 destination, UInt16 source, byte[] userData)
        {
            var frame = new List<byte> { 0x05, 0x64, (byte)(5 + userData.Length), control };
            frame.AddRange(UInt16ToLoHiBytes(destination));
            frame.AddRange(UInt16ToLoHiBytes(source));
            frame.AddRange(UInt16ToLoHiBytes(CRC(frame.ToArray(), 0, 8)));
            for (int i = 0; i < userData.Length; i += 16)
            {
                int n = Math.Min(16, userData.Length - i);
                frame.AddRange(userData.Skip(i).Take(n));
                frame.AddRange(UInt16ToLoHiBytes(CRC(userData, i, n)));
            }
            return frame.ToArray();
        }

        /// <summary>
        /// Octets of a whole frame on the wire for its LEN octet (LEN counts CONTROL, DEST, SRC
        /// and the user data).
        /// </summary>
        public static int LinkFrameLength(byte lengthOctet)
        {
            int userOctets = Math.Max(lengthOctet - 5, 0);
            return 10 + userOctets + 2 * ((userOctets + 15) / 16);
        }

        /// <summary>
        /// False when the frame at offset is incomplete, lacks 05 64, or any CRC is wrong;
        /// otherwise its header fields and the user data without block CRCs.
        /// </summary>
        public static bool TryParseLinkFrame(byte[] frame, int offset, out byte control, out UInt16 destination, out UInt16 source, out byte[] userData)
        {
            control = 0;
            destination = source = 0;
            userData = null;
            if (frame.Length - offset < 10 || frame[offset] != 0x05 || frame[offset + 1] != 0x64 || frame[offset + 2] < 5
                || frame.Length - offset < LinkFrameLength(frame[offset + 2]) || CRC(frame, offset, 8) != BitConverter.ToUInt16(frame, offset + 8))
            {
                return false;
            }

            var data = new List<byte>();
            for (int i = offset + 10, left = frame[offset + 2] - 5; left > 0; left -= 16, i += 18)
            {
                int n = Math.Min(16, left);
                if (CRC(frame, i, n) != BitConverter.ToUInt16(frame, i + n))
                {
                    return false;
                }
                data.AddRange(frame.Skip(i).Take(n));
            }

            control = frame[offset + 3];
            destination = BitConverter.ToUInt16(frame, offset + 4);
            source = BitConverter.ToUInt16(frame, offset + 6);
            userData = data.ToArray();
            return true;
        }

        /// <summary>
        /// Reads one whole link frame; false when the port times out first (message then holds
        /// what came) or the frame fails its checks.
        /// </summary>
        public static bool readNextMessage(SerialPort port, out byte[] message)
        {
            message = new byte[10];
            int n = 0;
            try
            {
                while (n < message.Length)
                {
                    n += port.Read(message, n, message.Length - n);
                    if (n == 10)
                    {
                        Array.Resize(ref message, LinkFrameLength(message[2]));
                    }
                }
            }
            catch (TimeoutException)
            {
                Array.Resize(ref message, n);
                return false;
            }
            return TryParseLinkFrame(message, 0, out _, out _, out _, out _);
        }

        /// <summary>
        /// Fills buffer with whatever arrives until it is full or the port's read timeout passes.
        /// </summary>
        public static void readForever(SerialPort port, byte[] buffer, int offset, int length)
        {
            try
            {
                while (length > 0)
                {
                    int n = port.Read(buffer, offset, length);
                    offset += n;
                    length -= n;
                }
            }
            catch (TimeoutException) { }
        }
        #endregion

        /// <summary>
        /// READ header: the field's group and variation, qualifier 0x00, start = stop = point.
        /// </summary>
        private static byte[] ReadObjects(Field field) => new byte[] { field.StartGroup, field.Variation, 0x00, field.PointNr, field.PointNr };

        /// <summary>
        /// Transport header and application control (both FIR|FIN|seq), the function, then the
        /// objects; sequence goes up by one (mod 16).
        /// </summary>
        private static byte[] RequestUserData(ref byte sequence, Dnp3FunctionCode function, byte[] objects)
        {
            var header = new byte[] { (byte)(0xC0 | sequence), (byte)(0xC0 | sequence), (byte)function };
            sequence = (byte)((sequence + 1) % 16);
            return header.Concat(objects).ToArray();
        }

        /// <summary>
        /// Flag octets before the value, value octets, and status octets after it for an object:
        /// group 30 variations 1, 2, 5 carry a flag; group 41 a status; group 110 is as long as its
        /// variation; group 50 variation 1 is six octets; group 80 one packed octet.
        /// </summary>
        private static void ObjectLayout(byte group, byte variation, out int flag, out int size, out int status)
        {
            flag = group == 30 && (variation == 1 || variation == 2 || variation == 5) ? 1 : 0;
            status = group == 41 ? 1 : 0;
            size = group == 110 ? variation
                : group == 50 ? 6
                : group == 80 ? 1
                : variation == 2 || (group == 30 && variation == 4) ? 2 : 4;
        }
    }
}
