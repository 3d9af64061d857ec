/*
 * Shows live readings from one connected device and can append them to a CSV log. OnConnected
 * subscribes a callback per reading and calls GetExternalTemperature as a probe to decide whether
 * the extra moisture and pressure panel is shown. Every callback ignores events whose sender is
 * not _currentDevice, and the text boxes are written only by these callbacks. While the tab is
 * visible and a device is connected, TabHeartbeatTimer ticks run RefreshFromDevice at most once
 * per pollFrequencyMs. Live logging writes one entry at start and then one per LiveLogTimer tick
 * until StopLiveLog runs.
 */
using static DortaRia.Utilities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DortaRia.Series5000;
using Ardalis.SmartEnum;
using log4net;

namespace DortaRia
{
    public class TabRealTime : TabForm, IConnectionListener<IGridscanDevice>
    {
        private static readonly ILog _log = LogManager.GetLogger("TabRealTime");

        /// <summary>
        /// Run in order by TryStartLiveLog after the first entry is written; nothing removes
        /// entries, so an action added twice runs twice.
        /// </summary>
        private readonly List<Action> _onLiveLogStartActions = new List<Action>();
        /// <summary>
        /// Run by every StopLiveLog call, including calls made when no log was running or when a
        /// start failed.
        /// </summary>
        private readonly List<Action> _onLiveLogStopActions = new List<Action>();

        /// <summary>
        /// Set by TryStartLiveLog; StopLiveLog clears it only when LiveLogTimer was running.
        /// </summary>
        private LiveLogger _liveLogger;
        /// <summary>
        /// The tick handler is async void and the timer keeps firing during awaits, so this flag
        /// stops a second refresh from starting while one is pending.
        /// </summary>
        private bool _awaitingHeartbeat;
        /// <summary>
        /// Starts at construction time, so the first refresh waits a full poll period. With 5000
        /// ms, a tick at 3 s returns early and a tick at 5.1 s refreshes.
        /// </summary>
        private DateTime lastRefreshUtc = DateTime.UtcNow;
        /// <summary>
        /// Milliseconds between refreshes. Zero or a negative value makes every tick that is not
        /// already awaiting refresh.
        /// </summary>
        private int pollFrequencyMs = 5000;
        /// <summary>
        /// Null while disconnected; the update callbacks compare the event sender against it.
        /// </summary>
        private IGridscanDevice _currentDevice;

        /// <summary>
        /// The timers are created with this container, so Dispose stops and disposes them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox LiquidTemperatureTextBox;
        private System.Windows.Forms.Label LiquidTemperatureLabel;
        private System.Windows.Forms.Label HydrogenPpmLabel;
        private System.Windows.Forms.TextBox HydrogenPpmTextBox;
        private System.Windows.Forms.Label HydrogenPpmUnitsLabel;
        private System.Windows.Forms.Label LiquidTemperatureUnitsLabel;
        private System.Windows.Forms.Label H2RocDayUnitsLabel;
        private System.Windows.Forms.Label H2RocDayLabel;
        private System.Windows.Forms.TextBox H2RocDayTextBox;
        private System.Windows.Forms.Label H2RocWeekUnitsLabel;
        private System.Windows.Forms.Label H2RocWeekLabel;
        private System.Windows.Forms.TextBox H2RocWeekTextBox;
        private System.Windows.Forms.Label H2RocMonthUnitsLabel;
        private System.Windows.Forms.Label H2RocMonthLabel;
        private System.Windows.Forms.TextBox H2RocMonthTextBox;
        private System.Windows.Forms.Panel H2RocPanel;
        private System.Windows.Forms.Label StatusLabel;
        private System.Windows.Forms.TextBox StatusTextBox;
        private System.Windows.Forms.Button EnableLiveCaptureButton;
        private System.Windows.Forms.Button DisableLiveCaptureButton;
        private System.Windows.Forms.Timer TabHeartbeatTimer;
        private System.Windows.Forms.Timer LiveLogTimer;
        private System.Windows.Forms.Panel Gen5PlusPanel;
        private System.Windows.Forms.Label MoisturePercentUnitsLabel;
        private System.Windows.Forms.TextBox MoisturePercentTextBox;
        private System.Windows.Forms.Label MoisturePercentLabel;
        private System.Windows.Forms.TextBox ExternalTemperatureTextBox;
        private System.Windows.Forms.Label PressureUnitsLabel;
        private System.Windows.Forms.Label ExternalTemperatureLabel;
        private System.Windows.Forms.Label PressureLabel;
        private System.Windows.Forms.Label ExternalTemperatureUnitsLabel;
        private System.Windows.Forms.TextBox PressureTextBox;
        private System.Windows.Forms.Label MoistureUnitsPpmLabel;
        private System.Windows.Forms.Label MoistureUnitsPctRhLabel;
        private System.Windows.Forms.TextBox MoisturePpmTextBox;
        private System.Windows.Forms.Label MoistureLabelPpm;

        public TabRealTime()
        {
            InitializeComponent();
        }

        #region TabForm ...

        /// <summary>
        /// Listeners are added on every connect. The optional readings are subscribed only if the
        /// probe succeeds. Any failure other than FeatureNotSupportedException is logged, and the
        /// panel is hidden in both cases.
        /// </summary>
        public async Task OnConnected(IGridscanDevice device)
        {
            _currentDevice = device;

            // Only direct children are enabled; controls inside the panels take effect through
            // their panel's Enabled state.
            foreach (Control control in Controls)
            {
                control.Enabled = true;
            }

            // A fresh connection has no log running, so only the enable button is usable.
            DisableLiveCaptureButton.Enabled = false;

            _currentDevice.AddListener_HydrogenPpm(OnHydrogenPpmUpdated);
            _currentDevice.AddListener_OilTemperature(OnOilTemperatureUpdated, true);
            _currentDevice.AddListener_Status(OnStatusUpdated, true);

            try
            {
                // The result is discarded; the call only tests whether the device answers this
                // request.
                await _currentDevice.GetExternalTemperature();
                Gen5PlusPanel.Visible = true;

                _currentDevice.AddListener_MoisturePercent(OnMoisturePercentUpdated, true);
                _currentDevice.AddListener_WaterContent(OnWaterContentUpdated, true);
                _currentDevice.AddListener_Pressure(OnPressureUpdated, true);
                _currentDevice.AddListener_PressureUnit(OnPressureUnitUpdated, true);
            }
            catch (FeatureNotSupportedException)
            {
                Gen5PlusPanel.Visible = false;
            }
            catch (Exception e)
            {
                _log.Error("Error in OnConnected()", e);
                Gen5PlusPanel.Visible = false;
            }

            // Starts only if the tab is currently visible; OnTabShow covers the case where it is
            // shown later.
            TryStartHeartbeat();
        }

        public void OnDisconnected(IGridscanDevice device)
        {
            // A disconnect from any device other than the current one changes nothing.
            if (_currentDevice == device) // (the tab being disposed has a disconnected device)
            {
                foreach (Control control in Controls)
                {
                    control.Enabled = false;
                }
                Gen5PlusPanel.Visible = false;
                EnableLiveCaptureButton.Enabled = false;
                HydrogenPpmTextBox.Text = string.Empty;
                LiquidTemperatureTextBox.Text = string.Empty;
                StatusTextBox.Text = string.Empty;

                // Cleared before StopLiveLog so that it leaves the enable button off.
                _currentDevice = null;

                StopHeartbeat();
                StopLiveLog();
            }
        }

        /// <summary>
        /// Each request has its own try so that one failing reading does not skip the rest. The
        /// four optional readings follow the panel visibility chosen in OnConnected.
        /// </summary>
        public async Task RefreshFromDevice()
        {
            if (_currentDevice == null) return;

            try
            {
                await _currentDevice.GetHydrogenPpm();
            }
            catch (Exception e)
            {
                _log.Error("Error in GetHydrogenPpm()", e);
            }

            try
            {
                await _currentDevice.GetOilTemperature();
            }
            catch (Exception e)
            {
                _log.Error("Error in GetOilTemperature()", e);
            }

            try
            {
                await _currentDevice.GetStatus();
            }
            catch (Exception e)
            {
                _log.Error("Error in GetStatus()", e);
            }

            if (Gen5PlusPanel.Visible)
            {
                try 
                { 
                    await _currentDevice.GetMoisturePercent(); 
                }
                catch (Exception e)
                {
                    _log.Error("Error in GetMoisturePercent()", e);
                }

                try 
                { 
                    await _currentDevice.GetWaterContent(); 
                }
                catch (Exception e)
                {
                    _log.Error("Error in GetWaterContent()", e);
                }

                try 
                { 
                    await _currentDevice.GetPressureUnit(); 
                }
                catch (Exception e)
                {
                    _log.Error("Error in GetPressureUnit()", e);
                }

                try 
                { 
                    await _currentDevice.GetPressure(); 
                }
                catch (Exception e)
                {
                    _log.Error("Error in GetPressure()", e);
                }
            }

            // Set even when every request failed, so failures wait a full poll period before the
            // next attempt.
            lastRefreshUtc = DateTime.UtcNow;
        }

        public void AddListener_LiveLogStart(Action a)
        {
            _onLiveLogStartActions.Add(a);
        }

        public void AddListener_LiveLogStop(Action a)
        {
            _onLiveLogStopActions.Add(a);
        }

        /// <summary>
        /// Not validated; the next heartbeat tick compares against the new value.
        /// </summary>
        public void SetPollFrequency(int frequency)
        {
            _log.Info($"Realtime Tab - Set poll frequency to {frequency} ms.");
            pollFrequencyMs = frequency;
        }

        public void SetLiveLogPollCount(int count)
        {
            // Values below 1 are not logged.
            if (count >= 1) _log.Info($"Realtime Tab - livelog ratio to 1:{count}");
        }

        #endregion

        #region Heartbeat ...

        protected override void OnTabShow()
        {
            TryStartHeartbeat();
        }

        protected override void OnTabHide()
        {
            StopHeartbeat();
        }

        /// <summary>
        /// Both conditions are needed: a hidden tab or a missing device keeps the timer off. The
        /// Enabled check avoids restarting a running timer.
        /// </summary>
        private void TryStartHeartbeat()
        {
            if (TabIsVisible && _currentDevice != null)
            {
                if (!TabHeartbeatTimer.Enabled)
                {
                    TabHeartbeatTimer.Start();
                }
            }
        }

        private void StopHeartbeat()
        {
            if (TabHeartbeatTimer.Enabled)
            {
                TabHeartbeatTimer.Stop();
            }
        }

        #endregion

        #region Update UI ...

        private void OnHydrogenPpmUpdated(object sender, uint ppm)
        {
            // Drops late events from a device that has since been disconnected or replaced.
            if (sender != _currentDevice) return;

            HydrogenPpmTextBox.Text = string.Empty + ppm;
        }

        private void OnOilTemperatureUpdated(object sender, ushort oilTemperature)
        {
            if (sender != _currentDevice) return;

            LiquidTemperatureTextBox.Text =
                string.Empty + Series5000.TemperatureToDouble(oilTemperature);
        }

        private void OnMoisturePercentUpdated(object sender, float moisturePercent)
        {
            if (sender != _currentDevice) return;

            // Two decimals, so 45.678 shows as 45.68.
            MoisturePercentTextBox.Text = string.Empty + Math.Round(moisturePercent, 2);
        }

        private void OnWaterContentUpdated(object sender, ushort waterContent)
        {
            if (sender != _currentDevice) return;

            MoisturePpmTextBox.Text = string.Empty + waterContent;
        }

        private void OnPressureUpdated(object sender, float pressure)
        {
            if (sender != _currentDevice) return;

            // Three decimals, so 1.01325 shows as 1.013.
            PressureTextBox.Text = string.Empty + Math.Round(pressure, 3);
        }

        private void OnPressureUnitUpdated(object sender, PressureUnit unit)
        {
            if (sender != _currentDevice) return;

            // An unknown value leaves the label unchanged, so it keeps its previous text or the
            // designer default.
            if (SmartEnum<PressureUnit, int>.TryFromValue(unit, out var result))
            {
                PressureUnitsLabel.Text = result.Text;
            }
        }

        private void OnStatusUpdated(object sender, Series5000.Status status)
        {
            if (sender != _currentDevice) return;

            StatusTextBox.Text = status.ToString();
        }

        #endregion

        #region Refresh on tick ...

        /// <summary>
        /// With no Interval set in the designer, this timer ticks at the Windows Forms default of
        /// 100 ms. Most ticks therefore return early, and the elapsed-time check below sets the
        /// real cadence.
        /// </summary>
        private async void TabHeartbeatTimer_Tick(object sender, EventArgs e)
        {
            if (_awaitingHeartbeat || _currentDevice == null)
            {
                return;
            }

            // Only refresh on an agreed upon cadence; otherwise just let the ticks pass (but don't overlap)
            if ((DateTime.UtcNow - lastRefreshUtc).TotalMilliseconds < pollFrequencyMs)
            {
                return;
            }

            // Set before the await so that ticks arriving during the refresh return at the first
            // check.
            _awaitingHeartbeat = true;

            await RefreshFromDevice();

            _awaitingHeartbeat = false;
        }

        #endregion

        #region Live Log ...

        private async void EnableLiveCaptureButton_Click(object sender, EventArgs e)
        {
            // OverwritePrompt is off, so choosing an existing file raises no warning, in line with
            // the dialog title about appending.
            var saveFileDialog = new SaveFileDialog()
            {
                Filter = "CSV|*.csv",
                Title = "Select or create a log to append logged data",
                DefaultExt = "csv",
                OverwritePrompt = false
            };
            var now = DateTime.Now;
            // Month and day are not zero-padded, so single-digit values give shorter names.
            saveFileDialog.FileName = $"{now.Year}-{now.Month}-{now.Day}";
            
            var fileNameChosen = saveFileDialog.ShowDialog();

            if (fileNameChosen == DialogResult.OK && saveFileDialog.FileName != string.Empty)
            {
                try
                {
                    // Both buttons are disabled while starting so that a second click cannot begin
                    // another log. A successful start re-enables the disable button, and
                    // StopLiveLog restores the enable button.
                    DisableLiveCaptureButton.Enabled = false;
                    EnableLiveCaptureButton.Enabled = false;

                    await TryStartLiveLog(saveFileDialog.FileName);
                }
                catch (System.IO.IOException)
                {
                    // Might have a bad file name...
                    StopLiveLog();
                }
            }
        }

        private void DisableLiveCaptureButton_Click(object sender, EventArgs e)
        {
            StopLiveLog();
        }

        /// <summary>
        /// Does nothing without a device or while a log is already running. The first entry is
        /// written before the timer starts, so a file or device error surfaces here. Start actions
        /// run only after that write succeeds; any failure is logged and routed through
        /// StopLiveLog.
        /// </summary>
        private async Task TryStartLiveLog(string targetFileName)
        {
            if (_currentDevice != null)
            {
                if (!LiveLogTimer.Enabled)
                {
                    try
                    {
                        _liveLogger = new LiveLogger(_currentDevice, targetFileName);
                        await _liveLogger.WriteEntry();

                        foreach (var a in _onLiveLogStartActions)
                        {
                            a();
                        }

                        LiveLogTimer.Start();
                        EnableLiveCaptureButton.Enabled = false;
                        DisableLiveCaptureButton.Enabled = true;
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Error starting live log.", ex);
                        StopLiveLog();
                    }
                }
            }
        }

        private void StopLiveLog()
        {
            // _liveLogger is dropped only when the timer was running; the stop actions and button
            // reset below run on every call.
            if (LiveLogTimer.Enabled)
            {
                _liveLogger = null;

                LiveLogTimer.Stop();
            }

            foreach(var a in _onLiveLogStopActions)
            {
                a();
            }

            // Reset to off first and re-enabled only with a connected device, because a
            // disconnected tab keeps every control disabled.
            EnableLiveCaptureButton.Enabled = false;
            if (_currentDevice != null) EnableLiveCaptureButton.Enabled = true; // Everything is disabled if disconnected

            DisableLiveCaptureButton.Enabled = false;
        }

        /// <summary>
        /// Fires every 10000 ms. A null logger stops logging, and a tick is skipped while the
        /// previous write is still running, so entries never overlap.
        /// </summary>
        private async void LiveLogTimer_Tick(object sender, EventArgs e)
        {
            if (_liveLogger == null)
            {
                StopLiveLog();
            }
            else if (!_liveLogger.IsWritingEntry())
            {
                try
                {
                    await _liveLogger.WriteEntry();
                }
                catch (Exception ex)
                {
                    // That row is lost; the next tick writes again.
                    _log.Error("Error writing live log entry.", ex);
                }
            }
        }

        #endregion

        #region Designer ...

        /// <summary>
        /// Disposing components also disposes both timers created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// H2RocPanel starts hidden, and no code shown makes it visible. Gen5PlusPanel starts
        /// visible until OnConnected or OnDisconnected sets it. Only LiveLogTimer gets an explicit
        /// interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.StatusTextBox = new System.Windows.Forms.TextBox();
            this.H2RocPanel = new System.Windows.Forms.Panel();
            this.H2RocDayUnitsLabel = new System.Windows.Forms.Label();
            this.H2RocDayTextBox = new System.Windows.Forms.TextBox();
            this.H2RocDayLabel = new System.Windows.Forms.Label();
            this.H2RocWeekTextBox = new System.Windows.Forms.TextBox();
            this.H2RocMonthUnitsLabel = new System.Windows.Forms.Label();
            this.H2RocWeekLabel = new System.Windows.Forms.Label();
            this.H2RocMonthLabel = new System.Windows.Forms.Label();
            this.H2RocWeekUnitsLabel = new System.Windows.Forms.Label();
            this.H2RocMonthTextBox = new System.Windows.Forms.TextBox();
            this.LiquidTemperatureUnitsLabel = new System.Windows.Forms.Label();
            this.HydrogenPpmUnitsLabel = new System.Windows.Forms.Label();
            this.LiquidTemperatureTextBox = new System.Windows.Forms.TextBox();
            this.LiquidTemperatureLabel = new System.Windows.Forms.Label();
            this.HydrogenPpmLabel = new System.Windows.Forms.Label();
            this.HydrogenPpmTextBox = new System.Windows.Forms.TextBox();
            this.EnableLiveCaptureButton = new System.Windows.Forms.Button();
            this.DisableLiveCaptureButton = new System.Windows.Forms.Button();
            this.TabHeartbeatTimer = new System.Windows.Forms.Timer(this.components);
            this.LiveLogTimer = new System.Windows.Forms.Timer(this.components);
            this.Gen5PlusPanel = new System.Windows.Forms.Panel();
            this.MoistureUnitsPpmLabel = new System.Windows.Forms.Label();
            this.MoistureUnitsPctRhLabel = new System.Windows.Forms.Label();
            this.MoisturePercentUnitsLabel = new System.Windows.Forms.Label();
            this.MoisturePpmTextBox = new System.Windows.Forms.TextBox();
            this.MoisturePercentTextBox = new System.Windows.Forms.TextBox();
            this.MoistureLabelPpm = new System.Windows.Forms.Label();
            this.MoisturePercentLabel = new System.Windows.Forms.Label();
            this.ExternalTemperatureTextBox = new System.Windows.Forms.TextBox();
            this.PressureUnitsLabel = new System.Windows.Forms.Label();
            this.ExternalTemperatureLabel = new System.Windows.Forms.Label();
            this.PressureLabel = new System.Windows.Forms.Label();
            this.ExternalTemperatureUnitsLabel = new System.Windows.Forms.Label();
            this.PressureTextBox = new System.Windows.Forms.TextBox();
            this.H2RocPanel.SuspendLayout();
            this.Gen5PlusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.Location = new System.Drawing.Point(48, 183);
            this.StatusLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(56, 20);
            this.StatusLabel.TabIndex = 58;
            this.StatusLabel.Text = "Status";
            // 
            // StatusTextBox
            // 
            this.StatusTextBox.BackColor = System.Drawing.Color.FromArgb(231, 231, 231);
            this.StatusTextBox.Location = new System.Drawing.Point(70, 208);
            this.StatusTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.StatusTextBox.Multiline = true;
            this.StatusTextBox.Name = "StatusTextBox";
            this.StatusTextBox.ReadOnly = true;
            this.StatusTextBox.Size = new System.Drawing.Size(379, 164);
            this.StatusTextBox.TabIndex = 59;
            // 
            // H2RocPanel
            // 
            this.H2RocPanel.Controls.Add(this.H2RocDayUnitsLabel);
            this.H2RocPanel.Controls.Add(this.H2RocDayTextBox);
            this.H2RocPanel.Controls.Add(this.H2RocDayLabel);
            this.H2RocPanel.Controls.Add(this.H2RocWeekTextBox);
            this.H2RocPanel.Controls.Add(this.H2RocMonthUnitsLabel);
            this.H2RocPanel.Controls.Add(this.H2RocWeekLabel);
            this.H2RocPanel.Controls.Add(this.H2RocMonthLabel);
            this.H2RocPanel.Controls.Add(this.H2RocWeekUnitsLabel);
            this.H2RocPanel.Controls.Add(this.H2RocMonthTextBox);
            this.H2RocPanel.Location = new System.Drawing.Point(681, 451);
            this.H2RocPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.H2RocPanel.Name = "H2RocPanel";
            this.H2RocPanel.Size = new System.Drawing.Size(484, 206);
            this.H2RocPanel.TabIndex = 56;
            this.H2RocPanel.Visible = false;
            // 
            // H2RocDayUnitsLabel
            // 
            this.H2RocDayUnitsLabel.AutoSize = true;
            this.H2RocDayUnitsLabel.Location = new System.Drawing.Point(410, 25);
            this.H2RocDayUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.H2RocDayUnitsLabel.Name = "H2RocDayUnitsLabel";
            this.H2RocDayUnitsLabel.Size = new System.Drawing.Size(40, 20);
            this.H2RocDayUnitsLabel.TabIndex = 46;
            this.H2RocDayUnitsLabel.Text = "ppm";
            // 
            // H2RocDayTextBox
            // 
            this.H2RocDayTextBox.BackColor = System.Drawing.Color.White;
            this.H2RocDayTextBox.Location = new System.Drawing.Point(250, 20);
            this.H2RocDayTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.H2RocDayTextBox.Name = "H2RocDayTextBox";
            this.H2RocDayTextBox.ReadOnly = true;
            this.H2RocDayTextBox.Size = new System.Drawing.Size(148, 26);
            this.H2RocDayTextBox.TabIndex = 44;
            // 
            // H2RocDayLabel
            // 
            this.H2RocDayLabel.AutoSize = true;
            this.H2RocDayLabel.Location = new System.Drawing.Point(26, 28);
            this.H2RocDayLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.H2RocDayLabel.Name = "H2RocDayLabel";
            this.H2RocDayLabel.Size = new System.Drawing.Size(184, 20);
            this.H2RocDayLabel.TabIndex = 45;
            this.H2RocDayLabel.Text = "H2 Rate of Change / day";
            // 
            // H2RocWeekTextBox
            // 
            this.H2RocWeekTextBox.BackColor = System.Drawing.Color.White;
            this.H2RocWeekTextBox.Location = new System.Drawing.Point(250, 91);
            this.H2RocWeekTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.H2RocWeekTextBox.Name = "H2RocWeekTextBox";
            this.H2RocWeekTextBox.ReadOnly = true;
            this.H2RocWeekTextBox.Size = new System.Drawing.Size(148, 26);
            this.H2RocWeekTextBox.TabIndex = 47;
            // 
            // H2RocMonthUnitsLabel
            // 
            this.H2RocMonthUnitsLabel.AutoSize = true;
            this.H2RocMonthUnitsLabel.Location = new System.Drawing.Point(410, 166);
            this.H2RocMonthUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.H2RocMonthUnitsLabel.Name = "H2RocMonthUnitsLabel";
            this.H2RocMonthUnitsLabel.Size = new System.Drawing.Size(40, 20);
            this.H2RocMonthUnitsLabel.TabIndex = 52;
            this.H2RocMonthUnitsLabel.Text = "ppm";
            // 
            // H2RocWeekLabel
            // 
            this.H2RocWeekLabel.AutoSize = true;
            this.H2RocWeekLabel.Location = new System.Drawing.Point(26, 98);
            this.H2RocWeekLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.H2RocWeekLabel.Name = "H2RocWeekLabel";
            this.H2RocWeekLabel.Size = new System.Drawing.Size(196, 20);
            this.H2RocWeekLabel.TabIndex = 48;
            this.H2RocWeekLabel.Text = "H2 Rate of Change / week";
            // 
            // H2RocMonthLabel
            // 
            this.H2RocMonthLabel.AutoSize = true;
            this.H2RocMonthLabel.Location = new System.Drawing.Point(26, 169);
            this.H2RocMonthLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.H2RocMonthLabel.Name = "H2RocMonthLabel";
            this.H2RocMonthLabel.Size = new System.Drawing.Size(204, 20);
            this.H2RocMonthLabel.TabIndex = 51;
            this.H2RocMonthLabel.Text = "H2 Rate of Change / month";
            // 
            // H2RocWeekUnitsLabel
            // 
            this.H2RocWeekUnitsLabel.AutoSize = true;
            this.H2RocWeekUnitsLabel.Location = new System.Drawing.Point(410, 95);
            this.H2RocWeekUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.H2RocWeekUnitsLabel.Name = "H2RocWeekUnitsLabel";
            this.H2RocWeekUnitsLabel.Size = new System.Drawing.Size(40, 20);
            this.H2RocWeekUnitsLabel.TabIndex = 49;
            this.H2RocWeekUnitsLabel.Text = "ppm";
            // 
            // H2RocMonthTextBox
            // 
            this.H2RocMonthTextBox.BackColor = System.Drawing.Color.White;
            this.H2RocMonthTextBox.Location = new System.Drawing.Point(250, 162);
            this.H2RocMonthTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.H2RocMonthTextBox.Name = "H2RocMonthTextBox";
            this.H2RocMonthTextBox.ReadOnly = true;
            this.H2RocMonthTextBox.Size = new System.Drawing.Size(148, 26);
            this.H2RocMonthTextBox.TabIndex = 50;
            // 
            // LiquidTemperatureUnitsLabel
            // 
            this.LiquidTemperatureUnitsLabel.AutoSize = true;
            this.LiquidTemperatureUnitsLabel.Location = new System.Drawing.Point(454, 106);
            this.LiquidTemperatureUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LiquidTemperatureUnitsLabel.Name = "LiquidTemperatureUnitsLabel";
            this.LiquidTemperatureUnitsLabel.Size = new System.Drawing.Size(25, 20);
            this.LiquidTemperatureUnitsLabel.TabIndex = 5;
            this.LiquidTemperatureUnitsLabel.Text = "°C";
            // 
            // HydrogenPpmUnitsLabel
            // 
            this.HydrogenPpmUnitsLabel.AutoSize = true;
            this.HydrogenPpmUnitsLabel.Location = new System.Drawing.Point(454, 35);
            this.HydrogenPpmUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.HydrogenPpmUnitsLabel.Name = "HydrogenPpmUnitsLabel";
            this.HydrogenPpmUnitsLabel.Size = new System.Drawing.Size(40, 20);
            this.HydrogenPpmUnitsLabel.TabIndex = 2;
            this.HydrogenPpmUnitsLabel.Text = "ppm";
            // 
            // LiquidTemperatureTextBox
            // 
            this.LiquidTemperatureTextBox.BackColor = System.Drawing.Color.FromArgb(231, 231, 231);
            this.LiquidTemperatureTextBox.Location = new System.Drawing.Point(302, 102);
            this.LiquidTemperatureTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.LiquidTemperatureTextBox.Name = "LiquidTemperatureTextBox";
            this.LiquidTemperatureTextBox.ReadOnly = true;
            this.LiquidTemperatureTextBox.Size = new System.Drawing.Size(148, 26);
            this.LiquidTemperatureTextBox.TabIndex = 4;
            // 
            // LiquidTemperatureLabel
            // 
            this.LiquidTemperatureLabel.AutoSize = true;
            this.LiquidTemperatureLabel.Location = new System.Drawing.Point(48, 106);
            this.LiquidTemperatureLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LiquidTemperatureLabel.Name = "LiquidTemperatureLabel";
            this.LiquidTemperatureLabel.Size = new System.Drawing.Size(146, 20);
            this.LiquidTemperatureLabel.TabIndex = 3;
            this.LiquidTemperatureLabel.Text = "Liquid Temperature";
            // 
            // HydrogenPpmLabel
            // 
            this.HydrogenPpmLabel.AutoSize = true;
            this.HydrogenPpmLabel.Location = new System.Drawing.Point(48, 35);
            this.HydrogenPpmLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.HydrogenPpmLabel.Name = "HydrogenPpmLabel";
            this.HydrogenPpmLabel.Size = new System.Drawing.Size(78, 20);
            this.HydrogenPpmLabel.TabIndex = 0;
            this.HydrogenPpmLabel.Text = "Hydrogen";
            // 
            // HydrogenPpmTextBox
            // 
            this.HydrogenPpmTextBox.BackColor = System.Drawing.Color.FromArgb(231, 231, 231);
            this.HydrogenPpmTextBox.Location = new System.Drawing.Point(302, 31);
            this.HydrogenPpmTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.HydrogenPpmTextBox.Name = "HydrogenPpmTextBox";
            this.HydrogenPpmTextBox.ReadOnly = true;
            this.HydrogenPpmTextBox.Size = new System.Drawing.Size(148, 26);
            this.HydrogenPpmTextBox.TabIndex = 1;
            // 
            // EnableLiveCaptureButton
            // 
            this.EnableLiveCaptureButton.Location = new System.Drawing.Point(722, 31);
            this.EnableLiveCaptureButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.EnableLiveCaptureButton.Name = "EnableLiveCaptureButton";
            this.EnableLiveCaptureButton.Size = new System.Drawing.Size(204, 35);
            this.EnableLiveCaptureButton.TabIndex = 60;
            this.EnableLiveCaptureButton.Text = "Enable Live Capture";
            this.EnableLiveCaptureButton.UseVisualStyleBackColor = true;
            this.EnableLiveCaptureButton.Click += new System.EventHandler(this.EnableLiveCaptureButton_Click);
            // 
            // DisableLiveCaptureButton
            // 
            this.DisableLiveCaptureButton.Location = new System.Drawing.Point(962, 31);
            this.DisableLiveCaptureButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DisableLiveCaptureButton.Name = "DisableLiveCaptureButton";
            this.DisableLiveCaptureButton.Size = new System.Drawing.Size(204, 35);
            this.DisableLiveCaptureButton.TabIndex = 61;
            this.DisableLiveCaptureButton.Text = "Disable Live Capture";
            this.DisableLiveCaptureButton.UseVisualStyleBackColor = true;
            this.DisableLiveCaptureButton.Click += new System.EventHandler(this.DisableLiveCaptureButton_Click);
            // 
            // TabHeartbeatTimer
            // 
            this.TabHeartbeatTimer.Tick += new System.EventHandler(this.TabHeartbeatTimer_Tick);
            // 
            // LiveLogTimer
            // 
            this.LiveLogTimer.Interval = 10000;
            this.LiveLogTimer.Tick += new System.EventHandler(this.LiveLogTimer_Tick);
            // 
            // Gen5PlusPanel
            // 
            this.Gen5PlusPanel.Controls.Add(this.MoistureUnitsPpmLabel);
            this.Gen5PlusPanel.Controls.Add(this.MoistureUnitsPctRhLabel);
            this.Gen5PlusPanel.Controls.Add(this.MoisturePercentUnitsLabel);
            this.Gen5PlusPanel.Controls.Add(this.MoisturePpmTextBox);
            this.Gen5PlusPanel.Controls.Add(this.MoisturePercentTextBox);
            this.Gen5PlusPanel.Controls.Add(this.MoistureLabelPpm);
            this.Gen5PlusPanel.Controls.Add(this.MoisturePercentLabel);
            this.Gen5PlusPanel.Controls.Add(this.ExternalTemperatureTextBox);
            this.Gen5PlusPanel.Controls.Add(this.PressureUnitsLabel);
            this.Gen5PlusPanel.Controls.Add(this.ExternalTemperatureLabel);
            this.Gen5PlusPanel.Controls.Add(this.PressureLabel);
            this.Gen5PlusPanel.Controls.Add(this.ExternalTemperatureUnitsLabel);
            this.Gen5PlusPanel.Controls.Add(this.PressureTextBox);
            this.Gen5PlusPanel.Location = new System.Drawing.Point(34, 417);
            this.Gen5PlusPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Gen5PlusPanel.Name = "Gen5PlusPanel";
            this.Gen5PlusPanel.Size = new System.Drawing.Size(442, 189);
            this.Gen5PlusPanel.TabIndex = 62;
            // 
            // MoistureUnitsPpmLabel
            // 
            this.MoistureUnitsPpmLabel.AutoSize = true;
            this.MoistureUnitsPpmLabel.Location = new System.Drawing.Point(369, 84);
            this.MoistureUnitsPpmLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.MoistureUnitsPpmLabel.Name = "MoistureUnitsPpmLabel";
            this.MoistureUnitsPpmLabel.Size = new System.Drawing.Size(42, 20);
            this.MoistureUnitsPpmLabel.TabIndex = 46;
            this.MoistureUnitsPpmLabel.Text = "PPM";
            this.MoistureUnitsPpmLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // MoistureUnitsPctRhLabel
            // 
            this.MoistureUnitsPctRhLabel.AutoSize = true;
            this.MoistureUnitsPctRhLabel.Location = new System.Drawing.Point(369, 28);
            this.MoistureUnitsPctRhLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.MoistureUnitsPctRhLabel.Name = "MoistureUnitsPctRhLabel";
            this.MoistureUnitsPctRhLabel.Size = new System.Drawing.Size(47, 20);
            this.MoistureUnitsPctRhLabel.TabIndex = 46;
            this.MoistureUnitsPctRhLabel.Text = "%RH";
            this.MoistureUnitsPctRhLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // MoisturePercentUnitsLabel
            // 
            this.MoisturePercentUnitsLabel.AutoSize = true;
            this.MoisturePercentUnitsLabel.Location = new System.Drawing.Point(369, 28);
            this.MoisturePercentUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.MoisturePercentUnitsLabel.Name = "MoisturePercentUnitsLabel";
            this.MoisturePercentUnitsLabel.Size = new System.Drawing.Size(47, 20);
            this.MoisturePercentUnitsLabel.TabIndex = 46;
            this.MoisturePercentUnitsLabel.Text = "%RH";
            this.MoisturePercentUnitsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // MoisturePpmTextBox
            // 
            this.MoisturePpmTextBox.BackColor = System.Drawing.Color.FromArgb(231, 231, 231);
            this.MoisturePpmTextBox.Location = new System.Drawing.Point(253, 78);
            this.MoisturePpmTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MoisturePpmTextBox.Name = "MoisturePpmTextBox";
            this.MoisturePpmTextBox.ReadOnly = true;
            this.MoisturePpmTextBox.Size = new System.Drawing.Size(108, 26);
            this.MoisturePpmTextBox.TabIndex = 44;
            // 
            // MoisturePercentTextBox
            // 
            this.MoisturePercentTextBox.BackColor = System.Drawing.Color.FromArgb(231, 231, 231);
            this.MoisturePercentTextBox.Location = new System.Drawing.Point(250, 20);
            this.MoisturePercentTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MoisturePercentTextBox.Name = "MoisturePercentTextBox";
            this.MoisturePercentTextBox.ReadOnly = true;
            this.MoisturePercentTextBox.Size = new System.Drawing.Size(108, 26);
            this.MoisturePercentTextBox.TabIndex = 44;
            // 
            // MoistureLabelPpm
            // 
            this.MoistureLabelPpm.AutoSize = true;
            this.MoistureLabelPpm.Location = new System.Drawing.Point(26, 84);
            this.MoistureLabelPpm.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.MoistureLabelPpm.Name = "MoistureLabelPpm";
            this.MoistureLabelPpm.Size = new System.Drawing.Size(70, 20);
            this.MoistureLabelPpm.TabIndex = 45;
            this.MoistureLabelPpm.Text = "Moisture";
            // 
            // MoisturePercentLabel
            // 
            this.MoisturePercentLabel.AutoSize = true;
            this.MoisturePercentLabel.Location = new System.Drawing.Point(26, 28);
            this.MoisturePercentLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.MoisturePercentLabel.Name = "MoisturePercentLabel";
            this.MoisturePercentLabel.Size = new System.Drawing.Size(70, 20);
            this.MoisturePercentLabel.TabIndex = 45;
            this.MoisturePercentLabel.Text = "Moisture";
            // 
            // ExternalTemperatureTextBox
            // 
            this.ExternalTemperatureTextBox.AcceptsReturn = true;
            this.ExternalTemperatureTextBox.BackColor = System.Drawing.Color.FromArgb(231, 231, 231);
            this.ExternalTemperatureTextBox.Location = new System.Drawing.Point(250, 213);
            this.ExternalTemperatureTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ExternalTemperatureTextBox.Name = "ExternalTemperatureTextBox";
            this.ExternalTemperatureTextBox.ReadOnly = true;
            this.ExternalTemperatureTextBox.Size = new System.Drawing.Size(108, 26);
            this.ExternalTemperatureTextBox.TabIndex = 47;
            // 
            // PressureUnitsLabel
            // 
            this.PressureUnitsLabel.AutoSize = true;
            this.PressureUnitsLabel.Location = new System.Drawing.Point(369, 145);
            this.PressureUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.PressureUnitsLabel.Name = "PressureUnitsLabel";
            this.PressureUnitsLabel.Size = new System.Drawing.Size(42, 20);
            this.PressureUnitsLabel.TabIndex = 52;
            this.PressureUnitsLabel.Text = "ATM";
            // 
            // ExternalTemperatureLabel
            // 
            this.ExternalTemperatureLabel.AutoSize = true;
            this.ExternalTemperatureLabel.Location = new System.Drawing.Point(26, 220);
            this.ExternalTemperatureLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ExternalTemperatureLabel.Name = "ExternalTemperatureLabel";
            this.ExternalTemperatureLabel.Size = new System.Drawing.Size(162, 20);
            this.ExternalTemperatureLabel.TabIndex = 48;
            this.ExternalTemperatureLabel.Text = "External Temperature";
            // 
            // PressureLabel
            // 
            this.PressureLabel.AutoSize = true;
            this.PressureLabel.Location = new System.Drawing.Point(26, 145);
            this.PressureLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.PressureLabel.Name = "PressureLabel";
            this.PressureLabel.Size = new System.Drawing.Size(72, 20);
            this.PressureLabel.TabIndex = 51;
            this.PressureLabel.Text = "Pressure";
            // 
            // ExternalTemperatureUnitsLabel
            // 
            this.ExternalTemperatureUnitsLabel.AutoSize = true;
            this.ExternalTemperatureUnitsLabel.Location = new System.Drawing.Point(369, 220);
            this.ExternalTemperatureUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ExternalTemperatureUnitsLabel.Name = "ExternalTemperatureUnitsLabel";
            this.ExternalTemperatureUnitsLabel.Size = new System.Drawing.Size(25, 20);
            this.ExternalTemperatureUnitsLabel.TabIndex = 49;
            this.ExternalTemperatureUnitsLabel.Text = "°C";
            // 
            // PressureTextBox
            // 
            this.PressureTextBox.BackColor = System.Drawing.Color.FromArgb(231, 231, 231);
            this.PressureTextBox.Location = new System.Drawing.Point(250, 138);
            this.PressureTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.PressureTextBox.Name = "PressureTextBox";
            this.PressureTextBox.ReadOnly = true;
            this.PressureTextBox.Size = new System.Drawing.Size(108, 26);
            this.PressureTextBox.TabIndex = 50;
            // 
            // TabRealTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 692);
            this.Controls.Add(this.Gen5PlusPanel);
            this.Controls.Add(this.DisableLiveCaptureButton);
            this.Controls.Add(this.EnableLiveCaptureButton);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.StatusTextBox);
            this.Controls.Add(this.H2RocPanel);
            this.Controls.Add(this.LiquidTemperatureUnitsLabel);
            this.Controls.Add(this.HydrogenPpmUnitsLabel);
            this.Controls.Add(this.LiquidTemperatureTextBox);
            this.Controls.Add(this.LiquidTemperatureLabel);
            this.Controls.Add(this.HydrogenPpmLabel);
            this.Controls.Add(this.HydrogenPpmTextBox);
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.Name = "TabRealTime";
            this.Padding = new System.Windows.Forms.Padding(30, 31, 30, 31);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Realtime";
            this.H2RocPanel.ResumeLayout(false);
            this.H2RocPanel.PerformLayout();
            this.Gen5PlusPanel.ResumeLayout(false);
            this.Gen5PlusPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
