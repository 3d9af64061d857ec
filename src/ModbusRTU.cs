/*
 * Frames Modbus RTU requests and replies for holding registers, and converts register bytes to and
 * from typed values. Each Field subclass maps a run of registers, Length() long, to a C# type.
 * SingleDeviceMessageProtocol turns a Field into a Request: a read of Length() registers, or a
 * write with function 6 for one register and function 16 for more. It clears the channel before
 * sending. ListenResponse then cuts incoming bytes into frames, checks address and CRC, and
 * returns a Response or throws for an exception reply. The conversion helpers hold the byte
 * orders: registers high byte first, the CRC low byte first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DortaRia
{
    /// <summary>
    /// Modbus RTU framing for the 5000-series registers: address, function, data and a CRC-16
    /// sent low byte first. Registers are big-endian, and 32-bit values put the high word first.
    /// </summary>
    public class ModbusRTU
    {
        /// <summary>
        /// The values are the function codes as sent on the wire in the second byte of every frame.
        /// </summary>
        public enum EFunctionType : byte
        {
            READ_HOLDING_REGISTER = 0x03,
            WRITE_SINGLE_REGISTER = 0x06,
            WRITE_MULTIPLE_REGISTERS = 0x10
        }

        public struct DeviceParameters
        {
            public DeviceParameters(byte address)
            {
                Address = address;
            }

            /// <summary>
            /// The slave address starts every request, and only replies that carry it back are
            /// accepted.
            /// </summary>
            public byte Address { get; private set; }
        }

        public interface IDevice
        {
            Task<DeviceParameters> GetModbusParameters();
            Task SetModbusParameters(DeviceParameters parameters);
            void AddListener_ModbusParameters(Action<object, DeviceParameters> callback);
        }

        #region FIELDS
        /// <summary>
        /// A run of holding registers starting at Address; Read and Write tell what the device
        /// allows on it.
        /// </summary>
        public abstract class Field : IComparable, IGenericProcessor
        {
            protected Field(UInt16 address, bool read, bool write)
            {
                Address = address;
                Read = read;
                Write = write;
            }

            public UInt16 Address { get; private set; }
            public bool Read { get; private set; }
            public bool Write { get; private set; }

            /// <summary>
            /// Number of registers the field spans.
            /// </summary>
            public abstract int Length();

            public abstract Type GetFieldType();

            public abstract object ProcessToObject(byte[] data, int offset = 0);

            /// <summary>
            /// Fields sort by starting register. The argument must be a Field, because the cast
            /// throws for any other type.
            /// </summary>
            public int CompareTo(object obj) => Address.CompareTo(((Field)obj).Address);
        }

        public abstract class Field<T> : Field, ITypedProcessor<T>
        {
            protected Field(UInt16 address, bool read, bool write) : base(address, read, write) { }

            public override Type GetFieldType() => typeof(T);

            public override object ProcessToObject(byte[] data, int offset = 0) => Process(data, offset);

            public abstract T Process(byte[] data, int offset = 0);

            public abstract byte[] ProcessToBytes(T data);
        }

        public class UInt16Field : Field<UInt16>
        {
            public UInt16Field(UInt16 address, bool read, bool write) : base(address, read, write) { }
            public override int Length() => 1;
            /// <summary>
            /// The register's high byte comes first, so 0x01 0x2C reads as 300.
            /// </summary>
            public override UInt16 Process(byte[] data, int offset = 0) => HiLoBytesToUInt16(data, offset);
            public override byte[] ProcessToBytes(UInt16 data) => UInt16ToHiLoBytes(data);
        }

        public class UInt32Field : Field<UInt32>
        {
            public UInt32Field(UInt16 address, bool read, bool write) : base(address, read, write) { }
            public override int Length() => 2;
            /// <summary>
            /// The high word comes first, so 00 01 86 A0 reads as 100000.
            /// </summary>
            public override UInt32 Process(byte[] data, int offset = 0) => HiLoWordsToUInt32(data, offset);
            public override byte[] ProcessToBytes(UInt32 data) => UInt32ToHiLoWords(data);
        }

        public class StatusField : Field<Series5000.Status>
        {
            public StatusField(UInt16 address, bool read, bool write) : base(address, read, write) { }
            public override int Length() => 1;
            public override Series5000.Status Process(byte[] data, int offset = 0) => new Series5000.Status(data, offset);
            /// <summary>
            /// The same high-then-low order as a plain register, rebuilt from the two bytes the
            /// Status holds.
            /// </summary>
            public override byte[] ProcessToBytes(Series5000.Status data) => new byte[] { data.HiByte, data.LoByte };
        }

        public class ErrorStatusField : Field<Series5000.ErrorStatus>
        {
            public ErrorStatusField(UInt16 address, bool read, bool write) : base(address, read, write) { }
            public override int Length() => 2;
            public override Series5000.ErrorStatus Process(byte[] data, int offset = 0) => new Series5000.ErrorStatus(data, offset);

            /// <summary>
            /// Puts each flag back on the bit that the ErrorStatus constructor reads it from.
            /// </summary>
            public override byte[] ProcessToBytes(Series5000.ErrorStatus data)
            {
                // Byte 1 and every bit not listed stay zero.
                var bytes = new byte[4];
                bytes[0] = (byte)((data.HeaterFault ? 0x80 : 0) | (data.TemperatureSensorFault ? 0x40 : 0) | (data.HydrogenSensorFault ? 0x20 : 0));
                bytes[2] = (byte)(data.BatteryBackupError ? 0x01 : 0);
                bytes[3] = (byte)((data.PCBTempHigh ? 0x10 : 0) | (data.RequiredDataUnavailable ? 0x02 : 0) | (data.ConfigurationInvalid ? 0x01 : 0));
                return bytes;
            }
        }

        public class DeviceDateField : Field<Series5000.DeviceDate>
        {
            public DeviceDateField(UInt16 address, bool read, bool write) : base(address, read, write) { }
            public override int Length() => 2;
            public override Series5000.DeviceDate Process(byte[] data, int offset = 0) => new Series5000.DeviceDate(data, offset);
            public override byte[] ProcessToBytes(Series5000.DeviceDate data) => data.ToBytes();
        }

        public class DeviceDateTimeField : Field<Series5000.DeviceDateTime>
        {
            public DeviceDateTimeField(UInt16 address, bool read, bool write) : base(address, read, write) { }
            public override int Length() => 4;
            public override Series5000.DeviceDateTime Process(byte[] data, int offset = 0) => new Series5000.DeviceDateTime(data, offset);
            public override byte[] ProcessToBytes(Series5000.DeviceDateTime data) => data.ToBytes();
        }

        /// <summary>
        /// A float carried as an unsigned 32-bit raw value: raw = (value + offset) * scale.
        /// </summary>
        public class OffsetScaleFloat32Field : Field<float>
        {
            private readonly double _offset;
            private readonly double _scale;

            public OffsetScaleFloat32Field(UInt16 address, double offset, double scale, bool read, bool write) : base(address, read, write)
            {
                _offset = offset;
                _scale = scale;
            }

            public override int Length() => 2;
            /// <summary>
            /// This inverts raw = (value + offset) * scale. With offset 40 and scale 10, a raw 650
            /// reads as 650 / 10 - 40 = 25.0.
            /// </summary>
            public override float Process(byte[] data, int offset = 0) => (float)(HiLoWordsToUInt32(data, offset) / _scale - _offset);
            /// <summary>
            /// Writing 25.0 gives (25 + 40) * 10 = 650. Math.Round by default rounds halves to the
            /// even neighbour, so 64.5 becomes 64.
            /// </summary>
            public override byte[] ProcessToBytes(float data) => UInt32ToHiLoWords((UInt32)Math.Round((data + _offset) * _scale));
        }

        /// <summary>
        /// ASCII text over length registers, read up to the first NUL and written NUL-padded.
        /// </summary>
        public class StringField : Field<string>
        {
            private readonly int _length;

            public StringField(UInt16 address, int length, bool read, bool write) : base(address, read, write)
            {
                _length = length;
            }

            public override int Length() => _length;
            public override string Process(byte[] data, int offset = 0) => RegisterBytesToString(data, offset);

            public override byte[] ProcessToBytes(string data)
            {
                // The field always writes exactly _length registers. With a length of 4, "ABC"
                // becomes 41 42 43 followed by five zeros, longer text is cut at 8 bytes, and null
                // is written as all zeros.
                var bytes = new byte[_length * 2];
                var text = Encoding.ASCII.GetBytes(data ?? string.Empty);
                Array.Copy(text, bytes, Math.Min(text.Length, bytes.Length));
                return bytes;
            }
        }
        #endregion

        #region MESSAGES
        public class Request : IMessage
        {
            public Request(byte address, EFunctionType function, UInt16 register, UInt16 count, byte[] payload)
            {
                Address = address;
                Function = function;
                Register = register;
                Count = count;
                Data = payload;
            }

            public byte Address { get; private set; }
            private EFunctionType Function { get; set; }
            private UInt16 Register { get; set; }
            private UInt16 Count { get; set; }
            private byte[] Data { get; set; }

            public EFunctionType RequestType() => Function;
            public UInt16 RegisterAddress() => Register;
            public UInt16 RegisterCount() => Count;
            public byte[] Payload() => Data;

            /// <summary>
            /// Reads a request frame; the CRC is not checked. A function other than the three
            /// supported ones throws IllegalModbusFunctionException.
            /// </summary>
            public static Request FromByteArray(byte[] bytes)
            {
                var function = (EFunctionType)bytes[1];
                var register = HiLoBytesToUInt16(bytes, 2);
                switch (function)
                {
                    case EFunctionType.READ_HOLDING_REGISTER:
                        return new Request(bytes[0], function, register, HiLoBytesToUInt16(bytes, 4), new byte[0]);
                    case EFunctionType.WRITE_SINGLE_REGISTER:
                        // Function 6 carries the register value in bytes 4 and 5, in place of a
                        // count, so the count is fixed at 1.
                        return new Request(bytes[0], function, register, 1, bytes.Skip(4).Take(2).ToArray());
                    case EFunctionType.WRITE_MULTIPLE_REGISTERS:
                        // Byte 6 is the number of data bytes that follow it from byte 7.
                        return new Request(bytes[0], function, register, HiLoBytesToUInt16(bytes, 4), bytes.Skip(7).Take(bytes[6]).ToArray());
                }
                throw new IllegalModbusFunctionException();
            }

            public byte[] ToCompleteBytes()
            {
                // Function 6 sends address, function, register and the 2-byte value; function 3
                // sends register and count; function 16 adds a byte count and the data. A read of
                // 2 registers at 0x0010 from slave 1 is 01 03 00 10 00 02, then the CRC.
                var frame = new List<byte> { Address, (byte)Function };
                frame.AddRange(UInt16ToHiLoBytes(Register));
                if (Function == EFunctionType.WRITE_SINGLE_REGISTER)
                {
                    frame.AddRange(Data);
                }
                else
                {
                    frame.AddRange(UInt16ToHiLoBytes(Count));
                    if (Function == EFunctionType.WRITE_MULTIPLE_REGISTERS)
                    {
                        frame.Add((byte)Data.Length);
                        frame.AddRange(Data);
                    }
                }
                return WithCrc(frame);
            }

            public byte[] ToContentBytes() => Data;
        }

        public class Response : IMessage
        {
            private readonly byte[] _frame;
            private readonly byte[] _data;

            private Response(byte address, EFunctionType function, IEnumerable<byte> body, byte[] data)
            {
                // The frame is rebuilt from the parsed parts with a freshly computed CRC, so
                // ToCompleteBytes gives an equivalent frame, not the received buffer.
                var frame = new List<byte> { address, (byte)function };
                frame.AddRange(body);
                _frame = WithCrc(frame);
                _data = data;
            }

            public static Response ReadHoldingResponse(byte address, byte byteCount, byte[] payload)
                => new Response(address, EFunctionType.READ_HOLDING_REGISTER, new[] { byteCount }.Concat(payload), payload);

            public static Response WriteSingleResponse(byte address, UInt16 register, byte[] payload)
                => new Response(address, EFunctionType.WRITE_SINGLE_REGISTER, UInt16ToHiLoBytes(register).Concat(payload), payload);

            /// <summary>
            /// A multiple-write reply echoes only register and count, so its content is empty.
            /// </summary>
            public static Response WriteMultipleResponse(byte address, UInt16 register, UInt16 count)
                => new Response(address, EFunctionType.WRITE_MULTIPLE_REGISTERS, UInt16ToHiLoBytes(register).Concat(UInt16ToHiLoBytes(count)), new byte[0]);

            /// <summary>
            /// The register data of a read, or the value a single write echoes.
            /// </summary>
            public byte[] getData() => _data;

            public byte[] ToByteArray() => _frame;

            public byte[] ToCompleteBytes() => _frame;

            public byte[] ToContentBytes() => _data;
        }
        #endregion

        /// <summary>
        /// Talks to the one slave address held in its parameters.
        /// </summary>
        public class SingleDeviceMessageProtocol : ParameterizedMessageProtocol<DeviceParameters>, IMessageProtocol<Field>
        {
            public SingleDeviceMessageProtocol(DeviceParameters parameters) : base(parameters) { }

            /// <summary>
            /// The register count sent is the field's Length(), so a 2-register field reads 4 data
            /// bytes.
            /// </summary>
            public IMessage GetReadMessage(Field fieldAccessor)
                => new Request(Parameters.Address, EFunctionType.READ_HOLDING_REGISTER, fieldAccessor.Address, (UInt16)fieldAccessor.Length(), new byte[0]);

            public IMessage GetWriteMessage(Field fieldAccessor, byte[] data)
                => new Request(Parameters.Address, fieldAccessor.Length() == 1 ? EFunctionType.WRITE_SINGLE_REGISTER : EFunctionType.WRITE_MULTIPLE_REGISTERS,
                    fieldAccessor.Address, (UInt16)fieldAccessor.Length(), data);

            /// <summary>
            /// Drops whatever is left unread from an earlier exchange before sending.
            /// </summary>
            public async Task SendRequest(TransmissionChannel channel, IMessage message)
            {
                channel.Clear();
                await channel.Write(message.ToCompleteBytes());
            }

            /// <summary>
            /// Reads what has arrived until a whole frame from this slave with a good CRC is
            /// there. Other frames are skipped; an exception reply throws its ModbusSlaveException.
            /// </summary>
            public async Task<IMessage> ListenResponse(TransmissionChannel channel, int timeout)
            {
                var received = new List<byte>();
                var buffer = new byte[256];
                // The deadline covers the whole wait, whatever number of chunks arrive.
                var deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                while (DateTime.UtcNow < deadline)
                {
                    // Read is called only once HasData reports bytes, and the channel is polled
                    // every 5 ms in between.
                    if (!channel.HasData())
                    {
                        await Task.Delay(5);
                        continue;
                    }
                    var count = channel.Read(buffer, 0, buffer.Length);
                    received.AddRange(buffer.Take(count));

                    // Five bytes is the shortest reply, an exception: address, function with the
                    // high bit set, code and a 2-byte CRC.
                    while (received.Count >= 5)
                    {
                        var function = received[1];
                        // A read reply is address, function, byte count, data and CRC, so a
                        // 2-register read with byte count 4 is 9 bytes. Write replies echo 8
                        // bytes. Any other function without the high bit is also taken as 8.
                        int length = (function & 0x80) != 0 ? 5
                            : function == (byte)EFunctionType.READ_HOLDING_REGISTER ? 5 + received[2]
                            : 8;
                        if (received.Count < length)
                        {
                            break;
                        }
                        // The candidate is removed before it is checked, so a frame with a wrong
                        // address or CRC is dropped whole and scanning goes on at the next byte.
                        var frame = received.Take(length).ToArray();
                        received.RemoveRange(0, length);
                        // The CRC is sent low byte first, so bytes 37 4B compare as 0x4B37.
                        if (frame[0] != Parameters.Address || CRC(frame, length - 2) != (UInt16)(frame[length - 2] | frame[length - 1] << 8))
                        {
                            continue;
                        }
                        switch (function)
                        {
                            case (byte)EFunctionType.READ_HOLDING_REGISTER:
                                return Response.ReadHoldingResponse(frame[0], frame[2], frame.Skip(3).Take(frame[2]).ToArray());
                            case (byte)EFunctionType.WRITE_SINGLE_REGISTER:
                                return Response.WriteSingleResponse(frame[0], HiLoBytesToUInt16(frame, 2), frame.Skip(4).Take(2).ToArray());
                            case (byte)EFunctionType.WRITE_MULTIPLE_REGISTERS:
                                return Response.WriteMultipleResponse(frame[0], HiLoBytesToUInt16(frame, 2), HiLoBytesToUInt16(frame, 4));
                        }
                        // Only exception replies, and any other function code that passed the
                        // checks, get here, and byte 2 holds the exception code. Codes 1, 2 and 3
                        // map to their own exceptions; every other code throws a slave device
                        // failure.
                        switch (frame[2])
                        {
                            case 1: throw new IllegalModbusFunctionException();
                            case 2: throw new IllegalModbusDataAddressException();
                            case 3: throw new IllegalModbusDataValueException();
                            default: throw new ModbusSlaveDeviceFailureException();
                        }
                    }
                }
                // Frames still incomplete at the deadline are discarded along with everything else
                // received.
                throw new TimeoutException();
            }
        }

        #region CONVERSION
        /// <summary>
        /// CRC-16/MODBUS over the first length bytes: init 0xFFFF, reflected polynomial 0xA001.
        /// </summary>
        public static UInt16 CRC(byte[] data, int length)
        {
            // The check value for the ASCII bytes "123456789" is 0x4B37.
            UInt16 crc = 0xFFFF;
            for (int i = 0; i < length; ++i)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; ++bit)
                {
                    crc = (crc & 1) != 0 ? (UInt16)((crc >> 1) ^ 0xA001) : (UInt16)(crc >> 1);
                }
            }
            return crc;
        }

        private static byte[] WithCrc(List<byte> frame)
        {
            // The CRC is over every byte already in the frame and is appended low byte first, so
            // 0x4B37 goes out as 37 4B.
            frame.AddRange(UInt16ToLoHiBytes(CRC(frame.ToArray(), frame.Count)));
            return frame.ToArray();
        }

        public static byte[] UInt16ToLoHiBytes(UInt16 value) => new byte[] { (byte)value, (byte)(value >> 8) };

        public static byte[] UInt16ToHiLoBytes(UInt16 value) => new byte[] { (byte)(value >> 8), (byte)value };

        /// <summary>
        /// 0x12 0x34 at offset gives 0x1234.
        /// </summary>
        public static UInt16 HiLoBytesToUInt16(byte[] data, int offset) => (UInt16)(data[offset] << 8 | data[offset + 1]);

        public static byte[] UInt32ToHiLoWords(UInt32 value) => new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        /// <summary>
        /// Offset marks the high word, so a 32-bit value spans two registers read in order.
        /// </summary>
        public static UInt32 HiLoWordsToUInt32(byte[] data, int offset)
            => (UInt32)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);

        /// <summary>
        /// ASCII text up to the first NUL, or to the end of the data.
        /// </summary>
        public static string RegisterBytesToString(byte[] data, int offset = 0)
        {
            // The search for a NUL starts at offset. For 41 42 00 43 from offset 0 the result is
            // "AB", and with no NUL the text runs to the end of the array.
            int end = Array.IndexOf(data, (byte)0, offset);
            return Encoding.ASCII.GetString(data, offset, (end < 0 ? data.Length : end) - offset);
        }
        #endregion
    }
}
