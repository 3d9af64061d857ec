/*
 * Gathers, under Series5000, the device data types and conversions: byte layouts for date,
 * date-time, status and error status, the enumerations they use, mappings between the combined
 * parity/stop-bit code and System.IO.Ports values, and scalar conversions. Byte-array constructors
 * read fields at a caller-given offset. Where a ToBytes method exists, it writes the same layout
 * back, so the two are inverses. Two-byte fields go through ModbusRTU.HiLoBytesToUInt16 and
 * UInt16ToHiLoBytes.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using log4net;

namespace DortaRia
{
    public static class Series5000
    {
        #region EXCEPTIONS
        /// <summary>
        /// Carries no message or inner exception; only its type tells the caller what went wrong.
        /// </summary>
        public class FeatureNotSupportedException : Exception
        {
            public FeatureNotSupportedException()
            {

            }
        };
        #endregion

        #region CONSTANTS
        public const int MASTER_TIMEOUT_MS = 10000;

        public const int UNRESPONSIVE_THRESHOLD_MS = 2500; // RTU mode timeout for detecting device being down.
        #endregion


        #region ENUMERATED VALUES

        /// <summary>
        /// Values start at 1, so default(EParityStopBits), which is 0, is not a member; the helpers
        /// below treat it as odd parity with two stop bits.
        /// </summary>
        public enum EParityStopBits
        {
            BITS_8N1 = 1,
            BITS_8N2 = 2,
            BITS_8E1 = 3,
            BITS_8E2 = 4,
            BITS_8O1 = 5,
            BITS_8O2 = 6
        };

        /// <summary>
        /// InvalidState has no explicit value and so takes 5, the next after OIL_TEMP_TOO_HIGH;
        /// Status uses it when the state bits match none of the four codes.
        /// </summary>
        public enum ESensorState
        {
            HYDROGEN_MEASUREMENT_CYCLE = 1,
            OIL_TEMPERATURE_MEASUREMENT_CYCLE = 2,
            AUTOCALIBRATION_CYCLE = 3,
            OIL_TEMP_TOO_HIGH = 4,
            InvalidState
        };
        #endregion

        #region STRUCTS
        /// <summary>
        /// Eight-byte device time. The year is kept as an offset from 2000 in one byte, so only
        /// years 2000 to 2255 fit.
        /// </summary>
        public struct DeviceDateTime
        {
            public byte year;
            public byte month;
            public byte day;
            public byte hour;
            public byte second;
            public byte minute;
            public UInt16 millisecond;

            /// <summary>
            /// Fields are swapped within each byte pair: offset+0 is month, +1 year, +2 hour, +3
            /// day, +4 second and +5 minute, read directly, and offset+6 is handed to
            /// HiLoBytesToUInt16 for the millisecond.
            /// </summary>
            public DeviceDateTime(byte[] data, int offset = 0)
            {
                year = data[0 + 1 + offset];
                month = data[0 + offset];
                day = data[0 + 3 + offset];
                hour = data[0 + 2 + offset];
                minute = data[0 + 5 + offset];
                second = data[0 + 4 + offset];
                millisecond = ModbusRTU.HiLoBytesToUInt16(data, 0 + 6 + offset);
            }

            /// <summary>
            /// Stores Year - 2000, so 2024 becomes 24; anything finer than a millisecond, and the
            /// kind of d, are not kept.
            /// </summary>
            public DeviceDateTime(DateTime d)
            {
                year = (byte)(d.Year - 2000);
                month = (byte)d.Month;
                day = (byte)d.Day;
                hour = (byte)d.Hour;
                minute = (byte)d.Minute;
                second = (byte)d.Second;
                millisecond = (UInt16)d.Millisecond;
            }

            /// <summary>
            /// Writes the same swapped layout the byte constructor reads, so new
            /// DeviceDateTime(x.ToBytes()) gives back the same fields.
            /// </summary>
            public byte[] ToBytes()
            {
                byte[] data = new byte[8];
                data[1] = year;
                data[0] = month;
                data[3] = day;
                data[2] = hour;
                data[5] = minute;
                data[4] = second;
                Array.Copy(ModbusRTU.UInt16ToHiLoBytes(millisecond), 0, data, 6, 2);
                return data;
            }

            /// <summary>
            /// Day first with no zero padding: day 5, month 3, year 24 gives 5/3/2024.
            /// </summary>
            public string ToDateString()
            {
                return day.ToString() + "/" + month.ToString() + "/" + (year + 2000).ToString();
            }

            /// <summary>
            /// Also unpadded, so 9:05 is shown as 9:5.
            /// </summary>
            public string ToTimeStringShort()
            {
                return hour.ToString() + ":" + minute.ToString();
            }

            public DateTime ToDateTime()
            {
                // Marked as UTC. DateTime's constructor throws for out-of-range fields such as
                // month 0 or millisecond 1000; LiveLogger catches that when it reads the session
                // start.
                return new DateTime(year + 2000, month, day, hour, minute, second, millisecond, DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// Four-byte date whose year is a full 16-bit value, unlike the one-byte offset from 2000
        /// in DeviceDateTime.
        /// </summary>
        public struct DeviceDate
        {
            public byte month;
            public byte day;
            public UInt16 year;

            public DeviceDate(byte m, byte d, UInt16 y)
            {
                month = m;
                day = d;
                year = y;
            }

            public DeviceDate(DateTime date)
            {
                month = (byte)date.Month;
                day = (byte)date.Day;
                year = (UInt16)date.Year;
            }

            /// <summary>
            /// Month comes from offset, day from offset+1, and the year from the two bytes at
            /// offset+2 via HiLoBytesToUInt16; ToBytes writes the same order back.
            /// </summary>
            public DeviceDate(byte[] bytes, int offset = 0)
            {
                month = bytes[offset];
                day = bytes[1 + offset];
                year = ModbusRTU.HiLoBytesToUInt16(bytes, 2 + offset);
            }

            public override string ToString()
            {
                return day.ToString() + "/" + month.ToString() + "/" + year.ToString();
            }

            /// <summary>
            /// Returns an Unspecified-kind date at midnight; an invalid month, day or year throws
            /// from the DateTime constructor.
            /// </summary>
            public DateTime ToDateTime()
            {
                return new DateTime(year, month, day);
            }

            public byte[] ToBytes()
            {
                byte[] bytes = new byte[4];

                bytes[0] = month;
                bytes[1] = day;
                Array.Copy(ModbusRTU.UInt16ToHiLoBytes(year), 0, bytes, 2, 2);

                return bytes;
            }
        };

        /// <summary>
        /// Decoded two-byte status word. HiByte and LoByte keep the raw bytes, so an invalid state
        /// can be reported with its values.
        /// </summary>
        public struct Status
        {
            public bool UnitReady;
            public bool NewDataAvailable;
            public bool UnrecoverableError;
            public ESensorState SensorState;
            public byte LoByte;
            public byte HiByte;
            static readonly ILog _log = LogManager.GetLogger("Status");

            public Status(byte[] bytes, int offset = 0)
            {
                // Needs at least two bytes from offset on; fewer throws before any field is set.
                if (bytes.Length - offset < 2)
                {
                    throw new Exception("byte array was invalid");
                }

                LoByte = bytes[offset + 1];
                HiByte = bytes[offset];

                // Flags come from the first byte: 0x80 ready, 0x40 new data, 0x10 unrecoverable
                // error; its other bits are not read.
                UnitReady = (bytes[offset] & 0x80) != 0;
                NewDataAvailable = (bytes[offset] & 0x40) != 0;
                UnrecoverableError = (bytes[offset] & 0x10) != 0;

                // The state is bits 0x38 of the second byte. For example, 0x4A & 0x38 = 0x08, a
                // hydrogen cycle; results 0x00, 0x28, 0x30 and 0x38 fall to InvalidState and are
                // logged.
                if ((bytes[1 + offset] & 0x38) == 0x08)
                {
                    SensorState = ESensorState.HYDROGEN_MEASUREMENT_CYCLE;
                }
                else if ((bytes[1 + offset] & 0x38) == 0x10)
                {
                    SensorState = ESensorState.OIL_TEMPERATURE_MEASUREMENT_CYCLE;
                }
                else if ((bytes[1 + offset] & 0x38) == 0x18)
                {
                    SensorState = ESensorState.AUTOCALIBRATION_CYCLE;
                }
                else if ((bytes[1 + offset] & 0x38) == 0x20)
                {
                    SensorState = ESensorState.OIL_TEMP_TOO_HIGH;
                }
                else
                {
                    SensorState = ESensorState.InvalidState;
                    _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

            /// <summary>
            /// When UnrecoverableError is set, only the error line is returned, with no readiness,
            /// state or new-data text. Otherwise bytes 0xC0, 0x10 give Unit Ready - Liquid
            /// temperature measurement cycle, new data.
            /// </summary>
            public override string ToString()
            {
                var p = new System.Text.StringBuilder(string.Empty);
                if (UnrecoverableError == false)
                {
                    if (UnitReady == true)
                    {
                        p.Append("Unit Ready");
                    }
                    else
                    {
                        p.Append("Unit not Ready");
                    }

                    p.Append(" - ");

                    switch (SensorState)
                    {
                        case ESensorState.HYDROGEN_MEASUREMENT_CYCLE:
                            p.Append("Hydrogen measurement cycle");
                            break;
                        case ESensorState.OIL_TEMPERATURE_MEASUREMENT_CYCLE:
                            p.Append("Liquid temperature measurement cycle");
                            break;
                        case ESensorState.AUTOCALIBRATION_CYCLE:
                            p.Append("Autocalibration cycle");
                            break;
                        case ESensorState.OIL_TEMP_TOO_HIGH:
                            p.Append("Liquid temperature too high");
                            break;
                        case ESensorState.InvalidState:
                            p.Append(string.Format("Sensor state octet was invalid with value of LoByte = {0}, HiByte = {1}", LoByte, HiByte));
                            break;
                    }

                    if (NewDataAvailable)
                    {
                        p.Append(", new data.");
                    }
                }

                if (UnrecoverableError)
                {
                    // AppendLine adds a line break, so this text ends with a newline while the
                    // other outcome does not.
                    p.AppendLine("Unrecoverable error, see Error Status.");
                }

                return p.ToString();
            }
        };

        /// <summary>
        /// Decoded from four bytes: flags come from the bytes at offset, offset+2 and offset+3.
        /// </summary>
        public struct ErrorStatus
        {
            public bool HeaterFault;
            public bool TemperatureSensorFault;
            public bool HydrogenSensorFault;
            public bool BatteryBackupError;
            public bool PCBTempHigh;
            public bool RequiredDataUnavailable;
            public bool ConfigurationInvalid;

            /// <summary>
            /// Throws unless at least four bytes remain from offset.
            /// </summary>
            public ErrorStatus(byte[] bytes, int offset = 0)
            {
                if (bytes.Length - offset < 4)
                {
                    throw new Exception("byte array was invalid");
                }

                HeaterFault = (bytes[offset] & 0x80) != 0;
                TemperatureSensorFault = (bytes[offset] & 0x40) != 0;
                HydrogenSensorFault = (bytes[offset] & 0x20) != 0;

                BatteryBackupError = (bytes[2 + offset] & 0x01) != 0;

                PCBTempHigh = (bytes[3 + offset] & 0x10) != 0;
                RequiredDataUnavailable = (bytes[3 + offset] & 0x02) != 0;
                ConfigurationInvalid = (bytes[3 + offset] & 0x01) != 0;
            }

            /// <summary>
            /// One line per set flag, in field order, each ending with a newline; with no flag set,
            /// the only line is No errors reported.
            /// </summary>
            public override string ToString()
            {
                var p = new StringBuilder(string.Empty);

                if (HeaterFault == true)
                    p.AppendLine("Sensor - Heater Fault");
                if (TemperatureSensorFault == true)
                    p.AppendLine("Sensor - Temperature Sensor Fault");
                if (HydrogenSensorFault == true)
                    p.AppendLine("Sensor - Hydrogen Sensor Fault");
                if (BatteryBackupError == true)
                    p.AppendLine("Battery backup error.");
                if (PCBTempHigh == true)
                    p.AppendLine("PCB Temperature greater than 105C.");
                if (RequiredDataUnavailable == true)
                    p.AppendLine("Required data not available.");
                if (ConfigurationInvalid == true)
                    p.AppendLine("Configuration data not valid.");
                if (HeaterFault == false && TemperatureSensorFault == false && HydrogenSensorFault == false && BatteryBackupError == false && PCBTempHigh == false && RequiredDataUnavailable == false && ConfigurationInvalid == false)
                    p.AppendLine("No errors reported.");

                return p.ToString();
            }
        }
        #endregion

        #region STATIC DATA
        /// <summary>
        /// Four rates in ascending order.
        /// </summary>
        public static int[] BAUD_RATES = new int[]
        {
            9600,
            14400,
            19200,
            115200
        };

        /// <summary>
        /// Returns 1 for 8N1, 8E1 and 8O1, and 2 for every other value, including ones outside the
        /// enum.
        /// </summary>
        public static int StopBitsFromEnum(EParityStopBits e)
        {
            var p = 2;
            if (e == EParityStopBits.BITS_8N1
                || e == EParityStopBits.BITS_8E1
                || e == EParityStopBits.BITS_8O1)
                p = 1;

            return p;
        }

        /// <summary>
        /// None for the N members, Even for the E members, and Odd for everything else, including
        /// values outside the enum.
        /// </summary>
        public static System.IO.Ports.Parity ParityFromEnum(EParityStopBits e)
        {
            if (e == EParityStopBits.BITS_8N1 || e == EParityStopBits.BITS_8N2)
                return System.IO.Ports.Parity.None;
            if (e == EParityStopBits.BITS_8E1 || e == EParityStopBits.BITS_8E2)
                return System.IO.Ports.Parity.Even;
            else
                return System.IO.Ports.Parity.Odd;
        }

        /// <summary>
        /// Inverse of the two helpers above: for each of the six members, feeding its Parity and
        /// matching StopBits back in returns that member. Mark or Space parity, or StopBits None or
        /// OnePointFive, give null.
        /// </summary>
        public static EParityStopBits? EnumFromParityStopBits(System.IO.Ports.Parity p, System.IO.Ports.StopBits s)
        {
            switch (p)
            {
                case System.IO.Ports.Parity.None:
                    if (s == System.IO.Ports.StopBits.One)
                        return EParityStopBits.BITS_8N1;
                    if (s == System.IO.Ports.StopBits.Two)
                        return EParityStopBits.BITS_8N2;
                    break;
                case System.IO.Ports.Parity.Even:
                    if (s == System.IO.Ports.StopBits.One)
                        return EParityStopBits.BITS_8E1;
                    if (s == System.IO.Ports.StopBits.Two)
                        return EParityStopBits.BITS_8E2;
                    break;
                case System.IO.Ports.Parity.Odd:
                    if (s == System.IO.Ports.StopBits.One)
                        return EParityStopBits.BITS_8O1;
                    if (s == System.IO.Ports.StopBits.Two)
                        return EParityStopBits.BITS_8O2;
                    break;
            }

            return null;
        }
        #endregion

        #region EXTENSIONS
        public static class EBaudRateMethods
        {
            /// <summary>
            /// Starts from p when given, otherwise a new instance, and sets only StopBits,
            /// ParityBit and BaudRate. For example, BITS_8O2 gives StopBits.Two and Parity.Odd.
            /// </summary>
            public static SerialConnectionParameters ToParams(BaudRate br, EParityStopBits psb, SerialConnectionParameters? p = null)
            {
                SerialConnectionParameters r = p != null ? (SerialConnectionParameters)p : new SerialConnectionParameters();
                switch (StopBitsFromEnum(psb))
                {
                    case 1:
                        r.StopBits = System.IO.Ports.StopBits.One;
                        break;
                    case 2:
                        r.StopBits = System.IO.Ports.StopBits.Two;
                        break;
                    default:
                        r.StopBits = System.IO.Ports.StopBits.One;
                        break;
                }

                r.ParityBit = ParityFromEnum(psb);
                r.BaudRate = br.Rate;

                return r;
            }
        }

        #endregion

        #region CONVERSION
        /// <summary>
        /// The device value is in hundredths, offset by 100: raw 12550 gives 125.5 - 100 = 25.5,
        /// raw 0 gives -100 and raw 65535 gives 555.35.
        /// </summary>
        public static double TemperatureToDouble(UInt16 temperatureIntRepresentation)
        {
            return ((double)temperatureIntRepresentation / 100) - 100;
        }

        public static double H2PpmToDouble(UInt32 h2Ppm)
        {
            // Computed in double, as TemperatureToDouble does, so the division keeps its fraction
            // and the subtraction cannot wrap.
            return ((double)h2Ppm / 20000000) - 20000000;
        }
        #endregion

        #region REGEX AND RELATED
        /// <summary>
        /// Anchored only at the start, so any text beginning with 106000 or 6000 matches; nothing
        /// after the prefix is checked.
        /// </summary>
        public static Regex G6ModelRegex = new Regex("^(106000|6000)");
        #endregion
    };
}
