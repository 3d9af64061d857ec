using System;
using System.Threading.Tasks;

namespace DortaRia
{
    /// <summary>
    /// The serial link settings come from ISerialDevice. Every getter takes an optional cache age,
    /// so null and an explicit value may give different freshness.
    /// </summary>
    public interface IGridscanDevice : ISerialDevice
    {
        /// <summary>
        /// Hydrogen level in Parts Per Million
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>0-9999ppm, 0xFFFF if not valid, [ParameterAttributes(ParameterAccess.ReadOnly, "ppm")]</returns>
        Task<UInt32> GetHydrogenPpm(UInt32? cacheMs = null);

        /// <summary>
        /// Unlike the other listeners, this one takes no useLastCachedValue flag, so callers cannot
        /// choose whether to be handed the cached hydrogen reading on subscribing.
        /// </summary>
        void AddListener_HydrogenPpm(Action<object, UInt32> action);

        /// <summary>
        /// PCB board temperature in degrees Celsius.
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>0-400C, [ParameterAttributes(ParameterAccess.ReadOnly, "\u2103")]</returns>
        Task<UInt16> GetPcbTemperature(UInt32? cacheMs = null);

        /// <summary>
        /// When useLastCachedValue is true, which is the default, a new listener may be handed the
        /// value already held instead of waiting for the next change.
        /// </summary>
        void AddListener_PcbTemperature(Action<object, UInt16> action, bool useLastCachedValue = true);

        /// <summary>
        /// Temperature of the internal oil sensor in degrees Celsius
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>0-400C, [ParameterAttributes(ParameterAccess.ReadOnly, "\u2103")]</returns>
        Task<UInt16> GetOilTemperature(UInt32? cacheMs = null);

        void AddListener_OilTemperature(Action<object, UInt16> action, bool useLastCachedValue = true);

        /// <summary>
        /// Temperature of the external temperature sensor in degrees Celsius
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>-30 to 60C, [ParameterAttributes(ParameterAccess.ReadOnly, "\u2103")]</returns>
        Task<Single> GetExternalTemperature(UInt32? cacheMs = null);

        void AddListener_ExternalTemperature(Action<object, Single> action, bool useLastCachedValue = true);

        /// <summary>
        /// Moisture level in Percent relative saturation (%rs) equivalent to %saturation as in IEC 60567:2011 /5.3.3)
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>0.0f-110.0f, Single.NaN if not valid, [ParameterAttributes(ParameterAccess.ReadOnly, "%")]</returns>
        Task<Single> GetMoisturePercent(UInt32? cacheMs = null);

        void AddListener_MoisturePercent(Action<object, Single> action, bool useLastCachedValue = true);

        /// <summary>
        /// Moisture level in Parts Per Million by Weight (ppm) equivalent to µg/g as in IEC 60567:2011 /5.2.1
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>0-300, 0xFFFF if not valid, [ParameterAttributes(ParameterAccess.ReadOnly, "ppm")]</returns>
        Task<UInt16> GetWaterContent(UInt32? cacheMs = null);

        void AddListener_WaterContent(Action<object, UInt16> action, bool useLastCachedValue = true);

        /// <summary>
        /// Relative Pressure measurement
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>0.0-5.0, Single.NaN if not valid, [ParameterAttributes(ParameterAccess.ReadOnly, "PSI/BAR")]</returns>
        Task<Single> GetPressure(UInt32? cacheMs = null);

        void AddListener_Pressure(Action<object, Single> action, bool useLastCachedValue = true);

        /// <summary>
        /// Enumeration Byte, see PressureUnit
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>H2 Scanner unit</returns>
        Task<PressureUnit> GetPressureUnit(UInt32? cacheMs = null);

        /// <summary>
        /// Set pressure unit
        /// </summary>
        /// <param name="pressureUnit">Pressure unit</param>
        /// <returns>Nothing</returns>
        Task SetPressureUnit(PressureUnit pressureUnit);

        void AddListener_PressureUnit(Action<object, PressureUnit> action, bool useLastCachedValue = true);

        /// <summary>
        /// Device model
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>string, [ParameterAttributes(ParameterAccess.ReadOnly, "")]</returns>
        Task<String> GetModelNumber(UInt32? cacheMs = null);

        /// <summary>
        /// The main board's serial number in hex notation
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>String in hex notation, [ParameterAttributes(ParameterAccess.ReadOnly, "")]</returns>
        Task<String> GetSerialNumber(UInt32? cacheMs = null);

        /// <summary>
        /// The sensor's serial number in hex notation
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>String in hex notation, [ParameterAttributes(ParameterAccess.ReadOnly, "")]</returns>
        Task<String> GetSensorSerialNumber(UInt32? cacheMs = null);

        /// <summary>
        /// Its serial number is kept apart from GetSensorSerialNumber and read through its own
        /// call.
        /// </summary>
        Task<String> GetSensorBoardSerialNumber(UInt32? cacheMs = null);

        /// <summary>
        /// The device firmware revision
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>String, [ParameterAttributes(ParameterAccess.ReadOnly, "")]</returns>
        Task<String> GetFirmwareRevision(UInt32? cacheMs = null);

        /// <summary>
        /// The device status
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>Status</returns>
        Task<Series5000.Status> GetStatus(UInt32? cacheMs = null);

        void AddListener_Status(Action<object, Series5000.Status> action, bool useLastCachedValue = true);

        /// <summary>
        /// A bitmask of error codes
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>0x0000 - 0xFFFF, little-endian, [ParameterAttributes(ParameterAccess.ReadOnly, "see ErrorStatus")]</returns>
        Task<Series5000.ErrorStatus> GetErrorStatus(UInt32? cacheMs = null);

        void AddListener_ErrorStatus(Action<object, Series5000.ErrorStatus> action, bool useLastCachedValue = true);

        /// <summary>
        /// Date of manufacture
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>DeviceDate</returns>
        Task<Series5000.DeviceDate> GetManufactureDate(UInt32? cacheMs = null);

        /// <summary>
        /// Date of factory calibration
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>DeviceDate</returns>
        Task<Series5000.DeviceDate> GetFactoryCalibrationDate(UInt32? cacheMs = null);

        /// <summary>
        /// Date of DGA calibration
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>DeviceDate</returns>
        Task<Series5000.DeviceDate> GetDgaCalibrationDate(UInt32? cacheMs = null);

        /// <summary>
        /// Device date and time
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>DeviceDateTime</returns>
        Task<Series5000.DeviceDateTime> GetDeviceTime(UInt32? cacheMs = null);

        /// <summary>
        /// Set device date and time
        /// </summary>
        /// <param name="dateTime">DeviceDateTime struct</param>
        /// <returns>Nothing</returns>
        Task SetDeviceTime(Series5000.DeviceDateTime dateTime);

        void AddListener_DeviceTime(Action<object, Series5000.DeviceDateTime> action, bool useLastCachedValue = true);

        /// <summary>
        /// Custom oil settings are read on their own, but their getters take the same optional
        /// cacheMs as the documented getters.
        /// </summary>
        Task<OilTypeOperation> GetCustomOilOperationState(UInt32? cacheMs = null);
        Task SetCustomOilOperationState(OilTypeOperation operationState);
        Task<String> GetCustomOilName(UInt32? cacheMs = null);
        Task<Single> GetOstwaldSlopeM(UInt32? cacheMs = null);
        Task<Single> GetOstwaldOffsetB(UInt32? cacheMs = null);
        /// <summary>
        /// Name, slope and offset are written together in one call, while each is read back on its
        /// own. A set followed by separate gets may therefore see values from different cache
        /// times.
        /// </summary>
        Task SetCustomOilConfiguration(String oilName, Single ostwaldSlopeM, Single ostwaldOffsetB);

        /// <summary>
        /// Operating mode
        /// </summary>
        /// <param name="cacheMs">1000ms if not set</param>
        /// <returns>H2 Scanner operating mode</returns>
        Task<OperatingMode> GetOperatingMode(UInt32? cacheMs = null);

        /// <summary>
        /// Set operating mode
        /// </summary>
        /// <param name="operatingMode">OperatingMode</param>
        /// <returns>Nothing</returns>
        Task SetOperatingMode(OperatingMode operatingMode);

        /// <summary>
        /// The selected oil type is distinct from the custom oil operation state. Both are exposed,
        /// so a caller may have to check both to know which oil applies.
        /// </summary>
        Task<OilTypeSelection> GetSelectedOilType(UInt32? cacheMs = null);
        Task SetSelectedOilType(OilTypeSelection oilType);

        /// <summary>
        /// Owner, substation and transformer names share one pattern: a cached getter, a setter
        /// taking a plain string, and a listener that by default is handed the last cached name.
        /// </summary>
        Task<String> GetOwnerName(UInt32? cacheMs = null);
        Task SetOwnerName(String name);
        void AddListener_OwnerName(Action<object, string> action, bool useLastCachedValue = true);

        Task<String> GetSubstationName(UInt32? cacheMs = null);
        Task SetSubstationName(String name);
        void AddListener_SubstationName(Action<object, string> action, bool useLastCachedValue = true);

        Task<String> GetTransformerName(UInt32? cacheMs = null);
        Task SetTransformerName(String name);
        void AddListener_TransformerName(Action<object, string> action, bool useLastCachedValue = true);

        /// <summary>
        /// Parity and stop bits and the baud rate are read as device fields here, while
        /// ISerialDevice also exposes them through the combined connection parameters.
        /// </summary>
        Task<Series5000.EParityStopBits> GetParityStopBits(UInt32? cacheMs = null);
        Task<BaudRate> GetBaudRate(UInt32? cacheMs = null);
        /// <summary>
        /// Selects a protocol by its key type rather than by instance, and reports through the
        /// result whether the switch took place.
        /// </summary>
        Task<Boolean> SwitchToProtocol(Type protocolKeyType);
    }
}
