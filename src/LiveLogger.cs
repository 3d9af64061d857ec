/*
 * Polls one device for a fixed set of readings and settings and appends them as one CSV line per
 * call to a single file. WriteEntry reads each value in its own try block, so a failed read is
 * logged and skipped while the others still run. Results collect in a dictionary that lives as
 * long as the logger. On the first successful call it also records the device time and host time
 * as the session start, and at the end the dictionary and the column list go together to
 * Utilities.WriteCsvLine.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaRia
{
    /// <summary>
    /// A new instance starts with empty state, so it reads the session start again and has no
    /// earlier values to carry forward.
    /// </summary>
    public class LiveLogger
    {
        private readonly IGridscanDevice _device;
        private readonly string _filename;
        /// <summary>
        /// Set at the start of WriteEntry and cleared in its finally block; while it is true, a
        /// further call to WriteEntry returns at once without reading or writing.
        /// </summary>
        private bool _isWritingEntry;
        /// <summary>
        /// Both stay null until a device time has been read and converted; the null check on
        /// _unitCaptureStart is what marks the first entry of a session.
        /// </summary>
        private DateTime? _unitCaptureStart;
        private DateTime? _hostCaptureStart;



        static readonly ILog _log = LogManager.GetLogger("LiveLogger");

        /// <summary>
        /// Column order for every CSV line, passed to WriteCsvLine with the dictionary on each
        /// write. Each key WriteEntry sets is spelled as one of these names, so a new reading needs
        /// an entry here as well as a key.
        /// </summary>
        private readonly List<string> REAL_TIME_LOG_COLUMNS = new List<string>
        {
            "UnitCaptureStart",
            "HostCaptureStart",
            "EntryTimestamp",
            "HydrogenPpm",
            "LiquidTemperature",
            "ModelNumber",
            "ProductSerialNumber",
            "SensorBoardSerialNumber",
            "ManufactureDate",
            "FactoryCalibrationDate",
            "DissolvedGasCalibrationDate",
            "FirmwareRevision",
            "Status",
            "ErrorStatus",
            "LiquidType",
            "OperatingMode",
            "ModbusAddress",
            "BaudRate",
            "StopBits",
            "ParityBit",
            "Owner",
            "Substation",
            "Transformer",
            "MoistureRH",
            "Pressure"
        };

        /// <summary>
        /// Never cleared, so a value whose read fails in a later entry keeps the value from its
        /// last successful read. Status and ErrorStatus are the exceptions: they are overwritten
        /// with a marker on failure. A key whose read has never succeeded is absent.
        /// </summary>
        private readonly Dictionary<string, string> _knownValues = new Dictionary<string, string>();

        public LiveLogger(IGridscanDevice device, string targetFileName)
        {
            _device = device;
            _filename = targetFileName;
        }

        /// <summary>
        /// Runs the reads one after another, each awaited before the next starts, then stamps the
        /// entry and writes it. Read failures are logged and swallowed, while a failure in the CSV
        /// write is rethrown to the caller.
        /// </summary>
        public async Task WriteEntry()
        {
            // An overlapping call is dropped rather than queued, so it adds no line to the file.
            if (_isWritingEntry)
            {
                return;
            }

            _isWritingEntry = true;
            _log.Info("Starting LiveLogger entry.");

            // Stays false unless the session start is read in this call; it decides which window
            // CacheWindow returns for every windowed read below.
            var useAnyCache = false;

            // get ready for session data
            try
            {
                // Runs only until it succeeds once. If GetDeviceTime or ToDateTime throws,
                // _unitCaptureStart stays null and useAnyCache stays false, so the next call tries
                // again.
                if (_unitCaptureStart == null)
                {
                    Series5000.DeviceDateTime deviceTime = await _device.GetDeviceTime();
                    // Taken right after the device time returns, so the two start values pair
                    // device and host time at nearly the same moment.
                    _hostCaptureStart = DateTime.Now;
                    _unitCaptureStart = deviceTime.ToDateTime();
                    _knownValues["HostCaptureStart"] = _hostCaptureStart.Value.DateToLongCsvFormat();
                    _knownValues["UnitCaptureStart"] = _unitCaptureStart.Value.DateToLongCsvFormat();

                    // seed the cache values
                    useAnyCache = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining session data.", ex);
            }


            try
            {
                // Concatenating with string.Empty turns the returned value into its string form;
                // the same pattern is used below for numbers and dates.
                _knownValues["HydrogenPpm"] = string.Empty + (await _device.GetHydrogenPpm(CacheWindow(useAnyCache, 5000)));
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining HydrogenPpm value.", ex);
            }

            try
            {
                // A raw 12550 from the device becomes 125.5 - 100 = 25.5 through
                // TemperatureToDouble.
                _knownValues["LiquidTemperature"] = string.Empty + Series5000.TemperatureToDouble(await _device.GetOilTemperature(CacheWindow(useAnyCache, 5000)));
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining LiquidTemperature value.", ex);
            }

            try
            {
                // Identity and factory values are always requested with 0, whatever useAnyCache
                // is, while the changing readings go through CacheWindow.
                _knownValues["ModelNumber"] = await _device.GetModelNumber(0);
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining ModelNumber value.", ex);
            }

            try
            {
                _knownValues["ProductSerialNumber"] = await _device.GetSerialNumber(0);
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining ProductSerialNumber value.", ex);
            }

            try
            {
                _knownValues["SensorBoardSerialNumber"] = await _device.GetSensorBoardSerialNumber(0);
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining SensorBoardSerialNumber value.", ex);
            }

            try
            {
                _knownValues["ManufactureDate"] = string.Empty + await _device.GetManufactureDate(0);
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining ManufactureDate value.", ex);
            }

            try
            {
                _knownValues["FactoryCalibrationDate"] = string.Empty + await _device.GetFactoryCalibrationDate(0);
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining FactoryCalibrationDate value.", ex);
            }

            try
            {
                // Uses a 30000 window on later entries instead of the 5000 used by the other
                // windowed reads.
                _knownValues["DissolvedGasCalibrationDate"] = string.Empty + await _device.GetDgaCalibrationDate(CacheWindow(useAnyCache, 30000));
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining DissolvedGasCalibrationDate value.", ex);
            }

            try
            {
                _knownValues["FirmwareRevision"] = await _device.GetFirmwareRevision(0);
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining FirmwareRevision value.", ex);
            }

            try
            {
                _knownValues["Status"] = (await _device.GetStatus(CacheWindow(useAnyCache, 5000))).ToString();
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining Status value.", ex);
                // Unlike most fields, a failed Status read replaces the old value with a marker,
                // so the line does not repeat an earlier status; ErrorStatus does the same below.
                _knownValues["Status"] = "Unexpected value returned - see log.";
            }

            try
            {
                _knownValues["ErrorStatus"] = (await _device.GetErrorStatus(CacheWindow(useAnyCache, 5000))).ToString();
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining ErrorStatus value.", ex);
                _knownValues["ErrorStatus"] = "Unexpected value returned - see log.";
            }

            try
            {
                _knownValues["LiquidType"] = (await _device.GetSelectedOilType(CacheWindow(useAnyCache, 5000))).Text;
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining LiquidType value.", ex);
            }

            try
            {
                var mode = await _device.GetOperatingMode(CacheWindow(useAnyCache, 5000));
                // Any mode other than OperatingMode.Field is written as Lab.
                if (mode == OperatingMode.Field)
                {
                    _knownValues["OperatingMode"] = "Field";
                }
                else
                {
                    _knownValues["OperatingMode"] = "Lab";
                }

            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining OperatingMode value.", ex);
            }

            try
            {
                // Only ModbusRTU devices report an address; for any other device this key is never
                // set.
                if (_device is ModbusRTU.IDevice md)
                {
                    var details = await md.GetModbusParameters();
                    _knownValues["ModbusAddress"] = string.Empty + details.Address;
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining ModbusAddress value.", ex);
            }

            try
            {
                _knownValues["BaudRate"] = string.Empty + (await _device.GetBaudRate(CacheWindow(useAnyCache, 5000))).Rate;
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining BaudRate value.", ex);
            }

            try
            {
                Series5000.EParityStopBits parityStopBits = await _device.GetParityStopBits(CacheWindow(useAnyCache, 5000));
                // 8N1 and 8N2 give None, 8E1 and 8E2 give Even, and every other value, including
                // one outside the enum, gives Odd. For example, BITS_8E2 yields ParityBit Even and
                // StopBits 2.
                if (parityStopBits == Series5000.EParityStopBits.BITS_8N1 || parityStopBits == Series5000.EParityStopBits.BITS_8N2)
                {
                    _knownValues["ParityBit"] = "None";
                }
                else if (parityStopBits == Series5000.EParityStopBits.BITS_8E1 || parityStopBits == Series5000.EParityStopBits.BITS_8E2)
                {
                    _knownValues["ParityBit"] = "Even";
                }
                else
                {
                    _knownValues["ParityBit"] = "Odd";
                }

                // Only the three one-stop-bit members give 1; every other value gives 2, the same
                // split as Series5000.StopBitsFromEnum.
                if (parityStopBits == Series5000.EParityStopBits.BITS_8E1 || parityStopBits == Series5000.EParityStopBits.BITS_8N1 || parityStopBits == Series5000.EParityStopBits.BITS_8O1)
                {
                    _knownValues["StopBits"] = "1";
                }
                else
                {
                    _knownValues["StopBits"] = "2";
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining ParityBit or StopBits value.", ex);
            }

            try
            {
                _knownValues["Owner"] = await _device.GetOwnerName(CacheWindow(useAnyCache, 5000));
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining Owner value.", ex);
            }

            try
            {
                _knownValues["Substation"] = await _device.GetSubstationName(CacheWindow(useAnyCache, 5000));
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining Substation value.", ex);
            }

            try
            {
                _knownValues["Transformer"] = await _device.GetTransformerName(CacheWindow(useAnyCache, 5000));
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining Transformer value.", ex);
            }

            try
            {
                if (_device is ModbusRTU.IDevice)
                {
                    // A ModbusRTU reading is divided by 10.0, so a raw 453 is written as 45.3,
                    // while a DNP3 reading is written unscaled. If the device is neither type the
                    // key is not touched; if it is both, the DNP3 value is written last and stays.
                    _knownValues["MoistureRH"] = string.Empty + (await _device.GetMoisturePercent(CacheWindow(useAnyCache, 5000))) / 10.0;
                }

                if (_device is DNP3.IDevice)
                {
                    _knownValues["MoistureRH"] = string.Empty + await _device.GetMoisturePercent(CacheWindow(useAnyCache, 5000));
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining MoistureRH value.", ex);
            }

            try
            {
                if (_device is ModbusRTU.IDevice)
                {
                    // A ModbusRTU pressure is multiplied by 10.0 and rounded to two decimals, so
                    // 1.5 becomes 15; a DNP3 value is written as returned, under the same
                    // either-or rule as MoistureRH.
                    _knownValues["Pressure"] = string.Empty + Math.Round((await _device.GetPressure(CacheWindow(useAnyCache, 5000))) * 10.0, 2);
                }

                if (_device is DNP3.IDevice)
                {
                    _knownValues["Pressure"] = string.Empty + await _device.GetPressure(CacheWindow(useAnyCache, 5000));
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error obtaining Pressure value.", ex);
            }

            // Taken after all reads, so it marks when the readings finished, not when the entry
            // began.
            _knownValues["EntryTimestamp"] = DateTime.Now.DateToLongCsvFormat();

            // write the collected entry to the file
            try
            {
                Utilities.WriteCsvLine(_filename, _knownValues, REAL_TIME_LOG_COLUMNS);
            }
            catch (Exception ex)
            {
                // Write errors are printed and passed to the caller, so a file that cannot be
                // written is not taken for a running log.
                Console.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                // Cleared even when the write throws, so a failed write does not block later
                // calls.
                _isWritingEntry = false;
            }
        }

        /// <summary>
        /// A caller can check this first; while it returns true, a call to WriteEntry returns
        /// without doing anything.
        /// </summary>
        public bool IsWritingEntry()
        {
            return _isWritingEntry;
        }

        /// <summary>
        /// Returns a zero window when useAnyCache is true, and the given window otherwise.
        /// </summary>
        private uint CacheWindow(bool useAnyCache, uint cacheWindowValueToUse)
        {
            // On the first entry of a session every windowed read is passed 0; on later entries
            // the read's own window, 5000 or 30000, is passed.
            return useAnyCache ? 0 : cacheWindowValueToUse;
        }
    }
}
