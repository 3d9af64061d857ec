/*
 * Keeps a configuration tab in step with a connected device. On connect it registers update
 * callbacks, reads the device's settings into the controls and enables them; on disconnect it
 * disables and resets them. Edits go the other way: GetCurrentConfiguration packs the controls
 * into a DeviceConfiguration, and ApplyConfiguration writes it to the device one field at a time,
 * each write in its own try so one failure does not stop the rest. The same struct is saved to,
 * and loaded from, an encrypted entry inside a zip file, and a load is written to the device and
 * then read back. A 250 ms timer shows a running device clock by adding elapsed local time to the
 * last time the device reported.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.IO;
using Ardalis.SmartEnum;
using log4net;
using DortaRia.Properties;
using DortaRia.Helpers;

namespace DortaRia
{
    public partial class TabConfiguration : TabForm, IConnectionListener<IGridscanDevice>
    {
        private static readonly ILog _log = LogManager.GetLogger("TabConfiguration");

        /// <summary>
        /// Passed as the key to both the save path and the load path, so both must use the same
        /// value for a saved file to load again.
        /// </summary>
        private const String AES_KEY = "REPLACE_WITH_KEY";
        /// <summary>
        /// Together with CONFIG_EXT this names the zip entry. SaveConfig passes the two parts
        /// separately, and the load path joins them as name + "." + ext, so both spellings must
        /// stay in agreement.
        /// </summary>
        private const String CONFIG_FILENAME = "device";
        private const String CONFIG_EXT = "cfg";
        /// <summary>
        /// Index of the fourth oil item ("Synthetic Ester") in OilTypeComboBox. Only this selection
        /// enables the custom oil panel, and it is compared both with the combo box index and with
        /// the raw value the device returns for its selected oil type.
        /// </summary>
        private const ushort CUSTOM_OIL_INDEX = 3;

        /// <summary>
        /// Null whenever no device is connected. Every device callback compares its sender with
        /// this field and drops updates from any other device.
        /// </summary>
        private IGridscanDevice _currentDevice = null;
        /// <summary>
        /// Last device time reported through OnDeviceClockUpdate. The clock timer uses it as the
        /// fixed base for its display.
        /// </summary>
        private DateTime deviceTime;
        /// <summary>
        /// Local time at which deviceTime arrived. The tick adds Now minus this value to
        /// deviceTime.
        /// </summary>
        private DateTime systemTimeOnDeviceResponse;
        /// <summary>
        /// Last custom oil values read from the device. They are restored into the custom fields
        /// when a non-custom oil is picked. Each stays null until its first successful read, and
        /// the handler then falls back to an empty name or 1.
        /// </summary>
        private String _lastOilName = null;
        private float? _lastOstwaldSlopeM = null;
        private float? _lastOstwaldOffsetB = null;

        /// <summary>
        /// Index 2 selects "19200" because the items are 9600, 14400, 19200, 115200. The
        /// single-space custom formats make the pickers look blank once OnDisconnected switches
        /// their Format to Custom. OnConnected switches them back to real formats.
        /// </summary>
        public TabConfiguration()
        {
            InitializeComponent();

            BaudRateComboBox.SelectedIndex = 2; // 19200
            OperatingModeComboBox.SelectedIndex = 0;
            StopBitsComboBox.SelectedIndex = 0; // 1
            ParityBitComboBox.SelectedIndex = 0; // None

            CalibrationDatePicker.CustomFormat = " ";
            DeviceDatePicker.CustomFormat = " ";
            DeviceTimePicker.CustomFormat = " ";
        }

        /// <summary>
        /// Every SwitchProtocolButton setter follows the same pattern. Off the UI thread, it posts
        /// the change with BeginInvoke and returns without waiting, so a caller cannot rely on the
        /// change having happened when the call returns.
        /// </summary>
        public void ShowSwitchProtocolButton(bool isVisible = true)
        {
            if (SwitchProtocolButton.InvokeRequired)
            {
                SwitchProtocolButton.BeginInvoke((MethodInvoker)(() =>
                {
                    SwitchProtocolButton.Visible = isVisible;
                }));
                return;
            }

            SwitchProtocolButton.Visible = isVisible;
        }
        public void UpdateSwitchProtocolButtonText(String text)
        {
            if(SwitchProtocolButton.InvokeRequired)
            {
                SwitchProtocolButton.BeginInvoke((MethodInvoker)(() =>
                {
                    SwitchProtocolButton.Text = text;
                }));
                return;
            }

            SwitchProtocolButton.Text = text;
        }
        /// <summary>
        /// With no argument this disables the button, because the default is false.
        /// </summary>
        public void UpdateSwitchProtocolButtonEnabled(bool enabled = false) 
        {
            if (SwitchProtocolButton.InvokeRequired) 
            {
                SwitchProtocolButton.BeginInvoke((MethodInvoker)(() => 
                {
                    SwitchProtocolButton.Enabled = enabled;
                }));
                return; 
            }

            SwitchProtocolButton.Enabled = enabled; 
        }
        public void UpdateSwitchProtocolButtonVisible(bool visible = true) 
        {
            if (SwitchProtocolButton.InvokeRequired)
            {
                SwitchProtocolButton.BeginInvoke((MethodInvoker)(() =>
                {
                    SwitchProtocolButton.Visible = visible;
                }));
                return;
            }

            SwitchProtocolButton.Visible = visible; 
        }

        /// <summary>
        /// The order matters here. The device is stored and the listeners are registered before
        /// RefreshFromDevice, because several getters there discard their results and the values
        /// reach the controls only through these callbacks. The controls are enabled only after the
        /// refresh finishes.
        /// </summary>
        public async Task OnConnected(IGridscanDevice device)
        {
            _currentDevice = device;

            // Modbus devices report their address through OnModbusParameterUpdate, and DNP3
            // devices report source and destination through OnDnp3ParameterUpdate. A device of any
            // other type registers neither callback.
            if (_currentDevice is ModbusRTU.IDevice modbusDevice)
            {
                modbusDevice.AddListener_ModbusParameters(OnModbusParameterUpdate);
            }
            else if(_currentDevice is DNP3.IDevice dnp3Device)
            {
                dnp3Device.AddListener_Dnp3Parameters(OnDnp3ParameterUpdate);
            }

            // RefreshFromDevice ignores the values returned by GetOwnerName, GetSubstationName and
            // GetTransformerName, so these callbacks are what fill the three text boxes.
            _currentDevice.AddListener_OwnerName(OnOwnerNameUpdate, true);
            _currentDevice.AddListener_SubstationName(OnSubstationNameUpdate, true);
            _currentDevice.AddListener_TransformerName(OnTransformerNameUpdate, true);
            // Device time arrives only through OnDeviceClockUpdate, which seeds the clock
            // interpolation.
            _currentDevice.AddListener_DeviceTime(OnDeviceClockUpdate, false);

            await RefreshFromDevice();

            OilTypeComboBox.Enabled = true;
            OperatingModeComboBox.Enabled = true;
            ModbusAddressArrowlessNumericControl.Enabled = true;
            BaudRateComboBox.Enabled = true;
            OwnerTextBox.Enabled = true;
            SubstationTextBox.Enabled = true;
            TransformerTextBox.Enabled = true;
            UpdateButton.Enabled = true;
            CalibrationDatePicker.Format = DateTimePickerFormat.Long;
            SwitchProtocolButton.Enabled = true;
            CommunicationSettingsPanel.Enabled = true;
            DeviceDatePicker.Format = DateTimePickerFormat.Short;
            DeviceTimePicker.Format = DateTimePickerFormat.Time;
            DeviceClockPanel.Enabled = true;
            SaveConfigurationFileButton.Enabled = true;
            LoadConfigurationFileButton.Enabled = true;

            // A DNP3 device of this class shows the source and destination addresses in place of
            // the Modbus address. Both branches also move the baud rate controls, so the designer
            // position of BaudRateComboBox is always overwritten after a connect.
            if (_currentDevice is Series5000Dnp3Device)
            {
                SourceAddressLabel.Visible = true;
                SourceAddressArrowlessNumericControl.Visible = true;
                DestinationAddressLabel.Visible = true;
                DestinationAddressArrowlessNumericControl.Visible = true;
                ModbusAddressArrowlessNumericControl.Visible = false;
                ModbusAddressLabel.Visible = false;

                BaudRateComboBox.Location = new Point(96, 90);
                BaudRateLabel.Location = new Point(13, 93);
            }
            else
            {
                SourceAddressLabel.Visible = false;
                SourceAddressArrowlessNumericControl.Visible = false;
                DestinationAddressLabel.Visible = false;
                DestinationAddressArrowlessNumericControl.Visible = false;
                ModbusAddressArrowlessNumericControl.Visible = true;
                ModbusAddressLabel.Visible = true;

                BaudRateComboBox.Location = new Point(96, 55);
                BaudRateLabel.Location = new Point(13, 58);
            }

            // The timers start only if the tab is visible as well. Otherwise OnTabShow starts them
            // later.
            TryStartHeartbeat();
        }

        /// <summary>
        /// The device reference is cleared first, so any callback that arrives later fails the
        /// sender check and is ignored.
        /// </summary>
        public void OnDisconnected(IGridscanDevice device)
        {
            _currentDevice = null;

            OilTypeComboBox.Enabled = false;
            OperatingModeComboBox.Enabled = false;
            ModbusAddressArrowlessNumericControl.Enabled = false;
            BaudRateComboBox.Enabled = false;
            OwnerTextBox.Enabled = false;
            SubstationTextBox.Enabled = false;
            TransformerTextBox.Enabled = false;
            CustomOilPanel.Enabled = false;
            CustomOilPanelLabel.Enabled = false;
            UpdateButton.Enabled = false;
            SwitchProtocolButton.Enabled = false;
            CalibrationDatePicker.Format = DateTimePickerFormat.Custom;
            CalibrationPanel.Enabled = false;
            CommunicationSettingsPanel.Enabled = false;
            DeviceDatePicker.Format = DateTimePickerFormat.Custom;
            DeviceTimePicker.Format = DateTimePickerFormat.Custom;
            DeviceClockPanel.Enabled = false;
            SaveConfigurationFileButton.Enabled = false;
            LoadConfigurationFileButton.Enabled = false;

            // semi-reset the tab
            ModbusAddressArrowlessNumericControl.Value = 1;
            BaudRateComboBox.Text = String.Empty;
            OilTypeComboBox.Text = String.Empty;
            TransformerTextBox.Text = string.Empty;
            SubstationTextBox.Text = string.Empty;
            OwnerTextBox.Text = string.Empty;
            OperatingModeComboBox.SelectedIndex = 0;
            // Setting this index raises U_OilTypeSelect_SelectedIndexChanged whenever it changes
            // the selection. That handler restores the cached custom oil values, and the three
            // lines below then overwrite them with an empty name and 1.
            OilTypeComboBox.SelectedIndex = 0;
            OilTypeNameTextBox.Text = string.Empty;
            OstwaldSlopeMArrowlessNumericControl.Value = 1;
            OstwaldOffsetBArrowlessNumericControl.Value = 1;
        }

        protected override void OnTabShow()
        {
            TryStartHeartbeat();
        }

        protected override void OnTabHide()
        {
            StopHeartbeat();
        }

        /// <summary>
        /// Both a device and a visible tab are required. For example, connecting while another tab
        /// is shown leaves the timers stopped until OnTabShow.
        /// </summary>
        private void TryStartHeartbeat()
        {
            if (_currentDevice != null && this.TabIsVisible == true)
            {
                this.TabHeartbeatTimer.Start();
                this.DeviceClockTimer.Start();
            }
        }

        /// <summary>
        /// Both timers are stopped together, so the device clock display freezes while the tab is
        /// hidden.
        /// </summary>
        private void StopHeartbeat()
        {
            this.TabHeartbeatTimer.Stop();
            this.DeviceClockTimer.Stop();
        }

        private async Task RefreshFromDevice()
        {
            // Get the device system time
            // Do this first because our calls to get parameters should record a timestamp that may be used to 
            // adjust the device system time to reflect changes (if any)

            await RefreshSystemTime();

            // START Get Modbus Params
            switch (_currentDevice)
            {
                // The getter's return value is not used here. The address reaches the control
                // through the listener registered in OnConnected. A failure is caught so the rest
                // of the refresh still runs.
                case ModbusRTU.IDevice device:
                    try
                    {
                        await device.GetModbusParameters();
                    }
                    catch (Exception ex)
                    {
                       
                    }
                    break;
                case DNP3.IDevice device:
                    try
                    {
                        await device.GetDnp3Parameters();
                    }
                    catch (Exception ex)
                    {
                        
                    }
                    break;
            }

            // START Get Serial Parameters
            try
            {
                // The device rate is matched to a combo item by its text. For example, a rate of
                // 19200 matches "19200" at index 2. A rate with no matching item, such as 38400,
                // gives null, which throws into the catch below.
                int? idx = BaudRateValueToSelectIndex(await _currentDevice.GetBaudRate());
                if (idx != null)
                {
                    BaudRateComboBox.SelectedIndex = idx ?? -1;
                }
                else
                {
                    throw new Exceptions.BadValueException();
                }
            }
            catch (Exception ex)
            {
                // No rate is shown rather than one left from before.
                _log.Error("Error reading baud rate.", ex);
                BaudRateComboBox.SelectedIndex = -1;
            }

            try
            {
                // The combined code is split into two combo boxes. For example, BITS_8E2 selects
                // parity index 1 (Even) and, because it is not one of the three 1-stop codes, stop
                // index 1 (2 bits). Any code that is neither N nor E shows as Odd.
                Series5000.EParityStopBits sbResult = await _currentDevice.GetParityStopBits();
                if (sbResult == Series5000.EParityStopBits.BITS_8N1 || sbResult == Series5000.EParityStopBits.BITS_8N2)
                {
                    ParityBitComboBox.SelectedIndex = 0; //None
                }
                else if (sbResult == Series5000.EParityStopBits.BITS_8E1 || sbResult == Series5000.EParityStopBits.BITS_8E2)
                {
                    ParityBitComboBox.SelectedIndex = 1; //Even
                }
                else
                {
                    ParityBitComboBox.SelectedIndex = 2; // Odd
                }
                if (sbResult == Series5000.EParityStopBits.BITS_8E1 || sbResult == Series5000.EParityStopBits.BITS_8N1 || sbResult == Series5000.EParityStopBits.BITS_8O1)
                {
                    StopBitsComboBox.SelectedIndex = 0; //1 stop bit
                }
                else
                {
                    StopBitsComboBox.SelectedIndex = 1; //2 stop bit
                }
            }
            catch (Exception ex)
            {
                
            }
            // END Get Serial Parameters


            // START Get Device Name Strings
            try
            {
                // The returned names are ignored here. The name listeners update the text boxes
                // instead.
                await _currentDevice.GetOwnerName();
            }
            catch (Exception ex)
            {
                
            }

            try
            {
                await _currentDevice.GetSubstationName();
            }
            catch (Exception ex)
            {
                
            }

            try
            {
                await _currentDevice.GetTransformerName();
            }
            catch (Exception ex)
            {
            }
            // END Get Device Name Strings

            try
            {
                // The device's mode number is used directly as the index into "Field", "Lab".
                OperatingModeComboBox.SelectedIndex = await _currentDevice.GetOperatingMode();
            }
            catch (Exception ex)
            {
                
            }

            // This runs before the oil type is selected. If the selection then changes to a
            // non-custom oil, the change handler restores the freshly read values rather than
            // stale ones.
            await RefreshCustomOilConfiguration();

            try
            {
                // Assigning the index raises the change handler only when the index actually
                // changes. This block therefore enables the custom panel even when the custom oil
                // was already selected.
                var enumResult = await _currentDevice.GetSelectedOilType();
                OilTypeComboBox.SelectedIndex = enumResult;

                if(enumResult == CUSTOM_OIL_INDEX)
                {
                    CustomOilPanelLabel.Enabled = true;
                    CustomOilPanel.Enabled = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /**
         *  RefreshCustomOilConfiguration({cacheMs}=null)
         *  
         *  Updates the Custom Oil fields and the cached custom oil config
         *   variables so they can be reverted later.
         */
        public async Task RefreshCustomOilConfiguration(uint? cacheMs = null)
        {
            // START Get Custom Oil Configuration
            try
            {
                // The cacheMs value is passed unchanged to all three getters: it is null during
                // the initial refresh and 30000 after a write. Each value is read in its own try,
                // so one failure leaves only that field and its cached copy as they were. For the
                // two numbers the control is set before the cache, so if that assignment throws,
                // the cache is not updated either.
                OilTypeNameTextBox.Text = _lastOilName = await _currentDevice.GetCustomOilName(cacheMs);
            }
            catch (Exception ex)
            {

            }

            try
            {
                float slopeM = await _currentDevice.GetOstwaldSlopeM(cacheMs);
                OstwaldSlopeMArrowlessNumericControl.Value = (decimal)slopeM;
                _lastOstwaldSlopeM = slopeM;
            }
            catch (Exception ex)
            {

            }
            try
            {
                float offsetB = await _currentDevice.GetOstwaldOffsetB(cacheMs);
                OstwaldOffsetBArrowlessNumericControl.Value = (decimal)offsetB;
                _lastOstwaldOffsetB = offsetB;
            }
            catch (Exception ex)
            {

            }
        }

        /**
         *  RefreshSystemTime
         *  
         *  Request the current time from the device.  
         */
        public async Task RefreshSystemTime()
        {
            try
            {
                // The result is not used here. OnDeviceClockUpdate receives the time and updates
                // the pickers.
                await _currentDevice.GetDeviceTime();
            }
            catch (Exception ex)
            {
                
            }
        }

        /**
         *  WriteSystemTime
         *
         *  Sets the clock on the device to the system time.
         */
        public async Task WriteSystemTime()
        {
            // The local wall clock is captured before the write. A failure is logged and is not
            // shown to the user.
            Series5000.DeviceDateTime deviceDateTime = new Series5000.DeviceDateTime(DateTime.Now);
            try
            {
                await _currentDevice.SetDeviceTime(deviceDateTime);
            }
            catch (Exception ex)
            {
                _log.Error("Error setting device time to system time.", ex);
            }
        }

        /// <summary>
        /// For example, a rate of 115200 becomes the string "115200", which is found at index 3. A
        /// rate not in the list returns null.
        /// </summary>
        private int? BaudRateValueToSelectIndex(BaudRate baudRate)
        {
            if (BaudRateComboBox.Items.Contains("" + baudRate.Rate))
            {
                return BaudRateComboBox.Items.IndexOf("" + baudRate.Rate);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This must be paired with EndApplyAction around a write. It blocks repeat clicks by
        /// disabling all four action buttons and shows a wait cursor. It does nothing when no
        /// device is connected.
        /// </summary>
        private void StartApplyAction()
        {
            if(_currentDevice != null)
            {
                UpdateButton.Enabled = false;
                UpdateConnectionButton.Enabled = false;
                SaveConfigurationFileButton.Enabled = false;
                LoadConfigurationFileButton.Enabled = false;

                Cursor = Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// This re-enables the buttons only if a device is still connected when the write finishes.
        /// </summary>
        private void EndApplyAction()
        {
            if (_currentDevice != null)
            {
                Cursor = Cursors.Arrow;
                UpdateButton.Enabled = true;
                UpdateConnectionButton.Enabled = true;
                SaveConfigurationFileButton.Enabled = true;
                LoadConfigurationFileButton.Enabled = true;
            }
        }

        /**
         * Applies a configuration, and optionally ignores connection parameters and custom oil parameters
         */
        private async Task ApplyConfiguration(DeviceConfiguration configuration, bool bIgnoreCustomOil = false, bool bIgnoreConnectionParameters = false)
        {
            // The settings are written in a fixed order: oil type, operating mode, the three
            // names, custom oil, and connection parameters last. Each write logs its own failure
            // and the sequence continues.
            try
            {
                // The raw ushort is checked against the defined OilTypeSelection values. For
                // example, an unselected combo box gives 65535, which fails the check, so nothing
                // is written and an error is logged.
                if (SmartEnum<OilTypeSelection, int>.TryFromValue(configuration.OilTypeSelection, out OilTypeSelection selection) == false)
                {
                    throw new Exceptions.BadValueException<ushort>(configuration.OilTypeSelection);
                }

                await _currentDevice.SetSelectedOilType(selection);
            }
            catch (Exception exception)
            {
                _log.Error("Error setting oil type selection from configuration.", exception);
            }

            try
            {
                if (SmartEnum<OperatingMode, int>.TryFromValue(configuration.OperatingMode, out OperatingMode operatingMode) == false)
                {
                    throw new Exceptions.BadValueException<ushort>(configuration.OperatingMode);
                }

                await _currentDevice.SetOperatingMode(operatingMode);
            }
            catch (Exception exception)
            {
                _log.Error("Error setting operating mode from configuration.", exception);
            }

            try
            {
                await _currentDevice.SetOwnerName(configuration.Owner);
            }
            catch (Exception exception)
            {
                _log.Error("Error setting owner name from configuration.", exception);
            }

            try
            {
                await _currentDevice.SetSubstationName(configuration.Substation);
            }
            catch (Exception exception)
            {
                _log.Error("Error setting substation name from configuration.", exception);
            }

            try
            {
                await _currentDevice.SetTransformerName(configuration.Transformer);
            }
            catch (Exception exception)
            {
                _log.Error("Error setting transformer name from configuration.", exception);
            }

            if (bIgnoreCustomOil == false)
            {
                try
                {
                    await _currentDevice.SetCustomOilConfiguration(configuration.CustomOilName, configuration.OstwaldSlopeM, configuration.OstwaldOffsetB);
                    // This reads the custom oil values back after the write so that the fields and
                    // the cached copies show what the device now holds.
                    await RefreshCustomOilConfiguration(30000);
                }
                catch (Exception exception)
                {
                    _log.Error("Error setting custom oil configuration from configuration.", exception);
                }
            }

            if (bIgnoreConnectionParameters == false)
            {
                try
                {
                    await ApplyConnectionFromConfiguration(configuration);
                }
                catch (Exception exception)
                {
                    _log.Error("Error setting connection parameters from configuration.", exception);
                }
            }
        }

        /// <summary>
        /// The addressing is written before the serial parameters. Exceptions are not caught here,
        /// so each caller handles them.
        /// </summary>
        private async Task ApplyConnectionFromConfiguration(DeviceConfiguration config)
        {
            // Set the device's addressing
            if (_currentDevice is ModbusRTU.IDevice modbusDevice)
            {
                // Only the Modbus address is sent to a Modbus device. The DNP3 values in the
                // configuration are ignored.
                await modbusDevice.SetModbusParameters(new ModbusRTU.DeviceParameters(config.ModbusAddress));
            }
            else if (this._currentDevice is DNP3.IDevice dnp3Device)
            {
                await dnp3Device.SetDnp3Parameters(new DNP3.DeviceParameters(config.Dnp3SourceAddress, config.Dnp3DestinationAddress));
                await Task.Delay(10);
            }

            // Set the device's serial connection parameters
            StopBits stopBits = Series5000.StopBitsFromEnum((Series5000.EParityStopBits)config.ParityStopBits) == 2 ? StopBits.Two : StopBits.One;
            await _currentDevice.SetSerialConnectionParameters(new SerialConnectionParameters(null, config.BaudRate, Series5000.ParityFromEnum((Series5000.EParityStopBits)config.ParityStopBits), stopBits));
        }

        /// <summary>
        /// Choosing a non-custom oil disables the custom panel and puts the last device values
        /// back. This throws away any custom edits that were not written to the device.
        /// </summary>
        private void U_OilTypeSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OilTypeComboBox.SelectedIndex == CUSTOM_OIL_INDEX)
            {
                CustomOilPanelLabel.Enabled = true;
                CustomOilPanel.Enabled = true;
            }
            else
            {
                CustomOilPanelLabel.Enabled = false;
                CustomOilPanel.Enabled = false;

                OilTypeNameTextBox.Text = _lastOilName ?? string.Empty;
                OstwaldSlopeMArrowlessNumericControl.Value = (decimal)( _lastOstwaldSlopeM ?? 1 );
                OstwaldOffsetBArrowlessNumericControl.Value = (decimal)( _lastOstwaldOffsetB ?? 1 );
            }
        }

        /// <summary>
        /// The connection parameters are always skipped here because UpdateConnectionButton handles
        /// them. The custom oil settings are written only while the custom oil is selected.
        /// </summary>
        private async void U_ApplyButton_Click(object sender, EventArgs e)
        {
            StartApplyAction();

            DeviceConfiguration currentConfiguration = GetCurrentConfiguration();

            bool ignoreCustomOil = OilTypeComboBox.SelectedIndex != CUSTOM_OIL_INDEX;
            await ApplyConfiguration(currentConfiguration, ignoreCustomOil, true);

            EndApplyAction();
        }

        /// <summary>
        /// Only the addressing and the serial settings are written.
        /// </summary>
        private async void U_ApplyConnection_Click(object sender, EventArgs e)
        {
            StartApplyAction();

            DeviceConfiguration currentConfiguration = GetCurrentConfiguration();
            try
            {
                await ApplyConnectionFromConfiguration(currentConfiguration);
            }
            catch (Exception exception)
            {
                _log.Error("Error setting connection parameters.", exception);
            }

            EndApplyAction();
        }

        private async void SetTimeToSystemButton_Click(object sender, EventArgs e)
        {
            await WriteSystemTime();
        }

        /// <summary>
        /// An update from any device other than the current one is ignored. The address fills the
        /// Modbus control.
        /// </summary>
        private void OnModbusParameterUpdate(object sender, ModbusRTU.DeviceParameters parameters)
        {
            if (sender != _currentDevice)
                return;

            try
            {
                ModbusAddressArrowlessNumericControl.Value = parameters.Address;
            }
            catch ( Exception ex ) 
            {
            }
        }

        /// <summary>
        /// The same sender check applies here. Both addresses go into controls limited to 1–65519.
        /// </summary>
        protected void OnDnp3ParameterUpdate(object sender, DNP3.DeviceParameters parameters)
        {
            Console.WriteLine("TabConfiguration::OnDnp3ParameterUpdate()");

            if (sender != _currentDevice)
                return;

            try
            {
                SourceAddressArrowlessNumericControl.Value = parameters.SourceAddress;
                DestinationAddressArrowlessNumericControl.Value = parameters.DestinationAddress;
            }
            catch (Exception ex)
            {
                Console.WriteLine("asdf");
            }
        }

        /// <summary>
        /// The owner, substation and transformer handlers share one pattern: check the sender, set
        /// the text and log any error under the method name.
        /// </summary>
        private void OnOwnerNameUpdate(object sender, string name)
        {
            if (sender != _currentDevice)
                return;

            try
            {
                OwnerTextBox.Text = name;
            }
            catch ( Exception ex ) 
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void OnSubstationNameUpdate(object sender, string name)
        {
            if (sender != _currentDevice)
                return;

            try
            {
                SubstationTextBox.Text = name;
            }
            catch (Exception ex)
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void OnTransformerNameUpdate(object sender, string name)
        {
            if (sender != _currentDevice)
                return;

            try
            {
                TransformerTextBox.Text = name;
            }
            catch ( Exception ex ) 
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// This records the local receipt time together with the device time. These two values form
        /// the base that DeviceClockTimer_Tick adds elapsed time to.
        /// </summary>
        private void OnDeviceClockUpdate(object sender, Series5000.DeviceDateTime updatedTime)
        {
            if (sender != _currentDevice)
                return;

            systemTimeOnDeviceResponse = DateTime.Now;

            DeviceDatePicker.Value = deviceTime = updatedTime.ToDateTime();
            DeviceTimePicker.Value = deviceTime = updatedTime.ToDateTime();
        }

        /// <summary>
        /// The displayed time is deviceTime plus the local time elapsed since the last report. For
        /// example, a report of 23:59:58 received at local 10:00:00 shows 00:00:01 at 10:00:03. The
        /// date has then changed, so the date picker moves forward too. Before any report both
        /// fields are default, so the sum equals local Now.
        /// </summary>
        private void DeviceClockTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan difference = DateTime.Now - systemTimeOnDeviceResponse;
            DateTime interpolatedTime = deviceTime + difference;

            DeviceTimePicker.Value = interpolatedTime;

            if ( interpolatedTime.Date != deviceTime.Date )
            {
                DeviceDatePicker.Value = interpolatedTime;
            }
        }

        /// <summary>
        /// This is wired to the "Read From Device" button. It saves what the controls currently
        /// show and does not query the device again.
        /// </summary>
        private void SaveConfig()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "ZIP|*.zip";
            saveFileDialog.Title = "Save Series5000 configuration to ZIP";
            saveFileDialog.DefaultExt = "zip";
            saveFileDialog.FileName = "gridscan-config";

            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != String.Empty)
            {
                try
                {
                    using (FileStream fileStream = (FileStream)saveFileDialog.OpenFile())
                    {
                        // The entry is named CONFIG_FILENAME.CONFIG_EXT, the name loading looks for.
                        Utilities.WriteZippedEncryptedStruct(fileStream, CONFIG_FILENAME, CONFIG_EXT, GetCurrentConfiguration(), AES_KEY);
                    }
                }
                catch (Exception error)
                {
                    _log.Error(MethodBase.GetCurrentMethod().Name, error);
                }
            }
        }

        /// <summary>
        /// Every field comes from the controls. The DNP3 addresses are included even when their
        /// controls are hidden, in which case they keep their last value. A combo box with no
        /// selection (-1) becomes 65535 when cast to ushort.
        /// </summary>
        public DeviceConfiguration GetCurrentConfiguration()
        {
            DeviceConfiguration configuration = default(DeviceConfiguration);

            configuration.Owner = OwnerTextBox.Text;
            configuration.Substation = SubstationTextBox.Text;
            configuration.Transformer = TransformerTextBox.Text;
            configuration.BaudRate = 0;

            // The index must follow the order of the combo box items. With no selection (-1), the
            // rate stays 0, which is no baud rate, so no rate is written back to the device.
            switch (BaudRateComboBox.SelectedIndex)
            {
                case 0:
                    configuration.BaudRate = 9600;
                    break;

                case 1:
                    configuration.BaudRate = 14400;
                    break;

                case 2:
                    configuration.BaudRate = 19200;
                    break;

                case 3:
                    configuration.BaudRate = 115200;
                    break;
            }

            configuration.ModbusAddress = (byte)ModbusAddressArrowlessNumericControl.Value;
            configuration.Dnp3SourceAddress = (ushort)SourceAddressArrowlessNumericControl.Value;
            configuration.Dnp3DestinationAddress = (ushort)DestinationAddressArrowlessNumericControl.Value;

            configuration.OilTypeSelection = (ushort)OilTypeComboBox.SelectedIndex;
            configuration.OperatingMode = (ushort)OperatingModeComboBox.SelectedIndex;

            // The two combo boxes are combined into the single code that RefreshFromDevice splits
            // apart.
            configuration.ParityStopBits = (ushort)GetParityStopBits();

            configuration.CustomOilName = OilTypeNameTextBox.Text;
            configuration.OstwaldSlopeM = (float)OstwaldSlopeMArrowlessNumericControl.Value;
            configuration.OstwaldOffsetB = (float)OstwaldOffsetBArrowlessNumericControl.Value;
            
            return configuration;
        }

        /// <summary>
        /// Stop index 0 selects the 1-stop codes, and any other index selects the 2-stop codes.
        /// Within each group, parity 0 gives N, 1 gives E and anything else, including -1, gives O.
        /// </summary>
        private Series5000.EParityStopBits GetParityStopBits()
        {
            if (StopBitsComboBox.SelectedIndex == 0) // one
            {
                if(ParityBitComboBox.SelectedIndex == 0) { return Series5000.EParityStopBits.BITS_8N1; }
                if (ParityBitComboBox.SelectedIndex == 1) { return Series5000.EParityStopBits.BITS_8E1; }
                 else { return Series5000.EParityStopBits.BITS_8O1; }
            }
            else
            {
                if (ParityBitComboBox.SelectedIndex == 0) { return Series5000.EParityStopBits.BITS_8N2; }
                if (ParityBitComboBox.SelectedIndex == 1) { return Series5000.EParityStopBits.BITS_8E2; }
                else { return Series5000.EParityStopBits.BITS_8O2; }
            }
        }

        private void SaveConfigurationFileButton_Click(object sender, EventArgs e)
        {
            SaveConfig();
        }

        /// <summary>
        /// A loaded file goes through ApplyConfiguration with its default arguments. Unlike the
        /// Update button, this also writes the custom oil settings and the connection parameters.
        /// </summary>
        private async void U_LoadConfigurationFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "ZIP|*.zip";
            openFileDialog.Title = "Select a Series5000 configuration ZIP";
            openFileDialog.DefaultExt = "zip";
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.ValidateNames = true;
            openFileDialog.Multiselect = false;

            if (openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog.FileName != String.Empty)
            {
                DeviceConfiguration? deviceConfiguration = null;

                using (FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                {
                    if (fileStream.CanRead)
                    {
                        // A null result means the entry could not be read as a
                        // DeviceConfiguration, and the invalid-file message is shown.
                        deviceConfiguration = Utilities.TryReadZippedEncryptedStruct<DeviceConfiguration>(fileStream, CONFIG_FILENAME + "." + CONFIG_EXT, AES_KEY);
                    }
                }

                if (deviceConfiguration.HasValue)
                {
                    StartApplyAction();

                    await ApplyConfiguration((DeviceConfiguration)deviceConfiguration);
                    // The page shows what the device now holds, not the values from before the load.
                    await RefreshFromDevice();

                    EndApplyAction();
                }
                else
                {
                    MessageBox.Show("The specified configuration file was not valid.", "Invalid Configuration File", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                return;
            }
        }

        private void U_DaCommand_Click(object sender, EventArgs e)
        {
            issueDaCommand();
        }

        private void U_DbCommand_Click(object sender, EventArgs e)
        {
            issueDbCommand();
        }

        private void U_DcCommand_Click(object sender, EventArgs e)
        {
            issueDcCommand();
        }

        /// <summary>
        /// Each of the three calibration command confirmations defaults to No (Button2) and returns
        /// on any answer other than Yes.
        /// </summary>
        private void issueDaCommand()
        {
            DialogResult daCommandResult = MessageBox.Show("Issuing a DA command will set internal values that must match the sample used to define the DB command results.\n\nAre you sure you'd like to issue a DA command?", "DA Command Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

            if (daCommandResult != DialogResult.Yes)
            {
                return;
            }
        }

        private void issueDbCommand()
        {
            DialogResult dbCommandResult = MessageBox.Show("Issuing a DB command will configure internal calibration values that could affect the accuracy of the device's measurements.\n\nAre you sure you'd like to issue a DB command?", "DB Command Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

            if (dbCommandResult != DialogResult.Yes)
            {
                return;
            }
            
        }

        private void issueDcCommand()
        {
            DialogResult dcCommandResult = MessageBox.Show("Issuing a DC command will clear calibration values set by previous DA/DB commands.\n\nAre you sure you'd like to issue a DC command?", "DC Command Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

            if (dcCommandResult != DialogResult.Yes)
            {
                return;
            }
        }

        /// <summary>
        /// This switches to the other protocol: a Modbus device is switched to DNP3, and a DNP3
        /// device to ModbusRTU. A device of any other type is left unchanged.
        /// </summary>
        private async void SwitchProtocolButton_Click(object sender, EventArgs e)
        {
            if (this._currentDevice is ModbusRTU.IDevice)
            {
                await this._currentDevice.SwitchToProtocol(typeof(DNP3));
            }
            else if (this._currentDevice is DNP3.IDevice)
            {
                await this._currentDevice.SwitchToProtocol(typeof(ModbusRTU));
            }
        }
    }
}
