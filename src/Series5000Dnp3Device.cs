/*
 * Wraps a Series 5000 analyser reached over DNP3 as a set of static point definitions, and exposes
 * typed async getters, setters and change listeners on top of them. Getters go through the base
 * class's ReadOrCached with an optional cache age, then convert the raw value: they clamp
 * negatives, add a temperature offset, map codes to smart-enum values or parse date strings, and
 * throw BadValueException when a mapping fails. Listeners register through AddTypedListener, apply
 * the same conversions, and mostly log or drop bad values instead of throwing. Some operations
 * need a fixed order of device writes: custom oil editing, DNP3 addressing, serial baud or parity
 * changes, and the one-way switch to Modbus, after which this object disposes itself.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using Ardalis.SmartEnum;

using log4net;

using static DortaRia.Exceptions;
using static DortaRia.DNP3;
using static DortaRia.Series5000;

namespace DortaRia
{
    /// <summary>
    /// The field definitions are static, so every instance addresses the same DNP3 group, variation
    /// and point numbers. Only the protocol (which carries the link addresses) and the scheduler
    /// (which owns the channel) differ per instance.
    /// </summary>
    public class Series5000Dnp3Device : Series5000BaseDevice<Field>, IGridscanDevice, ISerialDevice, DNP3.IDevice
    {
#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// One logger is shared by all instances. Only some failure paths use it; several others
        /// write to the console instead.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger("Series5000Dnp3Device");
#pragma warning restore IDE1006 // Naming Styles
        #region Transmissions Reads/Writes
        // Transmission-based fields - ENHANCED APP LAYER
        public static UInt16Field F_CustomOilOperation = new UInt16Field(StartGroup: 0x29, Variation: 2, PointNr: 0, FunctionCode: Dnp3FunctionCode.Select);
        /// <summary>
        /// Group 0x29 is the DNP3 analog output group, and variation 2 is its 16-bit form. These
        /// Select-coded points hold the device's settable configuration codes. Their point numbers
        /// are not contiguous: 0, 1, 2, 3 and 8.
        /// </summary>
        public static UInt16Field F_SelectedOilType = new UInt16Field(StartGroup: 0x29, Variation: 2, PointNr: 1, FunctionCode: Dnp3FunctionCode.Select);
        public static UInt16Field F_ParityStopBits = new UInt16Field(StartGroup: 0x29, Variation: 2, PointNr: 2, FunctionCode: Dnp3FunctionCode.Select);
        public static UInt16Field F_BaudRate = new UInt16Field(StartGroup: 0x29, Variation: 2, PointNr: 3, FunctionCode: Dnp3FunctionCode.Select);
        public static UInt16Field F_OperatingMode = new UInt16Field(StartGroup: 0x29, Variation: 2, PointNr: 8, FunctionCode: Dnp3FunctionCode.Select);

        /// <summary>
        /// Variation 1 is the 32-bit analog output form. The addresses are held as Int32 here, but
        /// GetDnp3Parameters and the listener narrow them to UInt16 for DeviceParameters.
        /// </summary>
        public static Int32Field F_SourceAddress = new Int32Field(StartGroup: 0x29, Variation: 1, PointNr: 4, FunctionCode: Dnp3FunctionCode.Select);
        public static Int32Field F_DestinationAddress = new Int32Field(StartGroup: 0x29, Variation: 1, PointNr: 0xA, FunctionCode: Dnp3FunctionCode.Select);
        /// <summary>
        /// SetDnp3Parameters writes 1 here only after both addresses are written. GetDnp3Parameters
        /// also raises a local notification on this field with a zero value, which is what makes
        /// AddListener_Dnp3Parameters callbacks re-read the addresses.
        /// </summary>
        public static UInt16Field F_ApplyDnp3Addressing = new UInt16Field(StartGroup: 0x29, Variation: 2, PointNr: 0x11, Dnp3FunctionCode.Select);

        /// <summary>
        /// Variation 3 is the single-precision float form. Both coefficients are written only
        /// inside the open-edit sequence of SetCustomOilConfiguration. Apart from that they are
        /// only read.
        /// </summary>
        public static FloatField F_OstwaldSlopeM = new FloatField(StartGroup: 0x29, Variation: 3, PointNr: 0xD, FunctionCode: Dnp3FunctionCode.Select);
        public static FloatField F_OstwaldOffsetB = new FloatField(StartGroup: 0x29, Variation: 3, PointNr: 0xE, FunctionCode: Dnp3FunctionCode.Select);
        #endregion

        // Change protocol to modbus
        public static UInt16Field F_SwitchProtocol_Modbus = new UInt16Field(StartGroup: 0x29, Variation: 2, PointNr: 0x13, FunctionCode: Dnp3FunctionCode.Select);

        // Analog Inputs
        public static Int16Field FieldPressureUnitsRead = new Int16Field(StartGroup: 0x1E, Variation: 2, PointNr: 13, FunctionCode: Dnp3FunctionCode.Read, Cacheable: true);
        /// <summary>
        /// Pressure units are read from analog input point 13 but written through point 0x17. Only
        /// the read point is marked cacheable, so the pressure-unit getter and listener both use
        /// the read point.
        /// </summary>
        public static Int16Field FieldPressureUnitsWrite = new Int16Field(StartGroup: 0x1E, Variation: 2, PointNr: 0x17, Dnp3FunctionCode.Write);
        /// <summary>
        /// Group 0x1E is the DNP3 analog input group. Variation 5 is its float-with-flag form,
        /// variation 4 is 16-bit without flag, variation 3 is 32-bit without flag, and variation 1
        /// is 32-bit with flag.
        /// </summary>
        public static FloatField F_HydrogenPpm = new FloatField(StartGroup: 0x1E, Variation: 5, PointNr: 2, FunctionCode: Dnp3FunctionCode.Read, true, false);
        /// <summary>
        /// The 16-bit status word is split into high and low bytes for Status. The 32-bit error
        /// word is turned into a 4-byte array for ErrorStatus.
        /// </summary>
        public static UInt16Field F_Status = new UInt16Field(StartGroup: 0x1E, Variation: 4, PointNr: 0, FunctionCode: Dnp3FunctionCode.Read, true, false);
        public static UInt32Field F_ErrorStatus = new UInt32Field(StartGroup: 0x1E, Variation: 3, PointNr: 1, FunctionCode: Dnp3FunctionCode.Read, true, false);
        public static FloatField F_PcbTemperature = new FloatField(StartGroup: 0x1E, Variation: 5, PointNr: 6, FunctionCode: Dnp3FunctionCode.Read);
        public static FloatField F_OilTemperature = new FloatField(StartGroup: 0x1E, Variation: 5, PointNr: 7, FunctionCode: Dnp3FunctionCode.Read);
        /// <summary>
        /// The getters for these four Gen5+ readings call ThrowIfNoGen5PlusSupport before reading.
        /// Their listeners do not check the model.
        /// </summary>
        public static FloatField F_ExternalTemperature = new FloatField(StartGroup: 0x1E, Variation: 5, PointNr: 8, FunctionCode: Dnp3FunctionCode.Read);     // Gen5+
        public static FloatField F_MoisturePercent = new FloatField(StartGroup: 0x1E, Variation: 5, PointNr: 9, FunctionCode: Dnp3FunctionCode.Read);         // Gen5+
        public static FloatField FieldPressure = new FloatField(StartGroup: 0x1E, Variation: 5, PointNr: 0xA, FunctionCode: Dnp3FunctionCode.Read);        // Gen5+
        public static UInt32Field F_WaterContent = new UInt32Field(StartGroup: 0x1E, Variation: 1, PointNr: 0xB, FunctionCode: Dnp3FunctionCode.Read);        // Gen5+
        // Strings
        public static StringField F_ModelNumber = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x00, StrLength: 35, FunctionCode: Dnp3FunctionCode.Read, true, false);
        /// <summary>
        /// Group 0x6E is the DNP3 octet string group. Every string point here allows 35 characters,
        /// except the custom oil name, which allows 15.
        /// </summary>
        public static StringField F_SerialNumber = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x01, StrLength: 35, FunctionCode: Dnp3FunctionCode.Read, true, false);
        public static StringField F_FirmwareRevision = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x9, StrLength: 35, FunctionCode: Dnp3FunctionCode.Read, true, false);
        public static StringField F_ManufactureDate = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x02, StrLength: 35, FunctionCode: Dnp3FunctionCode.Read, true, false);
        public static StringField F_FactoryCalibrationDate = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x03, StrLength: 35, FunctionCode: Dnp3FunctionCode.Read, true, false);
        public static StringField F_DgaCalibrationDate = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x04, StrLength: 35, FunctionCode: Dnp3FunctionCode.Read, true, false);
        /// <summary>
        /// Owner, substation and transformer are the only string points this class writes directly.
        /// The custom oil name further down is written only inside SetCustomOilConfiguration.
        /// </summary>
        public static StringField F_Owner = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x05, StrLength: 35, Dnp3FunctionCode.Read);
        public static StringField F_Substation = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x06, StrLength: 35, Dnp3FunctionCode.Read);
        public static StringField F_Transformer = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x07, StrLength: 35, Dnp3FunctionCode.Read);
        public static StringField F_CustomOilName = new StringField(StartGroup: 0x6E, Variation: 0x0, PointNr: 0x08, StrLength: 15, Dnp3FunctionCode.Read);
        // Dates
        public static TimeField F_DeviceClock = new TimeField(StartGroup: 0x32, Variation: 1, PointNr: 0x01, Dnp3FunctionCode.Read);
        // Internal Flags
        public static ByteField F_Flag_DeviceRestart = new ByteField(StartGroup: 0x50, Variation: 1, PointNr: 7, Dnp3FunctionCode.Read);
        /// <summary>
        /// Group 0x50 holds the DNP3 internal indication bits. Point 7 is the device-restart bit
        /// and point 4 is the need-time bit. ClearRestartFlag writes 0 to point 7.
        /// </summary>
        public static ByteField F_Flag_ClockSync = new ByteField(StartGroup: 0x50, Variation: 1, PointNr: 4, Dnp3FunctionCode.Read);

        /// <summary>
        /// The constructor is protected, so outside callers build instances through GetInstance.
        /// </summary>
        protected Series5000Dnp3Device(IMessageProtocol<Field> protocol, TransmissionScheduler scheduler) : base(protocol, scheduler) { }

        /// <summary>
        /// Binds the device to one channel through a single-task scheduler. It also builds a
        /// SingleDeviceMessageProtocol seeded with the given link addresses. Because the protocol
        /// has that concrete type, SetDnp3Parameters can later replace the addresses on it in
        /// place.
        /// </summary>
        public static Series5000Dnp3Device GetInstance(TransmissionChannel channel, UInt16 source, UInt16 destination)
        {
            TransmissionScheduler scheduler = new SingleTaskTransmissionScheduler(channel);
            return new Series5000Dnp3Device(
                protocol: new SingleDeviceMessageProtocol(new DeviceParameters(source: source, destination: destination)),
                scheduler: scheduler);
        }

        /// <summary>
        /// SwitchToProtocol handles only ModbusRTU as a target. This method reports DNP3 as the
        /// protocol currently in use.
        /// </summary>
        public override Type CurrentMessageProtocol()
        {
            return typeof(DNP3);
        }

        // Gen5+ protection for things like external temperature, moisture, and so on
        public async Task ThrowIfNoGen5PlusSupport()
        {
            try
            {
                // Passes a cache age of 0 instead of the caller's value, so the model check does
                // not reuse the caller's cache setting before each Gen5+ getter.
                string modelNumber = await ReadOrCached(F_ModelNumber, cacheMs: 0);

                // Any model string that does not match Series5000.G6ModelRegex raises
                // FeatureNotSupportedException before the requested field is read at all.
                if (!Series5000.G6ModelRegex.Match(modelNumber).Success)
                {
                    throw new Series5000.FeatureNotSupportedException();
                }
            }
            catch(Exception) { throw; }
        }
        #region Begin Field Accessor Methods
        /// <summary>
        /// Negative readings are clamped to 0, and the cast then truncates toward zero. For
        /// example, -3.7 returns 0 and 412.9 returns 412.
        /// </summary>
        public async Task<uint> GetHydrogenPpm(uint? cacheMs = null)
        {
            float ppm = await ReadOrCached(F_HydrogenPpm, cacheMs);
            if(ppm < 0)
            {
                ppm = 0;
            }

            return (uint)ppm;
        }

        /// <summary>
        /// Applies the same clamping and truncation as GetHydrogenPpm. It always registers with
        /// true for the last-cached-value flag, because this overload offers no parameter for it.
        /// </summary>
        public void AddListener_HydrogenPpm(Action<object, uint> action)
        {
            AddTypedListener<float>(F_HydrogenPpm, (o, d) =>
            {
                if(d < 0)
                {
                    d = 0;
                }

                action(o, (uint)d);
            }, true);
        }

        /// <summary>
        /// Adds 100 and scales by 100 to give an unsigned code. For example, 25.5 °C becomes 125.5
        /// × 100 = 12550, and -40 °C becomes 60 × 100 = 6000.
        /// </summary>
        public async Task<UInt16> GetPcbTemperature(uint? cacheMs = null)
        {
            float temp = await ReadOrCached(F_PcbTemperature, cacheMs);
            return (UInt16)((temp + 100f) * 100);           // These readings always have a 100 degree celsius offset to avoid neg. values. Frontend shows -100 but underlying value is 100
        }

        /// <summary>
        /// Uses the same +100, ×100 encoding as GetPcbTemperature, so polled values and pushed
        /// values agree. For example, 0 °C arrives as 10000.
        /// </summary>
        public void AddListener_PcbTemperature(Action<object, UInt16> action, bool useLastCachedValue = true)
        {
            AddTypedListener<float>(F_PcbTemperature, (o, d) =>
            {
                action(o, (UInt16)((d + 100) * 100));           // These readings always have a 100 degree celsius offset to avoid neg. values. Frontend shows -100 but underlying value is 100
            }, useLastCachedValue);
        }

        /// <summary>
        /// Uses the same encoding as the PCB temperature. For example, 60.25 °C becomes 16025.
        /// </summary>
        public async Task<UInt16> GetOilTemperature(uint? cacheMs = null)
        {
            float temp = await ReadOrCached(F_OilTemperature, cacheMs);
            return (UInt16)((temp + 100f) * 100);           // These readings always have a 100 degree celsius offset to avoid neg. values. Frontend shows -100 but underlying value is 100
        }

        public void AddListener_OilTemperature(Action<object, UInt16> action, bool useLastCachedValue = true)
        {
            AddTypedListener<float>(F_OilTemperature, (o, d) =>
            {
                action(o, (UInt16)((d + 100) * 100));           // These readings always have a 100 degree celsius offset to avoid neg. values. Frontend shows -100 but underlying value is 100
            }, useLastCachedValue);
        }

        //Available in gen 5+ only

        #region External Temperature
        public async Task<float> GetExternalTemperature(uint? cacheMs = null)
        {
            await ThrowIfNoGen5PlusSupport();
            return await ReadOrCached(F_ExternalTemperature, cacheMs);
        }

        /// <summary>
        /// Unlike the PCB and oil temperatures, external temperature is passed on as the raw float,
        /// with no offset or scaling.
        /// </summary>
        public void AddListener_ExternalTemperature(Action<object, float> action, bool useLastCachedValue = true)
        {
            AddTypedListener<float>(F_ExternalTemperature, action, useLastCachedValue);
        }
        #endregion

        #region Moisture
        public async Task<float> GetMoisturePercent(uint? cacheMs = null)
        {
            await ThrowIfNoGen5PlusSupport();
            return await ReadOrCached(F_MoisturePercent, cacheMs);
        }

        public void AddListener_MoisturePercent(Action<object, float> action, bool useLastCachedValue = true)
        {
            AddTypedListener(F_MoisturePercent, action, useLastCachedValue);
        }
        #endregion

        #region Water Content
        /// <summary>
        /// The 32-bit reading is narrowed to UInt16 by a cast. In an unchecked context, values
        /// above 65535 keep only their low 16 bits.
        /// </summary>
        public async Task<UInt16> GetWaterContent(uint? cacheMs = null)
        {
            await ThrowIfNoGen5PlusSupport();
            return (UInt16)await ReadOrCached(F_WaterContent, cacheMs);
        }

        public void AddListener_WaterContent(Action<object, ushort> action, bool useLastCachedValue = true)
        {
            AddTypedListener<UInt32>(F_WaterContent, (o, d) =>
            {
                if (d < 0)
                {
                    d = 0;
                }

                action(o, (UInt16)d);
            }, useLastCachedValue);
        }
        #endregion

        #region Pressure
        public async Task<float> GetPressure(uint? cacheMs = null)
        {
            await ThrowIfNoGen5PlusSupport();
            return await ReadOrCached(FieldPressure, cacheMs);
        }

        public void AddListener_Pressure(Action<object, float> action, bool useLastCachedValue = true)
        {
            AddTypedListener(FieldPressure, action, useLastCachedValue);
        }
        #endregion
        #region Pressure Unit
        /// <summary>
        /// The raw Int16 code is mapped through PressureUnit.TryFromValue. A code with no matching
        /// unit raises BadValueException instead of returning a default.
        /// </summary>
        public async Task<PressureUnit> GetPressureUnit(uint? cacheMs = null)
        {
            await ThrowIfNoGen5PlusSupport();

            PressureUnit unit;

            if (PressureUnit.TryFromValue(await ReadOrCached(FieldPressureUnitsRead, cacheMs), out unit))
            {
                return unit;
            }

            throw new BadValueException();
        }

        /// <summary>
        /// The smart enum is converted to its Int16 code and sent to the separate write point. A
        /// failure is logged and then rethrown to the caller.
        /// </summary>
        public async Task SetPressureUnit(PressureUnit pressureUnit)
        {
            try
            {
                await Write(FieldPressureUnitsWrite, (Int16)pressureUnit);
            }
            catch (Exception e)
            {
                _log.Error("SetPressureUnit", e);
                throw;
            }
        }

        /// <summary>
        /// Codes that do not map to a PressureUnit are dropped without calling the action, and
        /// nothing is logged.
        /// </summary>
        public void AddListener_PressureUnit(Action<object, PressureUnit> action, bool useLastCachedValue = true)
        {
            AddTypedListener<Int16>(FieldPressureUnitsRead, (o, d) =>
            {
                if (PressureUnit.TryFromValue(d, out var unit))
                    action(o, unit);
            }, useLastCachedValue);
        }
        #endregion

        #region Model Number, Serial Number, Firmware Revision
        /// <summary>
        /// Reads the same string point that the Gen5+ check reads, but honours the caller's cache
        /// age.
        /// </summary>
        public async Task<string> GetModelNumber(uint? cacheMs = null)
        {
            return await ReadOrCached(F_ModelNumber, cacheMs);
        }

        public async Task<string> GetSerialNumber(uint? cacheMs = null)
        {
            return await ReadOrCached(F_SerialNumber, cacheMs);
        }
        /// <summary>
        /// Task.Delay(0) completes at once, so this method and the next return an empty string
        /// without any device traffic.
        /// </summary>
        public async Task<string> GetSensorSerialNumber(uint? cacheMs = null)
        {
            await Task.Delay(0);
            return String.Empty;
        }
        public async Task<string> GetSensorBoardSerialNumber(uint? cacheMs = null)
        {
            await Task.Delay(0);
            return String.Empty;
        }
        public async Task<string> GetFirmwareRevision(uint? cacheMs = null)
        {
            return await ReadOrCached(F_FirmwareRevision, cacheMs);
        }
        #endregion
        #region Status
        /// <summary>
        /// The read itself is not wrapped in the try, so transport failures reach the caller
        /// unchanged. Only a failure in the Status constructor becomes a BadValueException, which
        /// carries the raw value and the method name.
        /// </summary>
        public async Task<Status> GetStatus(uint? cacheMs = null)
        {
            UInt16 rawDataValue = await ReadOrCached(F_Status, cacheMs);

            try
            {
                return new Status(UInt16ToHiLoBytes(rawDataValue));
            }
            catch (Exception)           // Raw data value is invalid (bytes not present in status, but that shouldn't happen here)
            {
                throw new BadValueException<UInt16>(rawDataValue, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// If a pushed status value cannot build a Status, the error is logged and the action is
        /// skipped, so listeners only ever see valid Status objects.
        /// </summary>
        public void AddListener_Status(Action<object, Status> action, bool useLastCachedValue = true)
        {
            AddTypedListener<UInt16>(F_Status, (o, d) =>
            {
                try
                {
                    action(o, new Status(UInt16ToHiLoBytes(d)));
                }
                catch (Exception e)         
                {
                    _log.Error($"{MethodInfo.GetCurrentMethod().Name}Invalid bytes given to status via listener", e);
                }
            }, useLastCachedValue);
        }

        /// <summary>
        /// BitConverter.GetBytes yields 4 bytes in machine byte order. On a little-endian host,
        /// 0x00000102 becomes {02, 01, 00, 00}. Unlike GetStatus, read failures here are also
        /// logged and rethrown unchanged.
        /// </summary>
        public async Task<ErrorStatus> GetErrorStatus(uint? cacheMs = null)
        {
            try
            {
                UInt32 rawDataValue = await ReadOrCached(F_ErrorStatus, cacheMs);
                var bytes = BitConverter.GetBytes(rawDataValue);
                _log.Info($"Error Status bytes: {bytes.Length}");
                return new ErrorStatus(bytes);
            }
            catch (Exception e)           // Raw data value is invalid
            {
                _log.Error($"{MethodInfo.GetCurrentMethod().Name}Invalid bytes given to error status via listener", e);
                throw;
            }

        }

        /// <summary>
        /// Builds the 4-byte array the same way as GetErrorStatus. Construction errors are logged
        /// and that notification is dropped.
        /// </summary>
        public void AddListener_ErrorStatus(Action<object, ErrorStatus> action, bool useLastCachedValue = true)
        {
            AddTypedListener<UInt32>(F_ErrorStatus, (o, d) =>
            {
                try
                {
                    action(o, new ErrorStatus(BitConverter.GetBytes(d)));
                }
                catch (Exception e)
                {
                    _log.Error($"{MethodInfo.GetCurrentMethod().Name}Invalid bytes given to error status via listener", e);
                }
            }, useLastCachedValue);
        }
        #endregion

        #region Dates
        /// <summary>
        /// StringToDeviceDate returns null for anything other than three numeric slash-separated
        /// parts. That null becomes a BadValueException here.
        /// </summary>
        public async Task<DeviceDate> GetManufactureDate(uint? cacheMs = null)
        {
            var date = StringToDeviceDate(await ReadOrCached(F_ManufactureDate, cacheMs));
            if (date != null)
            {
                return (DeviceDate)date;
            }
            else
            {
                throw new BadValueException();
            }
        }

        /// <summary>
        /// Uses the same parse-or-throw path as the manufacture date, applied to the factory
        /// calibration point.
        /// </summary>
        public async Task<DeviceDate> GetFactoryCalibrationDate(uint? cacheMs = null)
        {

            var date = StringToDeviceDate(await ReadOrCached(F_FactoryCalibrationDate, cacheMs));
            if (date != null)
            {
                return (DeviceDate)date;
            }
            else
            {
                throw new BadValueException();
            }
        }

        /// <summary>
        /// Uses the same parse-or-throw path, applied to the DGA calibration point.
        /// </summary>
        public async Task<DeviceDate> GetDgaCalibrationDate(uint? cacheMs = null)
        {
            var date = StringToDeviceDate(await ReadOrCached(F_DgaCalibrationDate, cacheMs));
            if (date != null)
            {
                return (DeviceDate)date;
            }
            else
            {
                throw new BadValueException();
            }

        }
        #endregion

        #region User Configuration
        public async Task<string> GetOwnerName(uint? cacheMs = null)
        {
            return await ReadOrCached(F_Owner, cacheMs);
        }

        /// <summary>
        /// Writes the string to the same point the getter reads. The 35-character field length is
        /// part of the F_Owner definition.
        /// </summary>
        public async Task SetOwnerName(string owner)
        {
            try
            {
                await Write<string>(F_Owner, owner);
            }
            catch (Exception) { throw; }
        }

        public void AddListener_OwnerName(Action<object, string> action, bool useLastCachedValue = true)
        {
            AddTypedListener(F_Owner, action, useLastCachedValue);
        }

        public async Task<string> GetSubstationName(uint? cacheMs = null)
        {
            return await ReadOrCached(F_Substation, cacheMs);
        }

        public async Task SetSubstationName(string substation)
        {
            try
            {
                await Write<string>(F_Substation, substation);
            }
            catch (Exception) { throw; }
        }

        public void AddListener_SubstationName(Action<object, string> action, bool useLastCachedValue = true)
        {
            AddTypedListener(F_Substation, action, useLastCachedValue);
        }

        public async Task<string> GetTransformerName(uint? cacheMs = null)
        {
            return await ReadOrCached(F_Transformer, cacheMs);
        }

        public async Task SetTransformerName(string transformer)
        {
            try
            {
                await Write<string>(F_Transformer, transformer);
            }
            catch (Exception) { throw; }
        }

        public void AddListener_TransformerName(Action<object, string> action, bool useLastCachedValue = true)
        {
            AddTypedListener(F_Transformer, action, useLastCachedValue);
        }
        /// <summary>
        /// The clock value is treated as milliseconds since the Unix epoch and returned as a UTC
        /// DateTime. Any failure, including a failed read or a timestamp outside the range
        /// DateTimeOffset accepts, becomes BadValueException.
        /// </summary>
        public async Task<DeviceDateTime> GetDeviceTime(uint? cacheMs = null)
        {
            try
            {
                Int64 timestamp = await ReadOrCached(F_DeviceClock, cacheMs);

                System.Console.WriteLine("Device Read clock -> " + timestamp.ToString());

                DateTimeOffset dto = DateTimeOffset.FromUnixTimeMilliseconds(timestamp);

                System.Console.WriteLine("This turned into the DateTimeOffset " + dto.ToString());

                return new DeviceDateTime(dto.UtcDateTime);
            }
            catch (Exception)
            {
                throw new BadValueException();
            }
        }

        public async Task SetDeviceTime(DeviceDateTime time)
        {
            try
            {
                System.Console.WriteLine("Trying to set device clock to: " + time.ToDateTime().ToString());

                // The conversion uses the DateTime's Kind. An Unspecified or Local time is taken as
                // local time, so the resulting Unix timestamp depends on the PC's time zone.
                DateTimeOffset dto = time.ToDateTime();

                System.Console.WriteLine("DateTimeOffset -> " + dto.ToString());

                // Converts to milliseconds since the Unix epoch in UTC. For example, one second
                // after the epoch gives 1000.
                Int64 timestamp = dto.ToUnixTimeMilliseconds();

                System.Console.WriteLine("Timestamp -> " + timestamp.ToString());

                //Test Run to see what it looks like going into the buffer
                System.Console.WriteLine("\n\nSAMPLE");
                byte[] test = F_DeviceClock.ProcessToBytes(timestamp);
                F_DeviceClock.Process(test);
                System.Console.WriteLine("SAMPLE END");
                
                // This is the only call here that sends the timestamp to the device. The console
                // lines around it only print values.
                await Write(F_DeviceClock, timestamp);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Converts with the same Unix-millisecond rule as GetDeviceTime. Values that cannot
        /// convert are printed to the console and not passed to the action.
        /// </summary>
        public void AddListener_DeviceTime(Action<object, DeviceDateTime> action, bool bFireWithLastCached = true)
        {
            AddTypedListener<long>(F_DeviceClock, (o, i) =>
            {
                try
                {
                    DateTimeOffset dto = DateTimeOffset.FromUnixTimeMilliseconds(i);
                    action(o, new DeviceDateTime(dto.UtcDateTime));
                }
                catch (Exception)
                {
                    System.Console.WriteLine("Invalid bytes given to system clock via listener");
                }

            }, bFireWithLastCached);
        }
        #endregion
        #region Operation & Custom Oil Configuration
        /// <summary>
        /// The 16-bit code is mapped through the OperatingMode smart enum. An unknown code throws
        /// BadValueException with no value attached.
        /// </summary>
        public async Task<OperatingMode> GetOperatingMode(uint? cacheMs = null)
        {
            OperatingMode opMode;
            if (OperatingMode.TryFromValue(await ReadOrCached(F_OperatingMode, cacheMs), out opMode))
            {
                return opMode;
            }

            throw new BadValueException();
        }

        /// <summary>
        /// The explicit conversion turns the smart enum into the 16-bit code that GetOperatingMode
        /// maps back.
        /// </summary>
        public async Task SetOperatingMode(OperatingMode operatingMode)
        {
            try
            {
                await Write(F_OperatingMode, (UInt16)operatingMode);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Unknown oil-type codes throw BadValueException carrying the raw code and the method
        /// name.
        /// </summary>
        public async Task<OilTypeSelection> GetSelectedOilType(uint? cacheMs = null)
        {
            UInt16 rawDataValue = await ReadOrCached(F_SelectedOilType, cacheMs);
            if (OilTypeSelection.TryFromValue(rawDataValue, out var oilType))
            {
                return oilType;
            }
            else
            {
                throw new BadValueException<UInt16>(rawDataValue, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sends oilType.Value narrowed to UInt16. Failures are logged under the method's name and
        /// then rethrown.
        /// </summary>
        public async Task SetSelectedOilType(OilTypeSelection oilType)
        {
            try
            {
                await Write(F_SelectedOilType, (UInt16)oilType.Value);
            }
            catch (Exception e)
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, e);
                throw;
            }
        }
        /// <summary>
        /// The cast alone would accept any number, so Enum.IsDefined rejects codes that have no
        /// named EParityStopBits member.
        /// </summary>
        public async Task<EParityStopBits> GetParityStopBits(uint? cacheMs = null)
        {
            UInt16 rawDataValue = await ReadOrCached(F_ParityStopBits, cacheMs);
            if (!Enum.IsDefined(typeof(EParityStopBits), (EParityStopBits)rawDataValue))
            {
                throw new BadValueException<UInt16>(rawDataValue, MethodInfo.GetCurrentMethod().Name);
            }

            return (EParityStopBits)rawDataValue;
        }

        /// <summary>
        /// TryFromValue maps the device's stored baud code, not a rate in bits per second.
        /// SetSerialConnectionParameters goes the other way, using TryFromRate on the real rate.
        /// </summary>
        public async Task<BaudRate> GetBaudRate(uint? cacheMs = null)
        {
            UInt16 rawBaudRateValue = await ReadOrCached(F_BaudRate, cacheMs);
            if (!BaudRate.TryFromValue(rawBaudRateValue, out var baud))
            {
                throw new BadValueException<UInt16>(rawBaudRateValue);
            }

            return baud;
        }
        /// <summary>
        /// Both GetCustomOilOperationState and SetCustomOilConfiguration use this to detect whether
        /// an edit session is open. The Null state means none is open.
        /// </summary>
        public async Task<OilTypeOperation> GetCustomOilOperationState(uint? cacheMs = null)
        {
            UInt16 rawDataValue = await ReadOrCached(F_CustomOilOperation, cacheMs);
            if (!OilTypeOperation.TryFromValue(rawDataValue, out var opState))
            {
                throw new BadValueException<UInt16>(rawDataValue);
            }

            return opState;
        }

        public async Task SetCustomOilOperationState(OilTypeOperation operationState)
        {
            try
            {
                await Write(F_CustomOilOperation, (UInt16)operationState);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// The name, slope and offset getters only read. They change only through
        /// SetCustomOilConfiguration, which wraps the writes in an edit session.
        /// </summary>
        public async Task<string> GetCustomOilName(uint? cacheMs = null)
        {
            return await ReadOrCached(F_CustomOilName, cacheMs);
        }

        public async Task<float> GetOstwaldSlopeM(uint? cacheMs = null)
        {
            return await ReadOrCached(F_OstwaldSlopeM, cacheMs);
        }

        public async Task<float> GetOstwaldOffsetB(uint? cacheMs = null)
        {
            return await ReadOrCached(F_OstwaldOffsetB, cacheMs);
        }

        /// <summary>
        /// The device needs an edit session around the custom oil writes. Any session already open
        /// is aborted first, then OpenEdit is written, then the name, slope and offset, and finally
        /// SaveClose, or AbortEdit if a write failed.
        /// </summary>
        public async Task SetCustomOilConfiguration(string oilName, float ostwaldSlopeM, float ostwaldOffsetB)
        {
            try
            {
                // Traced: if the state starts as OpenEdit and the first abort works, the loop
                // breaks. If the first abort fails, tries becomes 1. If the second abort also
                // fails, tries >= 1 is true and RequestFailureException is thrown.
                if (await GetCustomOilOperationState() != OilTypeOperation.Null)
                {
                    int tries = 0;
                    // Allows at most two abort attempts. If the edit channel is still open after
                    // the second, RequestFailureException is thrown and OpenEdit is not tried.
                    while (tries < 2)
                    {
                        // For the purposes of making sure a device can be operated properly on, close any potentially opened edit
                        // channels before starting. Before attempting any subsequent operation state changes, all the configuration of the UI
                        // will cause the desired edit channel to be closed in preference to the default, so after trying to close what is hopefully 
                        // this/the only edit channel, it will likely not reset it correctly unless it is closed first
                        await Write(F_CustomOilOperation, (UInt16)OilTypeOperation.AbortEdit);

                        // Validate correct state
                        if (await GetCustomOilOperationState() == OilTypeOperation.Null)
                        {
                            break;
                        }
                        else if (tries >= 1)
                        {
                            throw new RequestFailureException();
                        }

                        tries++;
                    }
                }

                // This runs when the state was already Null, or once an abort has brought it back
                // to Null.
                await SetCustomOilOperationState(OilTypeOperation.OpenEdit);
                // opResult starts as SaveClose. The catch switches it to AbortEdit before
                // rethrowing, and the finally sends whichever value it holds, so a failed write
                // never leaves the session open. If that final write fails, its exception replaces
                // the original one.
                OilTypeOperation opResult = OilTypeOperation.SaveClose;

                try
                {
                    // The name is written first, then the slope, then the offset. A failure part
                    // way through aborts the session.
                    await Write(F_CustomOilName, oilName);
                    await Write(F_OstwaldSlopeM, ostwaldSlopeM);
                    await Write(F_OstwaldOffsetB, ostwaldOffsetB);
                }
                catch (Exception) { opResult = OilTypeOperation.AbortEdit; throw; }
                finally
                {
                    await SetCustomOilOperationState(opResult);
                }

                return;
            }
            catch (Exception) { throw; }
        }
        #endregion
        #region DNP3 Parameters
        /// <summary>
        /// Uses Read instead of ReadOrCached, so both addresses come from the device. The local
        /// notification with a zero value then prompts Dnp3Parameters listeners to re-read. Any
        /// failure becomes RequestFailureException.
        /// </summary>
        public async Task<DeviceParameters> GetDnp3Parameters()
        {
            try
            {
                int source = await Read(F_SourceAddress);

                int dest = await Read(F_DestinationAddress);

                NotifyListeners(F_ApplyDnp3Addressing, BitConverter.GetBytes((ushort)0));
                return new DeviceParameters(source: (UInt16)source, destination: (UInt16)dest);
            }
            catch (Exception)
            {
                throw new RequestFailureException();
            }
        }

        /// <summary>
        /// Returns early when the protocol already uses the requested pair. Otherwise it writes
        /// source, then destination, then 1 to the apply point. Only after all three writes succeed
        /// does it switch the local protocol to the new addresses, so a failure leaves the old
        /// addresses in use.
        /// </summary>
        public async Task SetDnp3Parameters(DeviceParameters parameters)
        {
            if (MessageProtocol is ParameterizedMessageProtocol<DeviceParameters> parameterizedProtocol)
            {
                var p = parameterizedProtocol.GetParameters();
                if (parameters.SourceAddress == p.SourceAddress && parameters.DestinationAddress == p.DestinationAddress)
                {
                    // No need if same
                    return;
                }
            }

            try
            {
                await Write<int>(F_SourceAddress, parameters.SourceAddress);
                await Write<int>(F_DestinationAddress, parameters.DestinationAddress);
                await Write(F_ApplyDnp3Addressing, (UInt16)1);
                if (MessageProtocol is SingleDeviceMessageProtocol singleDeviceProtocol)
                {
                    singleDeviceProtocol.SetParameters(parameters);
                }
            }
            catch (Exception)
            {
                Console.Error.WriteLine("Failed to apply new source and destination address");
                throw;
            }
        }

        public void AddListener_Dnp3Parameters(Action<object, DeviceParameters> callback)
        {
            // The handler is an async lambda, and its catch discards every error, so a failed
            // re-read calls nothing. Both addresses are read with a cache age of 0.
            AddTypedListener<UInt16>(F_ApplyDnp3Addressing, async (o, i) =>
            {
                try
                {
                    int dest = await ReadOrCached(F_DestinationAddress, 0);

                    int source = await ReadOrCached(F_SourceAddress, 0);

                    callback(o, new DeviceParameters(source: (UInt16)source, destination: (UInt16)dest));
                }
                catch (Exception) { }
            }, true);
        }
        #endregion
        #endregion
        /// <summary>
        /// Returns a copy, so callers cannot change the shared Series5000.BAUD_RATES array.
        /// </summary>
        public int[] SupportedBaudRates()
        {
            return (int[])Series5000.BAUD_RATES.Clone();
        }

        /// <summary>
        /// Borrows a transmission operation from the scheduler and releases it through using. Only
        /// a parameterized serial channel can report its settings, so any other channel gives
        /// NotSupportedException.
        /// </summary>
        public async Task<SerialConnectionParameters> GetSerialConnectionParameters()
        {
            using (var operation = await MessageScheduler.GetTransmissionOperation())
            {
                if (operation.Channel is ParameterizedTransmissionChannel<SerialConnectionParameters> serialChannel)
                {
                    return serialChannel.GetConnectionParameters();
                }
            }

            throw new NotSupportedException();
        }

        // We will likely encounter cases where the device data and the connection parameters don't match, priority is given to setting connection parameters because doing so while there's a mismatch
        // will get ALL responses, whereas attempting to set device values in that state, which requires the current connection parameters to match those on the device, will get no responses
        // --Hence, FH2 will remain accessible but will offer an option to change the connection parameters to the program defaults if this occurs
        public async Task SetSerialConnectionParameters(SerialConnectionParameters parameters)
        {
            // EnumFromParityStopBits returns null for a parity and stop-bit pair it has no code
            // for. Both that case and an unknown baud rate are rejected before anything is
            // written.
            EParityStopBits? requestParityStopBits = EnumFromParityStopBits(parameters.ParityBit, parameters.StopBits);

            if (requestParityStopBits == null || !BaudRate.TryFromRate(parameters.BaudRate, out var baud))
            {
                throw new Exception("Couldn't derive a parity/stop bit enum, or baud rate enum, from the provided configuration");
            }
            else
            {
                EParityStopBits psb = (EParityStopBits)requestParityStopBits;

                
                // A field with no cached age (null) forces an update. A cached field updates only
                // when its cached code differs from the requested one. If a cache age exists but
                // the value cannot be fetched, that flag stays false.
                long? pmsSince = SinceCached(F_ParityStopBits);
                long? bmsSince = SinceCached(F_BaudRate);

                bool bUpdateBaudRate = bmsSince == null || (bmsSince != null && TryGetCachedValue(F_BaudRate, out UInt16 currentBaudRate) && currentBaudRate != (UInt16)baud);
                bool bUpdatePSB = pmsSince == null || (pmsSince != null && TryGetCachedValue(F_ParityStopBits, out UInt16 currentPsb) && currentPsb != (UInt16)psb);

                // Inside this block, only the parity write is gated by its own flag. The baud rate
                // write always goes out, because its response callback reconfigures the port with
                // both the new baud rate and the new parity setting.
                if (bUpdatePSB || bUpdateBaudRate)
                {
                    try
                    {
                        // Write the new parity and/or stop bit mode to the device
                        if (bUpdatePSB)
                        {
                            await Write(F_ParityStopBits, (UInt16)psb);
                        }

                        // Write the new baud rate code to the device, and update the device communication parameters to match it upon receipt of the response to the baud rate change
                        await Write(F_BaudRate, (UInt16)baud, null, async (res, ch) =>
                        {
                            Console.WriteLine("Post response action");
                            if (res != null)
                            {
                                try
                                {
                                    if (!((ApplicationLayerMsg)res).HasErrors())
                                    {
                                        if (ch is ParameterizedTransmissionChannel<SerialConnectionParameters> ptc)
                                        {
                                            Console.WriteLine("Started 5 second countdown before using channel again");

                                            // For these 5000 ms the channel stays open with its
                                            // old settings. After that it is closed, given the new
                                            // baud rate and parity, and reopened.
                                            await Task.Delay(5000);

                                            Console.WriteLine("Finished 5 second countdown");

                                            ptc.Close();
                                            ptc.SetConnectionParameters(EBaudRateMethods.ToParams(baud, psb, ptc.GetConnectionParameters()));
                                            if (ptc.TryOpen())
                                            {
                                                Console.WriteLine("Successfully re-opened serial port");
                                            }
                                            else
                                            {
                                                // If the port cannot be reopened with the new
                                                // settings, the device disposes itself.
                                                Dispose();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Console.WriteLine("Didn't change serial connection as baud rate request had errors when posted");
                                    }
                                }
                                catch (Exception) { }
                            }
                        });
                    }
                    catch (Exception) { throw; }
                }
            }
        }

        /// <summary>
        /// Pushed serial settings are not offered, so this always throws NotSupportedException.
        /// </summary>
        public void AddListener_SerialConnectionParameters(Action<object, SerialConnectionParameters> callback)
        {
            throw new NotSupportedException();
        }

        public async Task ClearRestartFlag()
        {
            // Writing 0 clears the restart indication bit on the device.
            await Write(F_Flag_DeviceRestart, (byte)0);
        }

        /// <summary>
        /// Only ModbusRTU is acted on, and only after the user confirms in a blocking dialog.
        /// Success disposes this object and returns true. A refusal, a failed exchange (which is
        /// logged) or any other target type returns false.
        /// </summary>
        public async Task<bool> SwitchToProtocol(Type protocolKeyType)
        {
            if (protocolKeyType == typeof(ModbusRTU))
            {
                if (MessageBox.Show("Changing the protocol to MODBUS cannot be undone. Are you sure you wish to continue?", "Changing Protocol", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }

                try
                {
                    // Read prior to the write operation, so we know the change actually completes the write operation before being processed while the device restarts
                    // Without doing so, we will play a game of chance determining whether the change will be processed before or after the restart - response is likely dropped, and app will hang
                    UInt16 currentValue = await Read(F_SwitchProtocol_Modbus);
                    // The value just read is written back unchanged, and that write starts the
                    // switch.
                    await Write(F_SwitchProtocol_Modbus, currentValue);
                    
                    // After a successful switch this object is disposed, so callers must not use
                    // it afterwards.
                    Dispose();
                    return true;
                }
                catch (Exception e)
                {
                    _log.Error(MethodInfo.GetCurrentMethod().Name, e);
                }
            }

            return false;
        }

        #region Protected

        /// <summary>
        /// The first slash-separated part is the day, the second the month and the third the year.
        /// They are passed to DeviceDate in month, day, year order. A count other than three, or a
        /// non-numeric part, returns null. A null string throws, because the split happens outside
        /// the try.
        /// </summary>
        protected DeviceDate? StringToDeviceDate(string str)
        {
            var pieces = str.Split('/');

            Console.Write("\n\nDeviceDate string components: ");

            foreach (var piece in pieces)
            {
                Console.Write(piece + " ");
            }

            Console.Write("\n");

            if (pieces.Length == 3)
            {
                try
                {
                    var day = int.Parse(pieces[0]);
                    var month = int.Parse(pieces[1]);
                    var year = int.Parse(pieces[2]);

                    return new DeviceDate((byte)month, (byte)day, (UInt16)year);
                }
                catch (Exception) { }
            }

            return null;
        }
        #endregion
    }
}
