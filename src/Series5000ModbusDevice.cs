/*
 * Exposes a Series5000 device reached over Modbus RTU as typed getters, setters and change
 * listeners, each bound to one of the static register descriptors declared at the top of the
 * class. Reads go through ReadOrCached, which takes an optional cache age, writes go through
 * Write, and listeners go through AddTypedListener. Raw register words are converted on the way
 * out: they are scaled to floats, mapped to enum-like types, or rejected with BadValueException
 * when no mapping exists. The external temperature, moisture and pressure getters first check the
 * model number. Custom oil configuration runs as an abort, open, write, then save-or-abort
 * sequence, and a successful switch to DNP3 disposes the instance.
 */
using log4net;
using System;
using System.Reflection;
using System.Threading.Tasks;

using static DortaRia.ModbusRTU;
using static DortaRia.Series5000;
using static DortaRia.Series5000BaseDevice<DortaRia.ModbusRTU.Field>;
using static DortaRia.Exceptions;

namespace DortaRia
{
    /// <summary>
    /// Uses ModbusRTU.Field as the base device's field type, so every descriptor declared here is a
    /// Modbus register descriptor and every read, write and listener call goes through the Modbus
    /// message protocol given at construction.
    /// </summary>
    public class Series5000ModbusDevice : Series5000BaseDevice<ModbusRTU.Field>, IGridscanDevice, ISerialDevice, ModbusRTU.IDevice
    {
        /// <summary>
        /// Shared by all instances. Only the pressure-unit write, the status read, the oil-type
        /// write, the baud-rate write and the protocol switch log failures here; other failures
        /// just propagate to the caller.
        /// </summary>
        static readonly log4net.ILog _log = log4net.LogManager.GetLogger("Series5000ModbusDevice");

        /* 0x0000-1-3 (0) ? {} */
        public static UInt32Field F_HydrogenPpm = new UInt32Field(0, true, false);

        /* 0x07 Word (7) ? {} */
        public static UInt16Field F_PcbTemperature = new UInt16Field(7, true, false);
        /* 0x08 Word (8) ? {} */
        public static UInt16Field F_OilTemperature = new UInt16Field(8, true, false);
        /* 0x15 Word (21) 0.1°F {} */
        public static UInt16Field F_ExternalTemperature = new UInt16Field(21, true, false);
        /* 0x16 Word (22) 0.1% {} */
        public static UInt16Field F_MoisturePercent = new UInt16Field(22, true, false);

        /* 0x19 Word (25) 0.01 PSIA, PSIG {} */
        public static UInt16Field FieldPressure = new UInt16Field(25, true, false);
        /* 0x99 Word (153) {PSIA, PSIG, KPA, KPG} */
        public static UInt16Field FieldPressureUnits = new UInt16Field(153, true, false);

        /* 0x18 Word (24) ppm {} */
        public static UInt16Field F_WaterContent = new UInt16Field(24, true, false);

        /* 0x000D-E-F (13) PPM/day {} */
        public static UInt32Field F_H2DailyRateOfChange = new UInt32Field(13, true, false);
        /* 0x000F-10-11 (15) PPM/week {} */
        public static UInt32Field F_H2WeeklyRateOfChange = new UInt32Field(15, true, false);
        /* 0x0011-12-13 (17) PPM/Month {} */
        public static UInt32Field F_H2MonthlyRateOfChange = new UInt32Field(17, true, false);


        /* 0x1F-20-21-22-23 (31) up to 10 bytes*/
        public static StringField F_ModelNumber = new StringField(31, 10, true, false);
        /* 0x29-2A-2B-2C-2D (41) up to 10 bytes*/
        public static StringField F_SerialNumber = new StringField(41, 10, true, false);
        /* 0x33-34-35-36-37 (51) up to 10 bytes */
        public static StringField F_SensorSerialNumber = new StringField(51, 10, true, false);
        /* 0x3D-3E-3F-40-41 (61) up to 10 bytes */
        public static StringField F_SensorBoardSerialNumber = new StringField(61, 10, true, false);
        /* 0x59-5A-5B-5C-5D (89) up to 10 bytes */
        public static StringField F_FirmwareRevision = new StringField(89, 10, true, false);
        /* 0X6F (111) */
        public static StatusField F_Status = new StatusField(111, true, false);
        /* 0X70 (112) */
        public static ErrorStatusField F_ErrorStatus = new ErrorStatusField(112, true, false);

        /* 0X57 (87) */
        public static DeviceDateField F_DgaCalibrationDate = new DeviceDateField(87, true, true);
        /* 0X53 (83) */
        public static DeviceDateField F_FactoryCalibrationDate = new DeviceDateField(83, true, false);
        /* 0X51 (81) */
        public static DeviceDateField F_ManufactureDate = new DeviceDateField(81, true, false);

        /* 0x94 (148) */
        public static UInt16Field F_CustomOilOperation = new UInt16Field(148, true, true);
        /* 0x88-89-8A-8B-8C (136) up to 10 bytes */
        public static StringField F_CustomOilName = new StringField(136, 10, true, true);
        /* 0x90-91 (144) */
        public static OffsetScaleFloat32Field F_OstwaldSlopeM = new OffsetScaleFloat32Field(144, 1000, 1000000, true, true);
        /* 0x92-93 (146) */
        public static OffsetScaleFloat32Field F_OstwaldOffsetB = new OffsetScaleFloat32Field(146, 1000, 1000000, true, true);



        /* 0x00C9-CA-CB-CC-CD (201) up to 10 bytes */
        public static StringField F_Owner = new StringField(201, 10, true, true);
        /* 0x00D3-D4-D5-D6-D7 (211) up to 10 bytes */
        public static StringField F_Substation = new StringField(211, 10, true, true);
        /* 0x00DD-DE-DF-E0-E1 (221) up to 10 bytes */
        public static StringField F_Transformer = new StringField(221, 10, true, true);

        /* 0x0096 (150) */
        public static UInt16Field F_ModbusAddress = new UInt16Field(150, true, true);
        /* 0x0097 (151) */
        public static UInt16Field F_OperatingMode = new UInt16Field(151, true, true);
        /* 0x0098 (152) */
        public static UInt16Field F_SelectedOilType = new UInt16Field(152, true, true);
        /* 0x009F (159) */
        public static UInt16Field F_ParityStopBits = new UInt16Field(159, true, true);
        /* 0x00A0 (160) */
        public static UInt16Field F_BaudRate = new UInt16Field(160, true, true);

        /* 0x00AF-B0-B1-B2-B3-B4 (175) */
        public static DeviceDateTimeField F_DeviceTime = new DeviceDateTimeField(175, true, true);

        /* 0x00C8 (200) */
        public static UInt16Field F_SwitchProtocol_Dnp3 = new UInt16Field(200, true, true);

        /// <summary>
        /// Protected, so code outside the class hierarchy obtains instances through GetInstance,
        /// which builds the scheduler and protocol.
        /// </summary>
        protected Series5000ModbusDevice(IMessageProtocol<Field> protocol, TransmissionScheduler scheduler) : base(protocol, scheduler) { }
        /// <summary>
        /// Each call builds a new SingleTaskTransmissionScheduler over the given channel, so two
        /// devices created on the same channel do not share one scheduler.
        /// </summary>
        public static Series5000ModbusDevice GetInstance(TransmissionChannel channel, byte address)
        {
            TransmissionScheduler scheduler = new SingleTaskTransmissionScheduler(channel);
            // The address given here is the one the protocol starts with. SetModbusParameters can
            // replace it later on the protocol object.
            ModbusRTU.DeviceParameters parameters = new ModbusRTU.DeviceParameters(address);

            return new Series5000ModbusDevice(new SingleDeviceMessageProtocol(parameters), scheduler);
        }
        /// <summary>
        /// SwitchToProtocol compares its argument against a different protocol type, DNP3.
        /// </summary>
        public override Type CurrentMessageProtocol() => typeof(ModbusRTU);


        /* Throws Series5000.FeatureNotSupportedException. */
        public async Task ThrowIfNoGen5PlusSupport()
        {
            try
            {
                // Reads the model number with a cache age of 0 instead of a caller-supplied one.
                // Read errors pass through unchanged.
                string model = await ReadOrCached(F_ModelNumber, 0);
                // Only models matching G6ModelRegex get past this check. For any other model
                // string, the pressure, moisture and external temperature getters fail before
                // reading their own register.
                if (!G6ModelRegex.Match(model).Success)
                    throw new Series5000.FeatureNotSupportedException();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A null cacheMs is passed through unchanged, so ReadOrCached decides how cached values
        /// are used. The same holds for every getter below that takes cacheMs.
        /// </summary>
        public async Task<uint> GetHydrogenPpm(uint? cacheMs = null) => await ReadOrCached(F_HydrogenPpm, cacheMs);
        /// <summary>
        /// Unlike the other listener methods, this one takes no useLastCachedValue argument, so
        /// AddTypedListener's own default applies.
        /// </summary>
        public void AddListener_HydrogenPpm(Action<object, uint> action) => AddTypedListener(F_HydrogenPpm, action);


        public async Task<UInt16> GetPcbTemperature(uint? cacheMs = null) => await ReadOrCached(F_PcbTemperature, cacheMs);
        public void AddListener_PcbTemperature(Action<object, UInt16> action, bool useLastCachedValue = true) => AddTypedListener(F_PcbTemperature, action, useLastCachedValue);

        public async Task<UInt16> GetOilTemperature(uint? cacheMs = null) => await ReadOrCached(F_OilTemperature, cacheMs);
        public void AddListener_OilTemperature(Action<object, UInt16> action, bool useLastCachedValue = true) => AddTypedListener(F_OilTemperature, action, useLastCachedValue);

        public async Task<float> GetExternalTemperature(uint? cacheMs = null)
        {
            // The model check comes first, so on an unsupported model no temperature read is made
            // and FeatureNotSupportedException reaches the caller.
            await ThrowIfNoGen5PlusSupport();
            // The raw word is converted by TemperatureToDouble and then narrowed to float.
            return (float)TemperatureToDouble(await ReadOrCached(F_ExternalTemperature, cacheMs));
        }
        /// <summary>
        /// Wraps the caller's callback so listeners get the same converted value as
        /// GetExternalTemperature, but without the model check.
        /// </summary>
        public void AddListener_ExternalTemperature(Action<object, float> action, bool useLastCachedValue = true)
            => AddTypedListener(F_ExternalTemperature, delegate (object o, UInt16 d) { action.Invoke(o, (float)TemperatureToDouble(d)); }, useLastCachedValue);

        public async Task<float> GetMoisturePercent(uint? cacheMs = null)
        {
            await ThrowIfNoGen5PlusSupport();
            // The register counts tenths of a percent: a raw 457 becomes 457 / 10.0 = 45.7.
            return (float)(await ReadOrCached(F_MoisturePercent, cacheMs) / 10.0d);
        }
        /// <summary>
        /// Applies the same divide-by-ten scaling as GetMoisturePercent, so a listener and a getter
        /// report equal values for the same raw word.
        /// </summary>
        public void AddListener_MoisturePercent(Action<object, float> action, bool useLastCachedValue = true)
            => AddTypedListener(F_MoisturePercent, delegate (object o, UInt16 d) { action.Invoke(o, (float)(d / 10.0d)); }, useLastCachedValue);


        public async Task<ushort> GetWaterContent(uint? cacheMs = null) => await ReadOrCached(F_WaterContent, cacheMs);
        public void AddListener_WaterContent(Action<object, ushort> action, bool useLastCachedValue = true) => AddTypedListener(F_WaterContent, action, useLastCachedValue);


        public async Task<float> GetPressure(uint? cacheMs = null)
        {
            await ThrowIfNoGen5PlusSupport();
            // The register holds hundredths: a raw 1470 becomes 14.70. The unit is stored in a
            // separate register, which GetPressureUnit reads.
            return (float)(await ReadOrCached(FieldPressure, cacheMs) / 100.0d);
        }
        /// <summary>
        /// Uses the same hundredths scaling as GetPressure, but skips the model check.
        /// </summary>
        public void AddListener_Pressure(Action<object, float> action, bool useLastCachedValue = true)
            => AddTypedListener(FieldPressure, delegate (object o, UInt16 d) { action.Invoke(o, (float)(d / 100.0d)); }, useLastCachedValue);


        public async Task<PressureUnit> GetPressureUnit(uint? cacheMs = null)
        {
            // A raw value with no matching PressureUnit raises BadValueException instead of
            // returning a default.
            if (PressureUnit.TryFromValue(await ReadOrCached(FieldPressureUnits, cacheMs), out var unit))
                return unit;
            throw new BadValueException();
        }
        public async Task SetPressureUnit(PressureUnit pressureUnit)
        {
            try
            {
                // The cast to ushort gives the word written to the units register.
                await Write(
                    FieldPressureUnits,
                    (ushort)pressureUnit);

            }
            catch (Exception e)
            {
                // Write failures are logged and rethrown, so callers can tell the unit was not
                // changed.
                _log.Error($"{nameof(SetPressureUnit)}", e);
                throw;
            }
        }
        /// <summary>
        /// Raw values that PressureUnit cannot map are dropped silently, so the listener is not
        /// invoked for them. GetPressureUnit throws for the same values.
        /// </summary>
        public void AddListener_PressureUnit(Action<object, PressureUnit> action,
            bool useLastCachedValue = true)
            => AddTypedListener(FieldPressureUnits,
                    delegate (object o, UInt16 d) { if (PressureUnit.TryFromValue(d, out var unit)) action.Invoke(o, unit); },
                    useLastCachedValue);


        /// <summary>
        /// This is the same field that ThrowIfNoGen5PlusSupport reads, but here the caller controls
        /// the cache age.
        /// </summary>
        public async Task<string> GetModelNumber(uint? cacheMs = null) => await ReadOrCached(F_ModelNumber, cacheMs);


        public async Task<string> GetSerialNumber(uint? cacheMs = null) => await ReadOrCached(F_SerialNumber, cacheMs);


        public async Task<string> GetSensorSerialNumber(uint? cacheMs = null) => await ReadOrCached(F_SensorSerialNumber, cacheMs);


        public async Task<string> GetSensorBoardSerialNumber(uint? cacheMs = null) => await ReadOrCached(F_SensorBoardSerialNumber, cacheMs);


        public async Task<string> GetFirmwareRevision(uint? cacheMs = null) => await ReadOrCached(F_FirmwareRevision, cacheMs);


        public async Task<Series5000.Status> GetStatus(uint? cacheMs = null)
        {
            // Read failures are logged and then rethrown, so the caller still receives the
            // original exception.
            try
            {
                return await ReadOrCached(F_Status, cacheMs);
            }
            catch (Exception e)
            {
                _log.Error($"{MethodBase.GetCurrentMethod().Name}" + $": BadValue = {F_Status}", e);
                throw;
            }
        }
        public void AddListener_Status(Action<object, Series5000.Status> action, bool useLastCachedValue = true)
            => AddTypedListener(F_Status, action, useLastCachedValue);


        /// <summary>
        /// Unlike GetStatus, read failures here are not logged before they reach the caller.
        /// </summary>
        public async Task<Series5000.ErrorStatus> GetErrorStatus(uint? cacheMs = null) => await ReadOrCached(F_ErrorStatus, cacheMs);
        public void AddListener_ErrorStatus(Action<object, Series5000.ErrorStatus> action, bool useLastCachedValue = true)
            => AddTypedListener(F_ErrorStatus, action, useLastCachedValue);


        /// <summary>
        /// Date fields are returned as DeviceDate without any further checks.
        /// </summary>
        public async Task<DeviceDate> GetManufactureDate(uint? cacheMs = null) => await ReadOrCached(F_ManufactureDate, cacheMs);
        public async Task<DeviceDate> GetFactoryCalibrationDate(uint? cacheMs = null) => await ReadOrCached(F_FactoryCalibrationDate, cacheMs);

        /// <summary>
        /// The DGA calibration date has a getter only; no setter or listener is defined for it.
        /// </summary>
        public async Task<DeviceDate> GetDgaCalibrationDate(uint? cacheMs = null) => await ReadOrCached(F_DgaCalibrationDate, cacheMs);


        public async Task<string> GetOwnerName(uint? cacheMs = null) => await ReadOrCached(F_Owner, cacheMs);
        public async Task SetOwnerName(string owner)
        {
            try
            {
                // Write errors reach the caller. The same holds for the other name, time, mode
                // and oil setters below.
                await Write(F_Owner, owner);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void AddListener_OwnerName(Action<object, string> action, bool useLastCachedValue = true)
            => AddTypedListener(F_Owner, action, useLastCachedValue);


        public async Task<string> GetSubstationName(uint? cacheMs = null) => await ReadOrCached(F_Substation, cacheMs);
        /// <summary>
        /// Substation and transformer names use the same write-and-rethrow pattern as the owner
        /// name.
        /// </summary>
        public async Task SetSubstationName(string substation)
        {
            try
            {
                await Write(F_Substation, substation);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void AddListener_SubstationName(Action<object, string> action, bool useLastCachedValue = true)
            => AddTypedListener(F_Substation, action, useLastCachedValue);


        public async Task<string> GetTransformerName(uint? cacheMs = null) => await ReadOrCached(F_Transformer, cacheMs);
        public async Task SetTransformerName(string transformer)
        {
            try
            {
                await Write(F_Transformer, transformer);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void AddListener_TransformerName(Action<object, string> action, bool useLastCachedValue = true)
            => AddTypedListener(F_Transformer, action, useLastCachedValue);


        /// <summary>
        /// The value is passed through as DeviceDateTime, with no conversion to or from the host
        /// clock.
        /// </summary>
        public async Task<DeviceDateTime> GetDeviceTime(uint? cacheMs = null) => await ReadOrCached(F_DeviceTime, cacheMs);
        public async Task SetDeviceTime(DeviceDateTime time)
        {
            try
            {
                await Write(F_DeviceTime, time);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public void AddListener_DeviceTime(Action<object, DeviceDateTime> action, bool useLastCachedValue = true)
            => AddTypedListener(F_DeviceTime, action, useLastCachedValue);


        public async Task<OperatingMode> GetOperatingMode(uint? cacheMs = null)
        {
            // Unknown raw values raise BadValueException without the raw value attached, unlike
            // GetSelectedOilType, which includes it.
            if (OperatingMode.TryFromValue(await ReadOrCached(F_OperatingMode, cacheMs), out var mode))
                return mode;
            throw new BadValueException();
        }
        public async Task SetOperatingMode(OperatingMode operatingMode)
        {
            try
            {
                // The cast to ushort gives the word written to the operating mode register.
                await Write(
                    F_OperatingMode,
                    (ushort)operatingMode);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<OilTypeSelection> GetSelectedOilType(uint? cacheMs = null)
        {
            UInt16 value = await ReadOrCached(F_SelectedOilType, cacheMs);
            // OilTypeSelection.TryFromValue maps the raw word. Values with no matching selection
            // fall through to the throw below.
            if (OilTypeSelection.TryFromValue(value, out OilTypeSelection selection))
                return selection;
            // The exception carries the raw value and a method name for diagnosis.
            throw new BadValueException<UInt16>(value, MethodBase.GetCurrentMethod().Name);
        }
        public async Task SetSelectedOilType(OilTypeSelection oilType)
        {
            try
            {
                // Writes the selection's Value property, not a cast of the selection object
                // itself.
                await Write(
                    F_SelectedOilType,
                    (ushort)oilType.Value);
            }
            catch (Exception e)
            {
                // The failure is logged and then rethrown, so the caller can tell the oil type was
                // not changed.
                _log.Error(MethodBase.GetCurrentMethod().Name, e);
                throw;
            }
        }
        public async Task<EParityStopBits> GetParityStopBits(uint? cacheMs = null)
        {
            var value = await ReadOrCached(F_ParityStopBits, cacheMs);
            // The raw word is cast to EParityStopBits first and then checked with Enum.IsDefined,
            // so only values equal to a named member pass.
            if (!Enum.IsDefined(typeof(EParityStopBits), (EParityStopBits)value))
                throw new BadValueException<UInt16>(value);
            return (EParityStopBits)value;
        }
        public async Task<BaudRate> GetBaudRate(uint? cacheMs = null)
        {
            var value = await ReadOrCached(F_BaudRate, cacheMs);
            // BaudRate.TryFromValue maps the stored register value. SetSerialConnectionParameters
            // goes the other way, from a rate in baud to that value, through BaudRate.TryFromRate.
            if (!BaudRate.TryFromValue(value, out var baud))
                throw new BadValueException<UInt16>(value);
            return baud;
        }


        public async Task<OilTypeOperation> GetCustomOilOperationState(uint? cacheMs = null)
        {
            var value = await ReadOrCached(F_CustomOilOperation, cacheMs);
            // SetCustomOilConfiguration reads this state to find out whether an edit session is
            // open. Unknown values throw here, and the exception then aborts that method as well.
            if (!OilTypeOperation.TryFromValue(value, out var op))
                throw new BadValueException<ushort>(value);
            return op;
        }
        public async Task SetCustomOilOperationState(OilTypeOperation operationState)
        {
            try
            {
                // SetCustomOilConfiguration uses this to write OpenEdit and then the final
                // SaveClose or AbortEdit.
                await Write(F_CustomOilOperation, (ushort)operationState);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> GetCustomOilName(uint? cacheMs = null) => await ReadOrCached(F_CustomOilName, cacheMs);

        /// <summary>
        /// The slope and the offset each come from an OffsetScaleFloat32Field spanning two
        /// registers, which turns the raw words into a float.
        /// </summary>
        public async Task<float> GetOstwaldSlopeM(uint? cacheMs = null) => await ReadOrCached(F_OstwaldSlopeM, cacheMs);

        public async Task<float> GetOstwaldOffsetB(uint? cacheMs = null) => await ReadOrCached(F_OstwaldOffsetB, cacheMs);

        /// <summary>
        /// Writes the name, slope and offset inside one edit session on the device. It first clears
        /// any stale session, then opens a new one, writes the three values, and finally saves or
        /// aborts.
        /// </summary>
        public async Task SetCustomOilConfiguration(string oilName, float ostwaldSlopeM, float ostwaldOffsetB)
        {
            try
            {
                // Ensure state starts off in a non-edit state.
                var state = await GetCustomOilOperationState();
                // A non-null state means an edit session is still open on the device; it is
                // aborted first so the new session starts from Null. At most two AbortEdit writes
                // are sent: if the state is still not Null after the second,
                // RequestFailureException is thrown and reaches the caller through the outer
                // catch.
                if (state != OilTypeOperation.Null)
                {
                    int tries = 0;
                    while (tries < 2)
                    {
                        await Write(F_CustomOilOperation, (UInt16)OilTypeOperation.AbortEdit);
                        state = await GetCustomOilOperationState();
                        if (state == OilTypeOperation.Null)
                            break;
                        // This check comes after the read-back, so it can fire only on the second
                        // pass. On the first pass tries is still 0 and is raised to 1 below.
                        if (tries >= 1)
                            throw new RequestFailureException();
                        tries += 1;
                        continue;
                    }
                }
                // OpenEdit is written without reading the state back. A failure here propagates
                // before any value is written, and the finally block below is not reached.
                await SetCustomOilOperationState(OilTypeOperation.OpenEdit);
                // Starts as SaveClose so the finally block saves when all three writes succeed.
                // The catch switches it to AbortEdit, so the session is aborted after a partial
                // write.
                OilTypeOperation opResult = OilTypeOperation.SaveClose;
                try
                {
                    // The order is name, slope, offset, and a failure stops the rest. For example,
                    // a failed slope write leaves the offset unwritten, and the session is then
                    // aborted.
                    await Write(F_CustomOilName, oilName);
                    await Write(F_OstwaldSlopeM, ostwaldSlopeM);
                    await Write(F_OstwaldOffsetB, ostwaldOffsetB);
                }
                catch (Exception)
                {
                    opResult = OilTypeOperation.AbortEdit;
                    // Rethrows after opResult is set, so the finally block still runs with
                    // AbortEdit. If that close also throws, its exception replaces this one, as C#
                    // does for exceptions thrown in finally.
                    throw;
                }
                finally
                {
                    // Runs in finally so the edit session is always closed, whether the writes
                    // succeeded or not. A failed close is reported to the caller like any other
                    // failed write.
                    await SetCustomOilOperationState(opResult);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /* ISerialDevice */
        public int[] SupportedBaudRates()
        {
            // Returns a copy, so callers cannot change the shared BAUD_RATES array.
            return (int[])BAUD_RATES.Clone();
        }
        public async Task<SerialConnectionParameters> GetSerialConnectionParameters()
        {
            // The transmission operation is obtained from the scheduler only to inspect its
            // channel. The using block releases it before NotSupportedException is thrown for
            // non-serial channels.
            using (var operation = await MessageScheduler.GetTransmissionOperation())
            {
                if (operation.Channel is ParameterizedTransmissionChannel<SerialConnectionParameters> serialChannel)
                    return serialChannel.GetConnectionParameters();
            }
            throw new NotSupportedException();
        }
        public async Task SetSerialConnectionParameters(SerialConnectionParameters parameters)
        {
            // A rate that BaudRate.TryFromRate does not recognise is skipped without error. Parity
            // and stop bits are still handled below.
            if (BaudRate.TryFromRate(parameters.BaudRate, out var baudRate))
            {
                var age = SinceCached(F_BaudRate);
                // Writes when the register has no cache age yet, or when a cached value is found
                // and differs from the new one. A matching cached value skips the write, and so
                // does an existing age for which TryGetCachedValue returns false.
                if (!age.HasValue
                    || (TryGetCachedValue(F_BaudRate, out ushort value, 0L)
                    && value != (ushort)baudRate.Value))
                {
                    try
                    {
                        // The baud rate is written before parity and stop bits. If this write
                        // throws, the parity write is never attempted.
                        await Write(F_BaudRate, (ushort)baudRate.Value);
                    }
                    catch (Exception e)
                    {
                        _log.Error(MethodBase.GetCurrentMethod().Name + $": Error setting baud rate.", e);
                        throw;
                    }
                }
            }

            // When EnumFromParityStopBits returns no value for a parity and stop-bit combination,
            // nothing is written for it.
            var parityStopBits = EnumFromParityStopBits(parameters.ParityBit, parameters.StopBits);
            if (parityStopBits.HasValue)
            {
                var parityStopBitsValue = parityStopBits.GetValueOrDefault();

                var age = SinceCached(F_ParityStopBits);
                // Applies the same write-only-if-changed rule as the baud rate, this time against
                // the parity and stop-bit register.
                if (!age.HasValue
                    || (TryGetCachedValue(F_ParityStopBits, out ushort value, 0L)
                    && value != (ushort)parityStopBitsValue))
                {
                    try
                    {
                        await Write(F_ParityStopBits, (ushort)parityStopBitsValue);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
        }
        public void AddListener_SerialConnectionParameters(Action<object, SerialConnectionParameters> callback)
        {
            // Always throws, so serial connection changes cannot be observed through a listener on
            // this device.
            throw new NotSupportedException();
        }


        /* ModbusRTU.IDevice */

        public async Task<DeviceParameters> GetModbusParameters()
        {
            // Calls Read rather than ReadOrCached, so no caller-supplied cache age applies here.
            var value = await Read(F_ModbusAddress);

            // 1 to 247 is the Modbus range for individual slave addresses. For example, a raw 0 or
            // 248 throws instead of producing a DeviceParameters.
            if (value < 1 || value > 247)
                throw new BadValueException<UInt16>(value);

            return new ModbusRTU.DeviceParameters((byte)value);
        }

        public async Task SetModbusParameters(DeviceParameters parameters)
        {
            var age = SinceCached(F_ModbusAddress);
            // An address equal to the cached value skips both the device write and the protocol
            // update below.
            if (!age.HasValue
                || (TryGetCachedValue(F_ModbusAddress, out ushort value, 0L)
                && value != parameters.Address))
            {
                try
                {
                    await Write(F_ModbusAddress, (UInt16)parameters.Address);
                    // The protocol's address is switched only after the write succeeds, so later
                    // requests go to the new address. If the write throws, the protocol keeps the
                    // old address and the error reaches the caller.
                    if (MessageProtocol is ParameterizedMessageProtocol<DeviceParameters> protocol)
                        protocol.SetParameters(parameters);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        public void AddListener_ModbusParameters(Action<object, DeviceParameters> callback)
        {
            // Passes false for bFireWithLastCached, whereas the other listeners default
            // useLastCachedValue to true. Each raw address is narrowed to a byte to build the
            // DeviceParameters.
            AddTypedListener<UInt16>(
                F_ModbusAddress,
                delegate (object sender, UInt16 address)
                {
                    callback.Invoke(sender, new DeviceParameters((byte)address));
                },
                bFireWithLastCached: false);
        }

        /* Switch to another protocol */

        public async Task<bool> SwitchToProtocol(Type protocolKeyType)
        {
            try
            {
                // Switch to the desired protocol.
                if (protocolKeyType == typeof(DNP3))
                {
                    // A read of register 200 gives a key; writing that key back makes the device
                    // switch to DNP3.
                    await Write(F_SwitchProtocol_Dnp3, await Read(F_SwitchProtocol_Dnp3));

                    // After a successful switch this instance is disposed, so callers must stop
                    // using it once true is returned.
                    Dispose();
                    return true;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the caller sees only false, the same result
                // as for any protocol type other than DNP3.
                _log.Error(MethodBase.GetCurrentMethod().Name, e);
            }
            return false;
        }
    }
}
