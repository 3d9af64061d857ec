/*
 * Shows the connected device's identity, calibration and live status readings on an info tab, and
 * exports them to a CSV file. OnConnected binds a device, subscribes to its temperature, status
 * and error-status events, does a full read, and starts a one-second timer while the tab is
 * visible. Each tick then does a partial read once 15 s have passed, or a full read once 5 minutes
 * have passed. The live text boxes are written only by the event callbacks, which ignore any
 * sender other than _currentDevice, so late events from an earlier device are dropped.
 * OnDisconnected and tab hiding stop the timer, and the save button builds a
 * TempSerializableInfoState from fresh device reads plus the displayed temperature.
 */
using static DortaRia.Series5000;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace DortaRia
{
    /// <summary>
    /// OnConnected and OnDisconnected from IConnectionListener are the entry points that bind and
    /// release the device this tab shows.
    /// </summary>
    public class TabInfo : TabForm, IConnectionListener<IGridscanDevice>
    {
        /// <summary>
        /// Age in milliseconds (5 minutes) after which a tick rereads every field; a full read
        /// includes a partial one.
        /// </summary>
        private const int FULL_REFRESH_MS = 300000;
        /// <summary>
        /// Age in milliseconds (15 seconds) after which a tick rereads only temperature, status and
        /// error status.
        /// </summary>
        private const int PARTIAL_REFRESH_PERIOD_MS = 15000;

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("TabInfo");

        /// <summary>
        /// Set while a tick's refresh is in progress. The timer keeps ticking every second during
        /// the awaits, because the async void handler returns at its first await, so this flag
        /// keeps refreshes from overlapping.
        /// </summary>
        bool _awaitingHeartbeat = false;
        /// <summary>
        /// The device whose data the tab shows; null while disconnected, which the refreshes, the
        /// heartbeat and the event callbacks all check.
        /// </summary>
        IGridscanDevice _currentDevice = null;

        /// <summary>
        /// Timestamps of the last completed reads, compared against the two periods on each tick;
        /// FullRefreshFromDevice updates both, since it starts with a partial read.
        /// </summary>
        private DateTime _lastFullRefreshUtc = DateTime.UtcNow;
        private DateTime _lastPartialRefreshUtc = DateTime.UtcNow;

        private System.ComponentModel.IContainer components = null;
        private TextBox SensorBoardSerialNumberTextBox;
        private Label SensorBoardSerialNumberLabel;
        private TextBox StatusTextBox;
        private Label SensorSerialNumberLabel;
        private TextBox SensorSerialNumberTextBox;
        private Label ProductSerialNumberLabel;
        private TextBox ProductSerialNumberTextBox;
        private Label StatusLabel;
        private Label FactoryCalibrationDateLabel;
        private TextBox FactoryCalibrationDateTextBox;
        private Label DissolvedGasCalibrationDateLabel;
        private TextBox DissolvedGasCalibrationDateTextBox;
        private Label ErrorStatusLabel;
        private TextBox ErrorStatusTextBox;
        private Label FirmwareRevLabel;
        private TextBox FirmwareRevTextBox;
        private Label ManufactureDateLabel;
        private TextBox ManufactureDateTextBox;
        private TextBox ModelNumberTextBox;
        private Label ModelNumberLabel;
        private Button SaveToCsvButton;
        private Button PrintButton;
        private Label PcbTemperatureUnitLabel;
        private TextBox InternalSensorTemperatureTextBox;
        private Label InternalSensorTemperatureLabel;
        private Timer TabHeartbeatTimer;

        public TabInfo() => InitializeComponent();

        /// <summary>
        /// The heartbeat starts only after the initial full read completes, so the first tick
        /// cannot overlap it; if the tab is hidden, the timer waits for OnTabShow.
        /// </summary>
        public async Task OnConnected(IGridscanDevice device)
        {
            _currentDevice = device;

            // Re-enables the controls that OnDisconnected disabled; this also enables
            // StatusTextBox and ErrorStatusTextBox, which the designer starts disabled.
            foreach (Control c in this.Controls)
                c.Enabled = true;

            // DNP3 devices get no sensor board serial field on screen; the read in
            // FullRefreshFromDevice still runs, and only the display is hidden.
            if (device is DNP3.IDevice)
            {
                SensorBoardSerialNumberTextBox.Visible = false;
                SensorBoardSerialNumberLabel.Visible = false;
            }
            else
            {
                SensorBoardSerialNumberTextBox.Visible = true;
                SensorBoardSerialNumberLabel.Visible = true;
            }

            // Each callback filters on _currentDevice, so it has to be assigned, as above, before
            // these registrations.
            device.AddListener_PcbTemperature(OnPcbTemperatureUpdated, true);
            device.AddListener_Status(OnStatusUpdated, true);
            device.AddListener_ErrorStatus(OnErrorStatusUpdated, true);

            await FullRefreshFromDevice();

            TryStartHeartbeat();
        }

        /// <summary>
        /// Ignores disconnects of any device other than the current one, so a stale notification
        /// cannot blank a newer device's data.
        /// </summary>
        public void OnDisconnected(IGridscanDevice device)
        {
            if(_currentDevice == device)
            {
                StopHeartbeat();

                // Disables labels and buttons as well, and clears every text box, including the
                // hidden sensor serial box.
                foreach (Control c in this.Controls)
                {
                    c.Enabled = false;
                    if (c is TextBox tb)
                        tb.Text = string.Empty;
                }

                _currentDevice = null;
            }
        }

        /// <summary>
        /// The timer follows tab visibility, so a hidden tab sends no periodic reads.
        /// </summary>
        protected override void OnTabShow() => TryStartHeartbeat();
        protected override void OnTabHide() => StopHeartbeat();

        /// <summary>
        /// Starts the timer only if the tab is visible, a device is bound and the timer is not
        /// already running; OnConnected and OnTabShow both call this, so either order of connect
        /// and show ends with the timer running.
        /// </summary>
        private void TryStartHeartbeat()
        {
            if (TabIsVisible && _currentDevice != null && !TabHeartbeatTimer.Enabled)
                TabHeartbeatTimer.Start();
        }
        private void StopHeartbeat()
        {
            if (TabHeartbeatTimer.Enabled)
                TabHeartbeatTimer.Stop();
        }

        private void OnPcbTemperatureUpdated(object sender, UInt16 pcbTemperature)
        {
            if (sender != _currentDevice) return;

            // The raw 16-bit reading is converted by Series5000.TemperatureToDouble; the °C unit
            // is shown by PcbTemperatureUnitLabel.
            InternalSensorTemperatureTextBox.Text = "" + Series5000.TemperatureToDouble(pcbTemperature);
        }

        private void OnStatusUpdated(object sender, Series5000.Status status)
        {
            if (sender != _currentDevice) return;

            StatusTextBox.Text = status.ToString();
        }

        private void OnErrorStatusUpdated(object sender, Series5000.ErrorStatus errorStatus)
        {
            if (sender != _currentDevice) return;

            ErrorStatusTextBox.Text = errorStatus.ToString();
        }

        /// <summary>
        /// Reads each identity and calibration field in its own try block, so one failed read
        /// leaves that box showing its previous text while the others still update.
        /// </summary>
        private async Task FullRefreshFromDevice()
        {
            if (_currentDevice == null)
                return;

            await PartialRefreshFromDevice();

            try
            {
                SensorBoardSerialNumberTextBox.Text = await _currentDevice.GetSensorBoardSerialNumber();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            try
            {
                FirmwareRevTextBox.Text = await _currentDevice.GetFirmwareRevision();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            try
            {
                ModelNumberTextBox.Text = await _currentDevice.GetModelNumber();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            try
            {
                ProductSerialNumberTextBox.Text = await _currentDevice.GetSerialNumber();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            try
            {
                ManufactureDateTextBox.Text = (await _currentDevice.GetManufactureDate()).ToString();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            try
            {
                FactoryCalibrationDateTextBox.Text = (await _currentDevice.GetFactoryCalibrationDate()).ToString();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            try
            {
                DissolvedGasCalibrationDateTextBox.Text = (await _currentDevice.GetDgaCalibrationDate()).ToString();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            // Set even when every read failed, so a failing device is retried in full only after
            // another 5-minute period.
            _lastFullRefreshUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// The three results are discarded; on this tab, the matching text boxes are written only
        /// by the listeners registered in OnConnected.
        /// </summary>
        private async Task PartialRefreshFromDevice()
        {
            if (_currentDevice == null)
                return;

            try
            {
                await _currentDevice.GetPcbTemperature();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            try
            {
                await _currentDevice.GetStatus();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            try
            {
                await _currentDevice.GetErrorStatus();
            }
            catch (Exception e)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }

            // Set regardless of failures, so a failed read is retried after 15 s rather than on
            // every tick.
            _lastPartialRefreshUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Worked example: with a full read at t=0, ticks at 1 to 15 s do nothing, the tick at 16 s
        /// does a partial read, and the first tick after 300 s does a full read, which also resets
        /// the partial timestamp.
        /// </summary>
        private async void TabHeartbeatTimer_Tick(object sender, EventArgs e)
        {
            if (_awaitingHeartbeat || _currentDevice == null)
                return;

            _awaitingHeartbeat = true;

            DateTime now = DateTime.UtcNow;

            // The comparison is strictly greater than, so a gap of exactly 15000 ms still waits
            // one more tick.
            bool needFull = (now - _lastFullRefreshUtc).TotalMilliseconds > FULL_REFRESH_MS;
            bool needPartial = (now - _lastPartialRefreshUtc).TotalMilliseconds > PARTIAL_REFRESH_PERIOD_MS;

            if (needFull)
            {
                await FullRefreshFromDevice();
            }
            else if (needPartial)
            {
                try
                {
                    await PartialRefreshFromDevice();
                    _lastPartialRefreshUtc = DateTime.UtcNow;
                }
                catch (Exception ex)
                {
                    _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                }
            }

            // Cleared once the refresh finishes, so the next tick can start one.
            _awaitingHeartbeat = false;
        }

        /// <summary>
        /// Save current info to CSV
        /// </summary>
        private async void SaveToCsvButton_Click(object sender, EventArgs e)
        {
            // Kept disabled for the whole export, so a second click cannot start another set of
            // reads and another dialog.
            SaveToCsvButton.Enabled = false;

            try
            {
                var csvState = new TempSerializableInfoState();

                // With no device bound, _currentDevice is null here, and the resulting exception
                // goes to the catch below, so nothing is saved.
                csvState.ModelNumber                   = Utilities.ProcessCsvString(await _currentDevice.GetModelNumber(0));
                csvState.ProductSerialNumber           = Utilities.ProcessCsvString(await _currentDevice.GetSerialNumber(0));
                csvState.SensorBoardSerialNumber       = Utilities.ProcessCsvString(await _currentDevice.GetSensorBoardSerialNumber(0));
                csvState.ManufacturingDate             = Utilities.ProcessCsvString((await _currentDevice.GetManufactureDate(0)).ToString());
                csvState.FactoryCalibrationDate        = Utilities.ProcessCsvString((await _currentDevice.GetFactoryCalibrationDate(0)).ToString());
                csvState.DissolvedGasCalibrationDate   = Utilities.ProcessCsvString((await _currentDevice.GetDgaCalibrationDate(0)).ToString());
                csvState.FirmwareRevision              = Utilities.ProcessCsvString(await _currentDevice.GetFirmwareRevision(0));
                // Temperature comes from the text box rather than from a new read, so it holds
                // whatever the last callback wrote, or is empty.
                csvState.PcbTemperature                = Utilities.ProcessCsvString(InternalSensorTemperatureTextBox.Text);
                csvState.Status                        = Utilities.ProcessCsvString((await _currentDevice.GetStatus(10000)).ToString());
                csvState.ErrorStatus                   = Utilities.ProcessCsvString((await _currentDevice.GetErrorStatus(10000)).ToString());

                // Oil type, operating mode, baud rate and clock are stored as received, without
                // ProcessCsvString. The names are free text, so they go through it.
                csvState.DeviceClock                   = (await _currentDevice.GetDeviceTime()).ToDateTime().ToString();
                csvState.OilType                       = (await _currentDevice.GetSelectedOilType(0)).Text;
                csvState.OperatingMode                 = (await _currentDevice.GetOperatingMode(0)).Name;
                csvState.Owner                         = Utilities.ProcessCsvString(await _currentDevice.GetOwnerName(0));
                csvState.Substation                    = Utilities.ProcessCsvString(await _currentDevice.GetSubstationName(0));
                csvState.Transformer                   = Utilities.ProcessCsvString(await _currentDevice.GetTransformerName(0));
                csvState.BaudRate                      = (await _currentDevice.GetBaudRate(0)).Rate.ToString();

                // Only Modbus RTU devices supply an address; for other devices ModbusAddress stays
                // null, and its row is written as "ModbusAddress," with an empty value.
                if (_currentDevice is ModbusRTU.IDevice mbRtuDevice)
                {
                    csvState.ModbusAddress                 = "" + (await mbRtuDevice.GetModbusParameters()).Address;
                }

                // Any failed read above throws before this call, so no file dialog is shown with
                // partial data.
                SaveCSV(csvState);
            }
            catch (Exception ex)
            {
                _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

            // Re-enabled only if a device is still bound; a disconnect during the reads leaves the
            // button disabled along with the other controls.
            if (_currentDevice != null)
                SaveToCsvButton.Enabled = true;
        }

        /// <summary>
        /// Writes nothing if the dialog is cancelled or returns an empty name. Only IOException is
        /// caught here; other exceptions reach the catch in SaveToCsvButton_Click.
        /// </summary>
        private void SaveCSV(TempSerializableInfoState csvState)
        {
            SaveFileDialog sfdCsv = new SaveFileDialog();
            sfdCsv.Filter = "CSV|*.csv";
            sfdCsv.Title = "Save Info to CSV";
            sfdCsv.DefaultExt = "csv";
            sfdCsv.FileName = "gridscan-info";

            if (sfdCsv.ShowDialog() == DialogResult.OK && sfdCsv.FileName != string.Empty)
            {
                try
                {
                    using (FileStream f = (FileStream)sfdCsv.OpenFile())
                    { // .Close() called by using
                        using (StreamWriter sw = new StreamWriter(f))
                        {
                            // WriteLine adds a line terminator after the last of the
                            // "\n"-separated rows.
                            sw.WriteLine(csvState.ToString());
                            sw.Flush();
                        }
                    }
                }
                catch (IOException e)
                {
                    _log.Error(System.Reflection.MethodBase.GetCurrentMethod().Name, e);
                }
            }
        }

        /// <summary>
        /// components owns TabHeartbeatTimer, which was created with it, so disposing the container
        /// also disposes the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the layout. StatusTextBox and ErrorStatusTextBox start disabled, while the
        /// SensorSerialNumber controls and PrintButton start hidden, and nothing in this class
        /// makes them visible. The timer gets a 1000 ms interval and stays stopped until
        /// TryStartHeartbeat.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ModelNumberLabel = new Label();
            this.ModelNumberTextBox = new TextBox();
            this.SensorBoardSerialNumberTextBox = new TextBox();
            this.SensorBoardSerialNumberLabel = new Label();
            this.StatusTextBox = new TextBox();
            this.SensorSerialNumberLabel = new Label();
            this.SensorSerialNumberTextBox = new TextBox();
            this.ProductSerialNumberLabel = new Label();
            this.ProductSerialNumberTextBox = new TextBox();
            this.StatusLabel = new Label();
            this.FactoryCalibrationDateLabel = new Label();
            this.FactoryCalibrationDateTextBox = new TextBox();
            this.DissolvedGasCalibrationDateLabel = new Label();
            this.DissolvedGasCalibrationDateTextBox = new TextBox();
            this.ErrorStatusLabel = new Label();
            this.ErrorStatusTextBox = new TextBox();
            this.FirmwareRevLabel = new Label();
            this.FirmwareRevTextBox = new TextBox();
            this.ManufactureDateLabel = new Label();
            this.ManufactureDateTextBox = new TextBox();
            this.SaveToCsvButton = new Button();
            this.PrintButton = new Button();
            this.PcbTemperatureUnitLabel = new Label();
            this.InternalSensorTemperatureTextBox = new TextBox();
            this.InternalSensorTemperatureLabel = new Label();
            this.TabHeartbeatTimer = new Timer(this.components);
            this.SuspendLayout();
            // 
            // ModelNumberLabel
            // 
            this.ModelNumberLabel.AutoSize = true;
            this.ModelNumberLabel.Location = new Point(34, 35);
            this.ModelNumberLabel.Margin = new Padding(4, 0, 4, 0);
            this.ModelNumberLabel.Name = "ModelNumberLabel";
            this.ModelNumberLabel.Size = new Size(112, 20);
            this.ModelNumberLabel.TabIndex = 0;
            this.ModelNumberLabel.Text = "Model Number";
            // 
            // ModelNumberTextBox
            // 
            this.ModelNumberTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.ModelNumberTextBox.Location = new Point(274, 31);
            this.ModelNumberTextBox.Margin = new Padding(4, 5, 4, 5);
            this.ModelNumberTextBox.Name = "ModelNumberTextBox";
            this.ModelNumberTextBox.ReadOnly = true;
            this.ModelNumberTextBox.Size = new Size(198, 26);
            this.ModelNumberTextBox.TabIndex = 1;
            // 
            // SensorBoardSerialNumberTextBox
            // 
            this.SensorBoardSerialNumberTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.SensorBoardSerialNumberTextBox.Location = new Point(274, 185);
            this.SensorBoardSerialNumberTextBox.Margin = new Padding(4, 5, 4, 5);
            this.SensorBoardSerialNumberTextBox.Name = "SensorBoardSerialNumberTextBox";
            this.SensorBoardSerialNumberTextBox.ReadOnly = true;
            this.SensorBoardSerialNumberTextBox.Size = new Size(198, 26);
            this.SensorBoardSerialNumberTextBox.TabIndex = 6;
            // 
            // SensorBoardSerialNumberLabel
            // 
            this.SensorBoardSerialNumberLabel.AutoSize = true;
            this.SensorBoardSerialNumberLabel.Location = new Point(34, 191);
            this.SensorBoardSerialNumberLabel.Margin = new Padding(4, 0, 4, 0);
            this.SensorBoardSerialNumberLabel.Name = "SensorBoardSerialNumberLabel";
            this.SensorBoardSerialNumberLabel.Size = new Size(211, 20);
            this.SensorBoardSerialNumberLabel.TabIndex = 5;
            this.SensorBoardSerialNumberLabel.Text = "Sensor Board Serial Number";
            // 
            // StatusTextBox
            // 
            this.StatusTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.StatusTextBox.Enabled = false;
            this.StatusTextBox.Location = new Point(57, 374);
            this.StatusTextBox.Margin = new Padding(4, 5, 4, 5);
            this.StatusTextBox.Multiline = true;
            this.StatusTextBox.Name = "StatusTextBox";
            this.StatusTextBox.ReadOnly = true;
            this.StatusTextBox.Size = new Size(415, 164);
            this.StatusTextBox.TabIndex = 11;
            // 
            // SensorSerialNumberLabel
            // 
            this.SensorSerialNumberLabel.AutoSize = true;
            this.SensorSerialNumberLabel.Location = new Point(202, 629);
            this.SensorSerialNumberLabel.Margin = new Padding(4, 0, 4, 0);
            this.SensorSerialNumberLabel.Name = "SensorSerialNumberLabel";
            this.SensorSerialNumberLabel.Size = new Size(164, 20);
            this.SensorSerialNumberLabel.TabIndex = 8;
            this.SensorSerialNumberLabel.Text = "Sensor Serial Number";
            this.SensorSerialNumberLabel.Visible = false;
            // 
            // SensorSerialNumberTextBox
            // 
            this.SensorSerialNumberTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.SensorSerialNumberTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.SensorSerialNumberTextBox.Location = new Point(394, 626);
            this.SensorSerialNumberTextBox.Margin = new Padding(4, 5, 4, 5);
            this.SensorSerialNumberTextBox.Name = "SensorSerialNumberTextBox";
            this.SensorSerialNumberTextBox.ReadOnly = true;
            this.SensorSerialNumberTextBox.Size = new Size(149, 26);
            this.SensorSerialNumberTextBox.TabIndex = 9;
            this.SensorSerialNumberTextBox.Visible = false;
            // 
            // ProductSerialNumberLabel
            // 
            this.ProductSerialNumberLabel.AutoSize = true;
            this.ProductSerialNumberLabel.Location = new Point(34, 112);
            this.ProductSerialNumberLabel.Margin = new Padding(4, 0, 4, 0);
            this.ProductSerialNumberLabel.Name = "ProductSerialNumberLabel";
            this.ProductSerialNumberLabel.Size = new Size(168, 20);
            this.ProductSerialNumberLabel.TabIndex = 2;
            this.ProductSerialNumberLabel.Text = "Product Serial Number";
            // 
            // ProductSerialNumberTextBox
            // 
            this.ProductSerialNumberTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.ProductSerialNumberTextBox.Location = new Point(274, 108);
            this.ProductSerialNumberTextBox.Margin = new Padding(4, 5, 4, 5);
            this.ProductSerialNumberTextBox.Name = "ProductSerialNumberTextBox";
            this.ProductSerialNumberTextBox.ReadOnly = true;
            this.ProductSerialNumberTextBox.Size = new Size(198, 26);
            this.ProductSerialNumberTextBox.TabIndex = 3;
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.Location = new Point(34, 349);
            this.StatusLabel.Margin = new Padding(4, 0, 4, 0);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new Size(56, 20);
            this.StatusLabel.TabIndex = 10;
            this.StatusLabel.Text = "Status";
            // 
            // FactoryCalibrationDateLabel
            // 
            this.FactoryCalibrationDateLabel.AutoSize = true;
            this.FactoryCalibrationDateLabel.Location = new Point(686, 112);
            this.FactoryCalibrationDateLabel.Margin = new Padding(4, 0, 4, 0);
            this.FactoryCalibrationDateLabel.Name = "FactoryCalibrationDateLabel";
            this.FactoryCalibrationDateLabel.Size = new Size(180, 20);
            this.FactoryCalibrationDateLabel.TabIndex = 14;
            this.FactoryCalibrationDateLabel.Text = "Factory Calibration Date";
            // 
            // FactoryCalibrationDateTextBox
            // 
            this.FactoryCalibrationDateTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.FactoryCalibrationDateTextBox.Location = new Point(966, 108);
            this.FactoryCalibrationDateTextBox.Margin = new Padding(4, 5, 4, 5);
            this.FactoryCalibrationDateTextBox.Name = "FactoryCalibrationDateTextBox";
            this.FactoryCalibrationDateTextBox.ReadOnly = true;
            this.FactoryCalibrationDateTextBox.Size = new Size(198, 26);
            this.FactoryCalibrationDateTextBox.TabIndex = 15;
            // 
            // DissolvedGasCalibrationDateLabel
            // 
            this.DissolvedGasCalibrationDateLabel.AutoSize = true;
            this.DissolvedGasCalibrationDateLabel.Location = new Point(686, 189);
            this.DissolvedGasCalibrationDateLabel.Margin = new Padding(4, 0, 4, 0);
            this.DissolvedGasCalibrationDateLabel.Name = "DissolvedGasCalibrationDateLabel";
            this.DissolvedGasCalibrationDateLabel.Size = new Size(229, 20);
            this.DissolvedGasCalibrationDateLabel.TabIndex = 16;
            this.DissolvedGasCalibrationDateLabel.Text = "Dissolved Gas Calibration Date";
            // 
            // DissolvedGasCalibrationDateTextBox
            // 
            this.DissolvedGasCalibrationDateTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.DissolvedGasCalibrationDateTextBox.Location = new Point(966, 185);
            this.DissolvedGasCalibrationDateTextBox.Margin = new Padding(4, 5, 4, 5);
            this.DissolvedGasCalibrationDateTextBox.Name = "DissolvedGasCalibrationDateTextBox";
            this.DissolvedGasCalibrationDateTextBox.ReadOnly = true;
            this.DissolvedGasCalibrationDateTextBox.Size = new Size(198, 26);
            this.DissolvedGasCalibrationDateTextBox.TabIndex = 17;
            // 
            // ErrorStatusLabel
            // 
            this.ErrorStatusLabel.AutoSize = true;
            this.ErrorStatusLabel.Location = new Point(686, 349);
            this.ErrorStatusLabel.Margin = new Padding(4, 0, 4, 0);
            this.ErrorStatusLabel.Name = "ErrorStatusLabel";
            this.ErrorStatusLabel.Size = new Size(95, 20);
            this.ErrorStatusLabel.TabIndex = 20;
            this.ErrorStatusLabel.Text = "Error Status";
            // 
            // ErrorStatusTextBox
            // 
            this.ErrorStatusTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.ErrorStatusTextBox.Enabled = false;
            this.ErrorStatusTextBox.Location = new Point(712, 374);
            this.ErrorStatusTextBox.Margin = new Padding(4, 5, 4, 5);
            this.ErrorStatusTextBox.Multiline = true;
            this.ErrorStatusTextBox.Name = "ErrorStatusTextBox";
            this.ErrorStatusTextBox.ReadOnly = true;
            this.ErrorStatusTextBox.Size = new Size(451, 164);
            this.ErrorStatusTextBox.TabIndex = 21;
            // 
            // FirmwareRevLabel
            // 
            this.FirmwareRevLabel.AutoSize = true;
            this.FirmwareRevLabel.Location = new Point(686, 266);
            this.FirmwareRevLabel.Margin = new Padding(4, 0, 4, 0);
            this.FirmwareRevLabel.Name = "FirmwareRevLabel";
            this.FirmwareRevLabel.Size = new Size(138, 20);
            this.FirmwareRevLabel.TabIndex = 18;
            this.FirmwareRevLabel.Text = "Firmware Revision";
            // 
            // FirmwareRevTextBox
            // 
            this.FirmwareRevTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.FirmwareRevTextBox.Location = new Point(966, 262);
            this.FirmwareRevTextBox.Margin = new Padding(4, 5, 4, 5);
            this.FirmwareRevTextBox.Name = "FirmwareRevTextBox";
            this.FirmwareRevTextBox.ReadOnly = true;
            this.FirmwareRevTextBox.Size = new Size(198, 26);
            this.FirmwareRevTextBox.TabIndex = 19;
            // 
            // ManufactureDateLabel
            // 
            this.ManufactureDateLabel.AutoSize = true;
            this.ManufactureDateLabel.Location = new Point(686, 35);
            this.ManufactureDateLabel.Margin = new Padding(4, 0, 4, 0);
            this.ManufactureDateLabel.Name = "ManufactureDateLabel";
            this.ManufactureDateLabel.Size = new Size(150, 20);
            this.ManufactureDateLabel.TabIndex = 12;
            this.ManufactureDateLabel.Text = "Manufacturing Date";
            // 
            // ManufactureDateTextBox
            // 
            this.ManufactureDateTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.ManufactureDateTextBox.Location = new Point(966, 31);
            this.ManufactureDateTextBox.Margin = new Padding(4, 5, 4, 5);
            this.ManufactureDateTextBox.Name = "ManufactureDateTextBox";
            this.ManufactureDateTextBox.ReadOnly = true;
            this.ManufactureDateTextBox.Size = new Size(198, 26);
            this.ManufactureDateTextBox.TabIndex = 13;
            // 
            // SaveToCsvButton
            // 
            this.SaveToCsvButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.SaveToCsvButton.Location = new Point(1020, 622);
            this.SaveToCsvButton.Margin = new Padding(4, 5, 4, 5);
            this.SaveToCsvButton.Name = "SaveToCsvButton";
            this.SaveToCsvButton.Size = new Size(150, 35);
            this.SaveToCsvButton.TabIndex = 22;
            this.SaveToCsvButton.Text = "Save To CSV";
            this.SaveToCsvButton.UseVisualStyleBackColor = true;
            this.SaveToCsvButton.Click += new EventHandler(this.SaveToCsvButton_Click);
            // 
            // PrintButton
            // 
            this.PrintButton.Location = new Point(842, 622);
            this.PrintButton.Margin = new Padding(4, 5, 4, 5);
            this.PrintButton.Name = "PrintButton";
            this.PrintButton.Size = new Size(150, 35);
            this.PrintButton.TabIndex = 23;
            this.PrintButton.Text = "Print";
            this.PrintButton.UseVisualStyleBackColor = true;
            this.PrintButton.Visible = false;
            // 
            // PcbTemperatureUnitLabel
            // 
            this.PcbTemperatureUnitLabel.AutoSize = true;
            this.PcbTemperatureUnitLabel.Location = new Point(450, 266);
            this.PcbTemperatureUnitLabel.Margin = new Padding(4, 0, 4, 0);
            this.PcbTemperatureUnitLabel.Name = "PcbTemperatureUnitLabel";
            this.PcbTemperatureUnitLabel.Size = new Size(25, 20);
            this.PcbTemperatureUnitLabel.TabIndex = 26;
            this.PcbTemperatureUnitLabel.Text = "°C";
            // 
            // InternalSensorTemperatureTextBox
            // 
            this.InternalSensorTemperatureTextBox.BackColor = Color.FromArgb(231, 231, 231);
            this.InternalSensorTemperatureTextBox.Location = new Point(274, 262);
            this.InternalSensorTemperatureTextBox.Margin = new Padding(4, 5, 4, 5);
            this.InternalSensorTemperatureTextBox.Name = "InternalSensorTemperatureTextBox";
            this.InternalSensorTemperatureTextBox.ReadOnly = true;
            this.InternalSensorTemperatureTextBox.Size = new Size(164, 26);
            this.InternalSensorTemperatureTextBox.TabIndex = 25;
            // 
            // InternalSensorTemperatureLabel
            // 
            this.InternalSensorTemperatureLabel.AutoSize = true;
            this.InternalSensorTemperatureLabel.Location = new Point(34, 266);
            this.InternalSensorTemperatureLabel.Margin = new Padding(4, 0, 4, 0);
            this.InternalSensorTemperatureLabel.Name = "InternalSensorTemperatureLabel";
            this.InternalSensorTemperatureLabel.Size = new Size(213, 20);
            this.InternalSensorTemperatureLabel.TabIndex = 24;
            this.InternalSensorTemperatureLabel.Text = "Internal Sensor Temperature";
            // 
            // TabHeartbeatTimer
            // 
            this.TabHeartbeatTimer.Interval = 1000;
            this.TabHeartbeatTimer.Tick += new EventHandler(this.TabHeartbeatTimer_Tick);
            // 
            // TabInfo
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1200, 692);
            this.Controls.Add(this.PcbTemperatureUnitLabel);
            this.Controls.Add(this.InternalSensorTemperatureTextBox);
            this.Controls.Add(this.InternalSensorTemperatureLabel);
            this.Controls.Add(this.PrintButton);
            this.Controls.Add(this.SaveToCsvButton);
            this.Controls.Add(this.FactoryCalibrationDateLabel);
            this.Controls.Add(this.FactoryCalibrationDateTextBox);
            this.Controls.Add(this.DissolvedGasCalibrationDateLabel);
            this.Controls.Add(this.DissolvedGasCalibrationDateTextBox);
            this.Controls.Add(this.ErrorStatusLabel);
            this.Controls.Add(this.ErrorStatusTextBox);
            this.Controls.Add(this.FirmwareRevLabel);
            this.Controls.Add(this.FirmwareRevTextBox);
            this.Controls.Add(this.ManufactureDateLabel);
            this.Controls.Add(this.ManufactureDateTextBox);
            this.Controls.Add(this.ProductSerialNumberLabel);
            this.Controls.Add(this.ProductSerialNumberTextBox);
            this.Controls.Add(this.SensorSerialNumberLabel);
            this.Controls.Add(this.SensorSerialNumberTextBox);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.StatusTextBox);
            this.Controls.Add(this.SensorBoardSerialNumberLabel);
            this.Controls.Add(this.SensorBoardSerialNumberTextBox);
            this.Controls.Add(this.ModelNumberLabel);
            this.Controls.Add(this.ModelNumberTextBox);
            this.Margin = new Padding(6, 8, 6, 8);
            this.Name = "TabInfo";
            this.Padding = new Padding(30, 31, 30, 31);
            this.Text = "Info";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Holds every exported value as text; its ToString output is the whole CSV body.
        /// </summary>
        public class TempSerializableInfoState
        {
            public string ModelNumber                   { get; set; }
            public string ProductSerialNumber           { get; set; }
            public string SensorBoardSerialNumber       { get; set; }
            public string ManufacturingDate             { get; set; }
            public string FactoryCalibrationDate        { get; set; }
            public string DissolvedGasCalibrationDate   { get; set; }
            public string FirmwareRevision              { get; set; }
            public string PcbTemperature                { get; set; }
            public string Status                        { get; set; }
            public string ErrorStatus                   { get; set; }
            public string OilType                       { get; set; }
            public string OperatingMode                 { get; set; }
            public string Owner                         { get; set; }
            public string Substation                    { get; set; }
            public string Transformer                   { get; set; }
            public string DeviceClock                   { get; set; }
            public string ModbusAddress                 { get; set; }
            public string BaudRate                      { get; set; }

            /// <summary>
            /// Emits one "Name,value" row per property, joined by "\n"; a null property gives an
            /// empty value, for example a null Owner yields "Owner,". Transformer is written before
            /// Substation, unlike the property order, and PcbTemperature is labelled
            /// PcbTemperatureCelsius.
            /// </summary>
            public override string ToString()
            {
                return  "ModelNumber,"                    + this.ModelNumber                  +
                        "\nProductSerialNumber,"           + this.ProductSerialNumber          +
                        "\nSensorBoardSerialNumber,"       + this.SensorBoardSerialNumber      +
                        "\nManufacturingDate,"             + this.ManufacturingDate            +
                        "\nFactoryCalibrationDate,"        + this.FactoryCalibrationDate       +
                        "\nDissolvedGasCalibrationDate,"   + this.DissolvedGasCalibrationDate  +
                        "\nFirmwareRevision,"              + this.FirmwareRevision             +
                        "\nPcbTemperatureCelsius,"         + this.PcbTemperature               +
                        "\nStatus,"                        + this.Status                       +
                        "\nErrorStatus,"                   + this.ErrorStatus                  +
                        "\nOilType,"                       + this.OilType                      +
                        "\nOperatingMode,"                 + this.OperatingMode                +
                        "\nOwner,"                         + this.Owner                        +
                        "\nTransformer,"                   + this.Transformer                  +
                        "\nSubstation,"                    + this.Substation                   +
                        "\nDeviceClock,"                   + this.DeviceClock                  +
                        "\nModbusAddress,"                 + this.ModbusAddress                +
                        "\nBaudRate,"                      + this.BaudRate
                    ;
            }
        }
    }
}
