/*
 * Builds a serial or TCP channel from the user's choices and probes a Modbus RTU or DNP3 device
 * over it. On success it keeps that device as CurrentDevice and relays connect and disconnect
 * events to registered listeners. A Connect click disables the controls, makes the channel and
 * calls AttemptConnection, which opens the channel and sends one request. It then hooks the
 * device's disposal callback and calls OnConnected. OnDisconnected undoes this: it notifies
 * listeners, restores the controls, then clears and disposes the device. A separate handler runs a
 * hand-stepped DNP3 reset-and-read exchange on a raw serial port and only logs what comes back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;

namespace DortaRia
{
    /// <summary>
    /// It is itself a connection listener, so its connect paths call its own OnConnected, which
    /// then fans the event out to _subscribers.
    /// </summary>
    public class TabConnect : TabForm, IConnectionListener<IGridscanDevice>
    {
        /// <summary>
        /// Same value as item index 2 of BaudRateComboBox, which the constructor selects.
        /// </summary>
        public const int DEFAULT_BAUD_RATE = 19200;
        private static readonly ILog _log = LogManager.GetLogger("TabConnect");

        /// <summary>
        /// Data source of SerialPortComboBox. RefreshPortList edits it in place rather than
        /// replacing it, so entries that are still present keep their selection.
        /// </summary>
        private readonly System.ComponentModel.BindingList<SerialPortInfo> bindingPortList;

        /// <summary>
        /// Listeners are notified in the order they subscribed. Nothing removes them, and a
        /// listener added twice is notified twice.
        /// </summary>
        private readonly List<IConnectionListener<IGridscanDevice>> _subscribers = new List<IConnectionListener<IGridscanDevice>>();

        /// <summary>
        /// True only while a Connect click is waiting on its probe. While it is set, a further
        /// Connect click falls through to the early return.
        /// </summary>
        private bool _isAttemptingConnection;

        public TabConnect()
        {
            InitializeComponent();

            bindingPortList = new System.ComponentModel.BindingList<SerialPortInfo>();
            // With DisplayMember "RenderedText" and ValueMember "Name" set in InitializeComponent,
            // SelectedValue yields the port name that GetSelectedCOMPort returns.
            SerialPortComboBox.DataSource = bindingPortList;

            // Checking this fires SerialRb_CheckedChanged, which enables SerialPanel and disables
            // TcpPanel.
            SerialRadioButton.Checked = true;
            BaudRateComboBox.SelectedIndex = 2; // 19200
            ParityBitComboBox.SelectedIndex = 0; // None
            StopBitsComboBox.SelectedIndex = 0; // 1 stop bit
            // Changing the index from -1 to 0 fires U_MessageProtocol_SelectedIndexChanged, which
            // shows the Modbus address and hides the DNP3 address pair.
            MessageProtocolComboBox.SelectedIndex = 0; // Modbus
        }

        public IGridscanDevice CurrentDevice { get; private set; }

        public bool IsConnected { get; private set; }

        public void SubscribeToConnections(IConnectionListener<IGridscanDevice> listener)
        {
            _subscribers.Add(listener);
            return;
        }

        /// <summary>
        /// Parameter listeners are attached before subscribers run. Each subscriber is awaited in
        /// turn, so a slow one delays the later ones and the enabling of Disconnect.
        /// </summary>
        public async Task OnConnected(IGridscanDevice device)
        {
            CurrentDevice = device;
            IsConnected = true;

            // Miss only the first Parameter statuses, then receives current.
            if (CurrentDevice is ModbusRTU.IDevice modbusDevice)
            {
                modbusDevice.AddListener_ModbusParameters(OnModbusParametersUpdated);
            }

            if (CurrentDevice is DNP3.IDevice dnp3Device)
            {
                dnp3Device.AddListener_Dnp3Parameters(OnDnp3ParametersUpdated);
            }

            // Subscribers receive the same device instance that was just stored in CurrentDevice.
            foreach (var subscriber in _subscribers)
            {
                await subscriber.OnConnected(device);
            }

            EnableDisconnection();
        }

        /// <summary>
        /// Acts only for the current device, so a stale or null device leaves the UI alone.
        /// IsConnected is still set to false in every case.
        /// </summary>
        public void OnDisconnected(IGridscanDevice device)
        {
            if (device == CurrentDevice)
            {
                foreach (var subscriber in _subscribers)
                {
                    subscriber.OnDisconnected(device);
                }
                EnableConnectionInterfaces();
                this.Cursor = Cursors.Arrow;

                // If disposal calls back into OnDeviceIssuesDisposal, its comparison there fails
                // because CurrentDevice is already null, so this method is not entered a second
                // time.
                if (CurrentDevice is IDisposable disposableDevice)
                {
                    // To prevent the monitor overwriting our disposal result with a polling result.
                    CurrentDevice = null;
                    disposableDevice.Dispose();
                }
            }
            IsConnected = false;
        }

        public int GetSelectedBaudRate()
        {
            // The list is a DropDownList with only numeric items, so Text is always parseable. For
            // example, index 2 gives 19200.
            return int.Parse(BaudRateComboBox.Text);
        }

        public String GetSelectedCOMPort()
        {
            // Returns null when the port list is empty, which ConnectButton_Click checks before
            // building a serial channel.
            return (string)SerialPortComboBox.SelectedValue;
        }

        public byte GetSelectedModbusAddress()
        {
            // The control is bounded to 1..247, so the conversion always fits in a byte.
            return Decimal.ToByte(ModbusAddressNumericUpDown.Value);
        }

        public ushort GetSelectedDnp3SourceAddress()
        {
            // Bounded to 1..65519 by the control, so it fits a ushort.
            return Decimal.ToUInt16(SourceAddressNumericUpDown.Value);
        }

        public ushort GetSelectedDnp3DestinationAddress()
        {
            return Decimal.ToUInt16(DestinationAddressNumericUpDown.Value);
        }

        public Boolean GetStopBitOne()
        {
            // Item 0 is "1" and item 1 is "2", so anything other than index 0 means two stop bits.
            if (StopBitsComboBox.SelectedIndex == 0)
                return true;
            else
                return false;
        }

        public Parity GetParity()
        {
            // Index order matches the items None, Even, Odd. Any other index, including -1, yields
            // Odd.
            switch (ParityBitComboBox.SelectedIndex)
            {
                case 0:
                    return Parity.None;
                case 1:
                    return Parity.Even;
                default:
                    return Parity.Odd;
            }
        }

        /// <summary>
        /// Reconciles the bound list with the ports now present, using PortInfoComparer for
        /// equality. For example, a list of {COM1, COM3} and a new scan of {COM3, COM4} gives: COM1
        /// removed, COM4 appended, result {COM3, COM4}, and COM3 stays selected.
        /// </summary>
        public void RefreshPortList()
        {
            List<SerialPortInfo> newList = SerialPortInfo.GetCurrentCOMList(_log);
            var cmp = new PortInfoComparer();
            // Remove any old com ports no longer present
            foreach (SerialPortInfo com in bindingPortList.ToList())
            {
                if (!newList.Contains(com, cmp))
                    bindingPortList.Remove(com);
            }
            // Add any new ones that aren't already listed
            foreach (SerialPortInfo com in newList)
            {
                if (!bindingPortList.Contains(com, cmp))
                    bindingPortList.Add(com);
            }
            // When the selected port has been removed, the index can drop to -1, so the first
            // remaining port is picked.
            if (SerialPortComboBox.SelectedIndex == -1 && SerialPortComboBox.Items.Count > 0)
                SerialPortComboBox.SelectedIndex = 0;
            ///Cosmetic - Use dropdown box internal API to ensure dropdown always wide enough.
            /// SOURCE: https://stackoverflow.com/questions/2905676/how-do-i-auto-size-a-combobox-to-the-width-of-the-largest-item
            int width = SerialPortComboBox.DropDownWidth;
            var newSize = new Size(SerialPortComboBox.DropDownWidth, SerialPortComboBox.DropDownHeight);
            var textFormatFlags = TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
            // Measures each item's ToString text on a single line without padding and keeps the
            // widest value.
            foreach (object s in SerialPortComboBox.Items)
            {
                int newWidth = TextRenderer.MeasureText(s.ToString(), SerialPortComboBox.Font, newSize, textFormatFlags).Width;
                if (newWidth > width)
                {
                    width = newWidth;
                }
            }
            // The drop-down only ever widens. It never shrinks back when long names disappear.
            if (width > SerialPortComboBox.DropDownWidth) {
                SerialPortComboBox.DropDownWidth = width;
            }
        }

        /// <summary>
        /// The port list is rescanned every time the tab is shown.
        /// </summary>
        override protected void OnTabShow() {
            RefreshPortList();
        }

        override protected void OnTabHide()
        {
        }

        /// <summary>
        /// Assigned as the device's OwnerOnDisposeAction. It disconnects only if the disposing
        /// object is still the current device.
        /// </summary>
        protected void OnDeviceIssuesDisposal(Object device)
        {
            if (device == CurrentDevice)
                OnDisconnected(CurrentDevice);
        }

        /// <summary>
        /// Leaves DisconnectButton alone; EnableDisconnection and DisableDisconnection handle that
        /// button separately.
        /// </summary>
        private void DisableConnectionInterfaces()
        {
            SerialPortComboBox.Enabled = false;
            ConnectButton.Enabled = false;
            ModbusAddressNumericUpDown.Enabled = false;
            SourceAddressNumericUpDown.Enabled = false;
            DestinationAddressNumericUpDown.Enabled = false;
            MessageProtocolComboBox.Enabled = false;
            TcpRadioButton.Enabled = false;
            SerialRadioButton.Enabled = false;
            SerialPanel.Enabled = false;
            TcpPanel.Enabled = false;
            DemoModeButton.Enabled = false;
        }

        /// <summary>
        /// Restores the connection controls and turns Disconnect off. The DNP3 address pair is
        /// re-enabled only when DNP3 (index 1) is selected, while the Modbus address box is enabled
        /// either way.
        /// </summary>
        private void EnableConnectionInterfaces()
        {
            SerialPortComboBox.Enabled = true;
            ConnectButton.Enabled = true;
            ModbusAddressNumericUpDown.Enabled = true;
            if (MessageProtocolComboBox.SelectedIndex == 0)
            {
                MessageProtocolComboBox.Enabled = true;
            } else
            {
                SourceAddressNumericUpDown.Enabled = true;
                DestinationAddressNumericUpDown.Enabled = true;
            }
            MessageProtocolComboBox.Enabled = true;
            TcpRadioButton.Enabled = true;
            SerialRadioButton.Enabled = true;
            SerialPanel.Enabled = true;
            TcpPanel.Enabled = true;
            DemoModeButton.Enabled = true;

            DisableDisconnection();
        }

        private void EnableDisconnection()
        {
            DisconnectButton.Enabled = true;
        }

        private void DisableDisconnection()
        {
            DisconnectButton.Enabled = false;
        }

        private void DisconnectButton_Click(object sender, EventArgs e)
        {
            OnDisconnected(CurrentDevice);
        }

        /// <summary>
        /// Flow: lock the controls, pick a channel, probe with the selected protocol, then on
        /// success wire the disposal callback and raise OnConnected. On failure it restores the
        /// controls and closes the channel.
        /// </summary>
        private async void ConnectButton_Click(object sender, EventArgs e)
        {
            DisableConnectionInterfaces();

            TransmissionChannel channel = null;
            // If an attempt is already running, neither branch matches and the early return leaves
            // the controls disabled for the running attempt to restore.
            if (SerialRadioButton.Checked && !_isAttemptingConnection)
            {
                // With no port in the list there is nothing to open, so the controls come back.
                if (GetSelectedCOMPort() == null)
                {
                    EnableConnectionInterfaces();
                    return;
                }
                // ConfigureCurrentSerialPort builds a new SerialPort from the current UI settings.
                channel = new SerialChannel(ConfigureCurrentSerialPort());
            }
            else if (TcpRadioButton.Checked && !_isAttemptingConnection)
            {
                // The port box is bounded to 1..65535, so the decimal-to-ushort cast cannot
                // overflow.
                channel = new TcpChannel(new TcpConnectionParameters(TcpIpAddressTextBox.Text, (ushort)TcpIpPortNumericUpDown.Value));
            }
            else
            {
                // It isn't a real error. Stop affecting the monitor.
                return;
            }

            _isAttemptingConnection = true;

            this.Cursor = Cursors.WaitCursor;
            IGridscanDevice device = null;
            // Index 0 is Modbus RTU, anything else is DNP3. Exceptions from building parameters or
            // probing are swallowed, so device stays null and the failure branch below runs.
            if (MessageProtocolComboBox.SelectedIndex == 0)
            {
                try
                {
                    var deviceParameters = new ModbusRTU.DeviceParameters(GetSelectedModbusAddress());
                    device = await AttemptConnection(channel, new ModbusRTU.SingleDeviceMessageProtocol(deviceParameters));
                }
                catch (Exception)
                {

                }
            }
            else
            {
                
                try
                {
                    // DNP3.DeviceParameters takes the destination address first and the source
                    // address second.
                    var deviceParameters = new DNP3.DeviceParameters(GetSelectedDnp3DestinationAddress(), GetSelectedDnp3SourceAddress());
                    device = await AttemptConnection(channel, new DNP3.SingleDeviceMessageProtocol(deviceParameters));
                }
                catch (Exception)
                {

                }
            }

            _isAttemptingConnection = false;
            this.Cursor = Cursors.Arrow;

            // A null device covers a probe failure, a caught exception and an unsupported protocol
            // alike.
            if (device == null)
            {
                EnableConnectionInterfaces();
                channel.Close();
                return;
            }

            // Will break if second device made of type other than Series5000BaseDevice.
            if (device is Series5000BaseDevice<ModbusRTU.Field> modbusSeriesDevice)
            {
                // Lets the device tell this tab when it disposes itself, which leads to a normal
                // disconnect through OnDeviceIssuesDisposal.
                modbusSeriesDevice.OwnerOnDisposeAction = this.OnDeviceIssuesDisposal;
            }
            else if (device is Series5000BaseDevice<DNP3.Field> dnp3SeriesDevice)
            {
                dnp3SeriesDevice.OwnerOnDisposeAction = this.OnDeviceIssuesDisposal;
            }

            await OnConnected(device);
            // OnConnected has already enabled Disconnect, so this repeats the same state.
            EnableDisconnection();
        }

        /// <summary>
        /// Each radio handler fires both when its button is checked and when it is unchecked. A
        /// switch therefore sets both panels twice and ends in the same state.
        /// </summary>
        private void SerialRb_CheckedChanged(object sender, EventArgs e)
        {
            SerialPanel.Enabled = SerialRadioButton.Checked;
            TcpPanel.Enabled = !SerialRadioButton.Checked;
        }

        private void TcpRb_CheckedChanged(object sender, EventArgs e)
        {
            TcpPanel.Enabled = TcpRadioButton.Checked;
            SerialPanel.Enabled = !TcpRadioButton.Checked;

            // The designer creates the TCP child controls disabled, so they are turned on
            // individually the first time Ethernet is chosen.
            if (TcpRadioButton.Checked)
            {
                foreach (Control control in TcpPanel.Controls)
                {
                    control.Enabled = true;
                }
            }
        }

        private void SwitchProtocol(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Connects to a simulated device at Modbus address 1 over a virtual channel. It forces the
        /// Modbus protocol index first and skips the probe and the disposal callback.
        /// </summary>
        private async void DemoMode_Click(object sender, EventArgs e)
        {

            DisableConnectionInterfaces();
            MessageProtocolComboBox.SelectedIndex = 0;
            var mockDevice = Series5000ModbusDevice.GetInstance(new VirtualChannel(new VirtualGridscan5000()), 1);
            await OnConnected(mockDevice);
        }

        /// <summary>
        /// Reflects addresses the current device reports back into the UI. Events from any other
        /// device are ignored.
        /// </summary>
        private void OnModbusParametersUpdated(object sender, ModbusRTU.DeviceParameters parameters)
        {
            if (sender == CurrentDevice)
            {
                ModbusAddressNumericUpDown.Value = parameters.Address;
            }
        }

        private void OnDnp3ParametersUpdated(object sender, DNP3.DeviceParameters parameters)
        {
            if (sender == CurrentDevice)
            {
                try
                {
                    // Deliberately crossed: the device's destination goes into the Source box and
                    // its source into the Destination box. A value outside 1..65519 makes
                    // NumericUpDown throw, which is swallowed and leaves the old value in place.
                    SourceAddressNumericUpDown.Value = parameters.DestinationAddress;
                    DestinationAddressNumericUpDown.Value = parameters.SourceAddress;
                } catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Shows and enables only the address fields of the chosen protocol: index 0 shows the
        /// Modbus address, any other index shows the DNP3 source/destination pair.
        /// </summary>
        private void U_MessageProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (MessageProtocolComboBox.SelectedIndex == 0) {
                ModbusAddressNumericUpDown.Visible = true;
                ModbusAddressNumericUpDown.Enabled = true;
                this.ModbusAddressLabel.Visible = true;
                SourceAddressNumericUpDown.Visible = false;
                DestinationAddressNumericUpDown.Visible = false;
                SourceAddressNumericUpDown.Enabled = false;
                DestinationAddressNumericUpDown.Enabled = false;
                SourceAddressLabel.Visible = false;
                DestinationAddressLabel.Visible = false;
            } else
            {
                ModbusAddressNumericUpDown.Visible = false;
                ModbusAddressNumericUpDown.Enabled = false;
                this.ModbusAddressLabel.Visible = false;
                SourceAddressNumericUpDown.Visible = true;
                DestinationAddressNumericUpDown.Visible = true;
                SourceAddressNumericUpDown.Enabled = true;
                DestinationAddressNumericUpDown.Enabled = true;
                SourceAddressLabel.Visible = true;
                DestinationAddressLabel.Visible = true;
            }
        }

        /// <summary>
        /// All UI values are read on the UI thread before Task.Run, because WinForms controls must
        /// not be touched from the worker thread.
        /// </summary>
        private async void U_TempModbusSwitch_Click(object sender, EventArgs e) {
            ushort sourceAddress = (ushort)SourceAddressNumericUpDown.Value;
            ushort destinationAddress = (ushort)DestinationAddressNumericUpDown.Value;

            String comPort = GetSelectedCOMPort();
            int baudRate = GetSelectedBaudRate();
            Parity parity = GetParity();
            Boolean stopBitOne = GetStopBitOne();
            SerialPort openedPort = await Task.Run(() => {
                SerialPort port = new SerialPort()
                {
                    PortName = comPort,
                    BaudRate = baudRate,
                    Parity = parity,
                    DataBits = 8,
                    StopBits = stopBitOne ? StopBits.One : StopBits.Two,
                    Handshake = Handshake.None,
                    // Set the read/write timeouts
                    ReadTimeout = 2500,
                    WriteTimeout = 1000
                };

                byte[] fullBuffer = new byte[1024];
                byte[] buffer;

                byte[] testHeader = new byte[] {0x05, 0x64, 0x05, 0x40, 0x03, 0x00, 0x04, 0x00};
                // A CRC over a fixed header is computed and logged so the CRC routine's output can
                // be checked in the log.
                UInt16 testCrc = DNP3.CRC(testHeader, 0, testHeader.Length);
                _log.Info($"{MethodBase.GetCurrentMethod().Name} - generated test CRC: {Utilities.ByteArrayToString(DNP3.UInt16ToLoHiBytes(testCrc), true, true)}");

                try
                {
                    port.Open();
                    // Throw out any hanging buffer
                    while (port.IsOpen && port.BytesToRead != 0)
                    {
                        buffer = new byte[port.BytesToRead];
                        port.Read(buffer, 0, port.BytesToRead);
                        Task.Delay(5).Wait();
                    }

                    var start = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                    var messager = new DNP3.SingleDeviceDnp3Messager(port, sourceAddress, destinationAddress);

                    messager.SendMessage(messager.reset_linkstate_header());

                    var step = "reset";
                    // i indexes next and drives the loop, which runs while i < 2. Trace: reset
                    // sent, reply byte 3 is 0x00 → i=1, read sent, step "read"; then a reply with
                    // non-zero byte 3 → i=2 and the loop ends.
                    string[] next = new String[] { "nothing", "reset", "read" };
                    int i = 0;
                    byte[] response = null;

                    // Prevent an infinite loop on a history bug.
                    int failSafe = 0;

                    while (i < next.Length - 1)
                    {
                        failSafe++;
                        if (failSafe > 15)
                        {
                            _log.Info($"{MethodBase.GetCurrentMethod().Name} - failsafe break.");
                            break;
                        }

                        // Any incomplete frame ends the exchange, and the partial bytes are logged
                        // in hex.
                        if (!DNP3.readNextMessage(port, out response))
                        {
                            var hexResponse = (response != null ? Utilities.ByteArrayToString(response, true, true) : "[]");
                            _log.Info($"{MethodBase.GetCurrentMethod().Name} - Didn't get complete message: {hexResponse}");
                            break;
                        }

                        // On this code the link state is re-established and the last request is
                        // resent based on next[i]: with i=0 the reset is sent again, with i=1 the
                        // read is sent again.
                        if (response[3] == 0x40) // LINK_NOT_RESET, send it back.
                        {
                            messager.SendMessage(messager.ACK_req());
                            messager.resetFcb();
                            messager.resetOutstationFcb();
                            if (next[i] == "nothing")
                                messager.SendMessage(messager.reset_linkstate_header());
                            else if (next[i] == "reset")
                                messager.SendMessage(messager.MakeBasicReadModbusSwitchFieldFrame());
                        }
                        else if (step == "reset" && response[3] == 0x00) // LINK_RESET_OK
                        {
                            _log.Info($"{MethodBase.GetCurrentMethod().Name} - outstation ACK'd reset.");
                            i = 1;
                            messager.SendMessage(messager.MakeBasicReadModbusSwitchFieldFrame());
                            step = "read";
                        }
                        else if (step == "reset")
                        {
                            messager.SendMessage(messager.reset_linkstate_header());
                        }
                        else if (step == "read")
                        { // LINK_RXD_OK = 0x00
                            if (response[3] == 0x00)
                            {
                                _log.Info($"{MethodBase.GetCurrentMethod().Name} - outstation ACK'd read.");
                            }
                            else
                            {
                                _log.Info($"{MethodBase.GetCurrentMethod().Name} -read response: {Utilities.ByteArrayToString(response, true, true)}");
                                // Fills fullBuffer from offset 0, up to 1024 bytes. The buffer is
                                // logged in full after the port closes.
                                DNP3.readForever(port, fullBuffer, 0, 1024);
                                i++;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                catch (TimeoutException ex)
                {
                    _log.Error(MethodBase.GetCurrentMethod().Name, ex);
                    if (port.IsOpen)
                        port.Close();
                }
                catch (Exception ex)
                {
                    _log.Error(MethodBase.GetCurrentMethod().Name, ex);
                    if (port.IsOpen)
                        port.Close();
                }
                finally
                {
                    port.Close();
                }

                _log.Info($"{MethodBase.GetCurrentMethod().Name} - full responsebuffer: {Utilities.ByteArrayToString(fullBuffer, true, true)}");
                return (port.IsOpen ? port : null);
            });
            // Clears the attempt flag and resets the cursor once the background exchange returns,
            // whatever its outcome.
            _isAttemptingConnection = false;
            this.Cursor = Cursors.Arrow;

            if (openedPort == null || !openedPort.IsOpen)
            {
                _log.Info($"{MethodBase.GetCurrentMethod().Name} - Connection failed!");
            }
        }

        /// <summary>
        /// Dispatches on the protocol's runtime type, opens the channel and creates the device. It
        /// sends one request with retries set to 0 so a silent device fails fast, then raises
        /// retries to 1 for DNP3 or 2 for Modbus. Any exception returns null, leaving the caller to
        /// close the channel.
        /// </summary>
        private async Task<IGridscanDevice> AttemptConnection<P>(
            TransmissionChannel channel, 
            ParameterizedMessageProtocol<P> protocol)
            where P : struct
        {
            if (protocol is DNP3.SingleDeviceMessageProtocol dnp3Protocol)
            {
                try
                {
                    channel.TryOpen();

                    DNP3.DeviceParameters dnp3Parameters = dnp3Protocol.GetParameters();
                    // GetInstance here takes source then destination, the reverse of the
                    // DNP3.DeviceParameters constructor order.
                    Series5000Dnp3Device dev = Series5000Dnp3Device.GetInstance(channel, 
                        dnp3Parameters.SourceAddress, dnp3Parameters.DestinationAddress);
                    dev.SetMaxRetries(0);
                    await dev.GetHydrogenPpm();
                    dev.SetMaxRetries(1);

                    return dev;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else if (protocol is ModbusRTU.SingleDeviceMessageProtocol modbusProtocol)
            {
                try
                {
                    channel.TryOpen();

                    ModbusRTU.DeviceParameters modbusParameters = modbusProtocol.GetParameters();
                    Series5000ModbusDevice dev = Series5000ModbusDevice.GetInstance(channel, modbusParameters.Address);
                    dev.SetMaxRetries(0);
                    await dev.GetStatus();
                    dev.SetMaxRetries(2);

                    return dev;
                }
                catch (Exception)
                {
                    return null;
                }

            } else
            {
                // Not caught here; it propagates to ConnectButton_Click, whose catch swallows it
                // and treats the attempt as failed.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Reconfigures the given port, or a new one, from the UI settings: 8 data bits, no
        /// handshake and 1000 ms timeouts for both reads and writes.
        /// </summary>
        private SerialPort ConfigureCurrentSerialPort(SerialPort port = null)
        {
            if (port == null)
            {
                port = new SerialPort();
            }

            port.PortName = GetSelectedCOMPort();
            port.BaudRate = GetSelectedBaudRate();
            port.Parity = GetParity();
            port.DataBits = 8;
            port.StopBits = GetStopBitOne() ? StopBits.One : StopBits.Two;
            port.Handshake = Handshake.None;
            port.ReadTimeout = 1000;
            port.WriteTimeout = 1000;

            return port;
        }

        /// <summary>
        /// Custom drawing handler to fix cosmetic cropping issue on longer names.
        /// SOURCE: https://stackoverflow.com/questions/29538021/windows-forms-wordwrapping-in-comboboxes
        /// </summary>
        private void SerialPortComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Draws the ComboBox's current Text within e.Bounds, trimmed with an ellipsis at a
            // word boundary, rather than looking up the item at e.Index.
            e.DrawBackground();
            var selectedString = ((ComboBox)sender).Text;
            var format = new StringFormat();
            format.Trimming = StringTrimming.EllipsisWord;
            e.Graphics.DrawString(selectedString, ((ComboBox)sender).Font, Brushes.Black, e.Bounds, format);
        }

        /// <summary>
        /// Disposes designer components before the base tab cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button ConnectButton;
        private System.Windows.Forms.Label BaudRateLabel;
        private System.Windows.Forms.Button DisconnectButton;
        private System.Windows.Forms.Label SerialPortLabel;
        private System.Windows.Forms.Panel SerialPanel;
        private System.Windows.Forms.Panel TcpPanel;
        private System.Windows.Forms.Label TcpIpPortLabel;
        private System.Windows.Forms.Label TcpIpAddressLabel;
        private System.Windows.Forms.TextBox TcpIpAddressTextBox;
        private System.Windows.Forms.RadioButton SerialRadioButton;
        private System.Windows.Forms.RadioButton TcpRadioButton;
        public System.Windows.Forms.ComboBox SerialPortComboBox;
        private System.Windows.Forms.ComboBox BaudRateComboBox;
        private System.Windows.Forms.NumericUpDown TcpIpPortNumericUpDown;
        private System.Windows.Forms.NumericUpDown ModbusAddressNumericUpDown;
        private System.Windows.Forms.Label ModbusAddressLabel;
        private System.Windows.Forms.Button DemoModeButton;
        private System.Windows.Forms.Label StopBitsLabel;
        private System.Windows.Forms.Label ParityBitLabel;
        private System.Windows.Forms.ComboBox StopBitsComboBox;
        private System.Windows.Forms.ComboBox ParityBitComboBox;
        private System.Windows.Forms.Label MessageProtocolLabel;
        private System.Windows.Forms.ComboBox MessageProtocolComboBox;
        private System.Windows.Forms.Label SourceAddressLabel;
        private System.Windows.Forms.NumericUpDown SourceAddressNumericUpDown;
        private System.Windows.Forms.Label DestinationAddressLabel;
        private System.Windows.Forms.NumericUpDown DestinationAddressNumericUpDown;

        /// <summary>
        /// Designer layout: creates the controls, sets ranges and defaults, wires the event
        /// handlers and starts the TCP controls, stop-bit and parity boxes and Disconnect disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.DemoModeButton = new System.Windows.Forms.Button();
            this.ModbusAddressLabel = new System.Windows.Forms.Label();
            this.ModbusAddressNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.TcpRadioButton = new System.Windows.Forms.RadioButton();
            this.SerialRadioButton = new System.Windows.Forms.RadioButton();
            this.TcpPanel = new System.Windows.Forms.Panel();
            this.TcpIpPortNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.TcpIpPortLabel = new System.Windows.Forms.Label();
            this.TcpIpAddressLabel = new System.Windows.Forms.Label();
            this.TcpIpAddressTextBox = new System.Windows.Forms.TextBox();
            this.SerialPanel = new System.Windows.Forms.Panel();
            this.StopBitsComboBox = new System.Windows.Forms.ComboBox();
            this.ParityBitComboBox = new System.Windows.Forms.ComboBox();
            this.StopBitsLabel = new System.Windows.Forms.Label();
            this.ParityBitLabel = new System.Windows.Forms.Label();
            this.BaudRateComboBox = new System.Windows.Forms.ComboBox();
            this.SerialPortComboBox = new System.Windows.Forms.ComboBox();
            this.SerialPortLabel = new System.Windows.Forms.Label();
            this.BaudRateLabel = new System.Windows.Forms.Label();
            this.MessageProtocolLabel = new System.Windows.Forms.Label();
            this.MessageProtocolComboBox = new System.Windows.Forms.ComboBox();
            this.DisconnectButton = new System.Windows.Forms.Button();
            this.ConnectButton = new System.Windows.Forms.Button();
            this.SourceAddressLabel = new System.Windows.Forms.Label();
            this.SourceAddressNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.DestinationAddressLabel = new System.Windows.Forms.Label();
            this.DestinationAddressNumericUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.ModbusAddressNumericUpDown)).BeginInit();
            this.TcpPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TcpIpPortNumericUpDown)).BeginInit();
            this.SerialPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SourceAddressNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DestinationAddressNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // DemoModeButton
            // 
            this.DemoModeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DemoModeButton.Location = new System.Drawing.Point(975, 35);
            this.DemoModeButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DemoModeButton.Name = "DemoModeButton";
            this.DemoModeButton.Size = new System.Drawing.Size(190, 51);
            this.DemoModeButton.TabIndex = 20;
            this.DemoModeButton.Text = "Demo Mode";
            this.DemoModeButton.UseVisualStyleBackColor = true;
            this.DemoModeButton.Click += new System.EventHandler(this.DemoMode_Click);
            // 
            // ModbusAddressLabel
            // 
            this.ModbusAddressLabel.AutoSize = true;
            this.ModbusAddressLabel.Location = new System.Drawing.Point(30, 86);
            this.ModbusAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ModbusAddressLabel.Name = "ModbusAddressLabel";
            this.ModbusAddressLabel.Size = new System.Drawing.Size(129, 20);
            this.ModbusAddressLabel.TabIndex = 19;
            this.ModbusAddressLabel.Text = "Modbus Address";
            // 
            // ModbusAddressNumericUpDown
            // 
            this.ModbusAddressNumericUpDown.Location = new System.Drawing.Point(177, 83);
            this.ModbusAddressNumericUpDown.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ModbusAddressNumericUpDown.Maximum = new decimal(new int[] {
            247,
            0,
            0,
            0});
            this.ModbusAddressNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ModbusAddressNumericUpDown.Name = "ModbusAddressNumericUpDown";
            this.ModbusAddressNumericUpDown.Size = new System.Drawing.Size(180, 26);
            this.ModbusAddressNumericUpDown.TabIndex = 18;
            this.ModbusAddressNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // TcpRadioButton
            // 
            this.TcpRadioButton.AutoSize = true;
            this.TcpRadioButton.Location = new System.Drawing.Point(38, 411);
            this.TcpRadioButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.TcpRadioButton.Name = "TcpRadioButton";
            this.TcpRadioButton.Size = new System.Drawing.Size(96, 24);
            this.TcpRadioButton.TabIndex = 17;
            this.TcpRadioButton.Text = "Ethernet";
            this.TcpRadioButton.UseVisualStyleBackColor = true;
            this.TcpRadioButton.CheckedChanged += new System.EventHandler(this.TcpRb_CheckedChanged);
            // 
            // SerialRadioButton
            // 
            this.SerialRadioButton.AutoSize = true;
            this.SerialRadioButton.Location = new System.Drawing.Point(38, 135);
            this.SerialRadioButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SerialRadioButton.Name = "SerialRadioButton";
            this.SerialRadioButton.Size = new System.Drawing.Size(159, 24);
            this.SerialRadioButton.TabIndex = 16;
            this.SerialRadioButton.Text = "Serial Connection";
            this.SerialRadioButton.UseVisualStyleBackColor = true;
            this.SerialRadioButton.CheckedChanged += new System.EventHandler(this.SerialRb_CheckedChanged);
            // 
            // TcpPanel
            // 
            this.TcpPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TcpPanel.Controls.Add(this.TcpIpPortNumericUpDown);
            this.TcpPanel.Controls.Add(this.TcpIpPortLabel);
            this.TcpPanel.Controls.Add(this.TcpIpAddressLabel);
            this.TcpPanel.Controls.Add(this.TcpIpAddressTextBox);
            this.TcpPanel.Enabled = false;
            this.TcpPanel.Location = new System.Drawing.Point(68, 446);
            this.TcpPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.TcpPanel.Name = "TcpPanel";
            this.TcpPanel.Size = new System.Drawing.Size(486, 127);
            this.TcpPanel.TabIndex = 15;
            // 
            // TcpIpPortNumericUpDown
            // 
            this.TcpIpPortNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TcpIpPortNumericUpDown.Enabled = false;
            this.TcpIpPortNumericUpDown.Location = new System.Drawing.Point(254, 58);
            this.TcpIpPortNumericUpDown.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.TcpIpPortNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.TcpIpPortNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.TcpIpPortNumericUpDown.Name = "TcpIpPortNumericUpDown";
            this.TcpIpPortNumericUpDown.Size = new System.Drawing.Size(110, 26);
            this.TcpIpPortNumericUpDown.TabIndex = 11;
            this.TcpIpPortNumericUpDown.Value = new decimal(new int[] {
            502,
            0,
            0,
            0});
            // 
            // TcpIpPortLabel
            // 
            this.TcpIpPortLabel.AutoSize = true;
            this.TcpIpPortLabel.Enabled = false;
            this.TcpIpPortLabel.Location = new System.Drawing.Point(249, 26);
            this.TcpIpPortLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TcpIpPortLabel.Name = "TcpIpPortLabel";
            this.TcpIpPortLabel.Size = new System.Drawing.Size(38, 20);
            this.TcpIpPortLabel.TabIndex = 3;
            this.TcpIpPortLabel.Text = "Port";
            // 
            // TcpIpAddressLabel
            // 
            this.TcpIpAddressLabel.AutoSize = true;
            this.TcpIpAddressLabel.Enabled = false;
            this.TcpIpAddressLabel.Location = new System.Drawing.Point(26, 26);
            this.TcpIpAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TcpIpAddressLabel.Name = "TcpIpAddressLabel";
            this.TcpIpAddressLabel.Size = new System.Drawing.Size(24, 20);
            this.TcpIpAddressLabel.TabIndex = 2;
            this.TcpIpAddressLabel.Text = "IP";
            // 
            // TcpIpAddressTextBox
            // 
            this.TcpIpAddressTextBox.Enabled = false;
            this.TcpIpAddressTextBox.Location = new System.Drawing.Point(30, 58);
            this.TcpIpAddressTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.TcpIpAddressTextBox.Name = "TcpIpAddressTextBox";
            this.TcpIpAddressTextBox.Size = new System.Drawing.Size(168, 26);
            this.TcpIpAddressTextBox.TabIndex = 0;
            this.TcpIpAddressTextBox.Text = "203.0.113.30";
            // 
            // SerialPanel
            // 
            this.SerialPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SerialPanel.Controls.Add(this.StopBitsComboBox);
            this.SerialPanel.Controls.Add(this.ParityBitComboBox);
            this.SerialPanel.Controls.Add(this.StopBitsLabel);
            this.SerialPanel.Controls.Add(this.ParityBitLabel);
            this.SerialPanel.Controls.Add(this.BaudRateComboBox);
            this.SerialPanel.Controls.Add(this.SerialPortComboBox);
            this.SerialPanel.Controls.Add(this.SerialPortLabel);
            this.SerialPanel.Controls.Add(this.BaudRateLabel);
            this.SerialPanel.Location = new System.Drawing.Point(68, 171);
            this.SerialPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SerialPanel.Name = "SerialPanel";
            this.SerialPanel.Size = new System.Drawing.Size(486, 219);
            this.SerialPanel.TabIndex = 14;
            // 
            // StopBitsComboBox
            // 
            this.StopBitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StopBitsComboBox.Enabled = false;
            this.StopBitsComboBox.FormattingEnabled = true;
            this.StopBitsComboBox.Items.AddRange(new object[] {
            "1",
            "2"});
            this.StopBitsComboBox.Location = new System.Drawing.Point(123, 146);
            this.StopBitsComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.StopBitsComboBox.Name = "StopBitsComboBox";
            this.StopBitsComboBox.Size = new System.Drawing.Size(74, 28);
            this.StopBitsComboBox.TabIndex = 23;
            // 
            // ParityBitComboBox
            // 
            this.ParityBitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ParityBitComboBox.Enabled = false;
            this.ParityBitComboBox.FormattingEnabled = true;
            this.ParityBitComboBox.Items.AddRange(new object[] {
            "None",
            "Even",
            "Odd"});
            this.ParityBitComboBox.Location = new System.Drawing.Point(346, 146);
            this.ParityBitComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ParityBitComboBox.Name = "ParityBitComboBox";
            this.ParityBitComboBox.Size = new System.Drawing.Size(80, 28);
            this.ParityBitComboBox.TabIndex = 22;
            // 
            // StopBitsLabel
            // 
            this.StopBitsLabel.AutoSize = true;
            this.StopBitsLabel.Enabled = false;
            this.StopBitsLabel.Location = new System.Drawing.Point(26, 152);
            this.StopBitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StopBitsLabel.Name = "StopBitsLabel";
            this.StopBitsLabel.Size = new System.Drawing.Size(74, 20);
            this.StopBitsLabel.TabIndex = 12;
            this.StopBitsLabel.Text = "Stop Bits";
            // 
            // ParityBitLabel
            // 
            this.ParityBitLabel.AutoSize = true;
            this.ParityBitLabel.Enabled = false;
            this.ParityBitLabel.Location = new System.Drawing.Point(249, 151);
            this.ParityBitLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ParityBitLabel.Name = "ParityBitLabel";
            this.ParityBitLabel.Size = new System.Drawing.Size(71, 20);
            this.ParityBitLabel.TabIndex = 11;
            this.ParityBitLabel.Text = "Parity Bit";
            // 
            // BaudRateComboBox
            // 
            this.BaudRateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BaudRateComboBox.FormattingEnabled = true;
            this.BaudRateComboBox.Items.AddRange(new object[] {
            "9600",
            "14400",
            "19200",
            "115200"});
            this.BaudRateComboBox.Location = new System.Drawing.Point(184, 35);
            this.BaudRateComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.BaudRateComboBox.Name = "BaudRateComboBox";
            this.BaudRateComboBox.Size = new System.Drawing.Size(242, 28);
            this.BaudRateComboBox.TabIndex = 10;
            // 
            // SerialPortComboBox
            // 
            this.SerialPortComboBox.DisplayMember = "RenderedText";
            this.SerialPortComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SerialPortComboBox.FormattingEnabled = true;
            this.SerialPortComboBox.Location = new System.Drawing.Point(184, 91);
            this.SerialPortComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SerialPortComboBox.Name = "SerialPortComboBox";
            this.SerialPortComboBox.Size = new System.Drawing.Size(242, 28);
            this.SerialPortComboBox.TabIndex = 4;
            this.SerialPortComboBox.ValueMember = "Name";
            this.SerialPortComboBox.DrawItem += this.SerialPortComboBox_DrawItem;
            // 
            // SerialPortLabel
            // 
            this.SerialPortLabel.AutoSize = true;
            this.SerialPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SerialPortLabel.Location = new System.Drawing.Point(26, 95);
            this.SerialPortLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SerialPortLabel.Name = "SerialPortLabel";
            this.SerialPortLabel.Size = new System.Drawing.Size(88, 20);
            this.SerialPortLabel.TabIndex = 3;
            this.SerialPortLabel.Text = "Serial Port";
            // 
            // BaudRateLabel
            // 
            this.BaudRateLabel.AutoSize = true;
            this.BaudRateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BaudRateLabel.Location = new System.Drawing.Point(26, 40);
            this.BaudRateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.BaudRateLabel.Name = "BaudRateLabel";
            this.BaudRateLabel.Size = new System.Drawing.Size(88, 20);
            this.BaudRateLabel.TabIndex = 1;
            this.BaudRateLabel.Text = "Baud Rate";
            // 
            // MessageProtocolLabel
            // 
            this.MessageProtocolLabel.AutoSize = true;
            this.MessageProtocolLabel.Location = new System.Drawing.Point(30, 31);
            this.MessageProtocolLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.MessageProtocolLabel.Name = "MessageProtocolLabel";
            this.MessageProtocolLabel.Size = new System.Drawing.Size(67, 20);
            this.MessageProtocolLabel.TabIndex = 25;
            this.MessageProtocolLabel.Text = "Protocol";
            // 
            // MessageProtocolComboBox
            // 
            this.MessageProtocolComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MessageProtocolComboBox.FormattingEnabled = true;
            this.MessageProtocolComboBox.Items.AddRange(new object[] {
            "Modbus RTU",
            "DNP3"});
            this.MessageProtocolComboBox.Location = new System.Drawing.Point(177, 26);
            this.MessageProtocolComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MessageProtocolComboBox.Name = "MessageProtocolComboBox";
            this.MessageProtocolComboBox.Size = new System.Drawing.Size(242, 28);
            this.MessageProtocolComboBox.TabIndex = 24;
            this.MessageProtocolComboBox.SelectedIndexChanged += new System.EventHandler(this.U_MessageProtocol_SelectedIndexChanged);
            // 
            // DisconnectButton
            // 
            this.DisconnectButton.Enabled = false;
            this.DisconnectButton.Location = new System.Drawing.Point(832, 622);
            this.DisconnectButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DisconnectButton.Name = "DisconnectButton";
            this.DisconnectButton.Size = new System.Drawing.Size(150, 35);
            this.DisconnectButton.TabIndex = 11;
            this.DisconnectButton.Text = "Disconnect";
            this.DisconnectButton.UseVisualStyleBackColor = true;
            this.DisconnectButton.Click += new System.EventHandler(this.DisconnectButton_Click);
            // 
            // ConnectButton
            // 
            this.ConnectButton.Location = new System.Drawing.Point(1016, 622);
            this.ConnectButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ConnectButton.Name = "ConnectButton";
            this.ConnectButton.Size = new System.Drawing.Size(150, 35);
            this.ConnectButton.TabIndex = 12;
            this.ConnectButton.Text = "Connect";
            this.ConnectButton.UseVisualStyleBackColor = true;
            this.ConnectButton.Click += new System.EventHandler(this.ConnectButton_Click);
            // 
            // SourceAddressLabel
            // 
            this.SourceAddressLabel.AutoSize = true;
            this.SourceAddressLabel.Location = new System.Drawing.Point(33, 86);
            this.SourceAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SourceAddressLabel.Name = "SourceAddressLabel";
            this.SourceAddressLabel.Size = new System.Drawing.Size(123, 20);
            this.SourceAddressLabel.TabIndex = 27;
            this.SourceAddressLabel.Text = "Source Address";
            // 
            // SourceAddressNumericUpDown
            // 
            this.SourceAddressNumericUpDown.Location = new System.Drawing.Point(177, 83);
            this.SourceAddressNumericUpDown.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SourceAddressNumericUpDown.Maximum = new decimal(new int[] {
            65519,
            0,
            0,
            0});
            this.SourceAddressNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SourceAddressNumericUpDown.Name = "SourceAddressNumericUpDown";
            this.SourceAddressNumericUpDown.Size = new System.Drawing.Size(92, 26);
            this.SourceAddressNumericUpDown.TabIndex = 26;
            this.SourceAddressNumericUpDown.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // DestinationAddressLabel
            // 
            this.DestinationAddressLabel.AutoSize = true;
            this.DestinationAddressLabel.Location = new System.Drawing.Point(280, 86);
            this.DestinationAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.DestinationAddressLabel.Name = "DestinationAddressLabel";
            this.DestinationAddressLabel.Size = new System.Drawing.Size(153, 20);
            this.DestinationAddressLabel.TabIndex = 29;
            this.DestinationAddressLabel.Text = "Destination Address";
            // 
            // DestinationAddressNumericUpDown
            // 
            this.DestinationAddressNumericUpDown.Location = new System.Drawing.Point(464, 83);
            this.DestinationAddressNumericUpDown.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DestinationAddressNumericUpDown.Maximum = new decimal(new int[] {
            65519,
            0,
            0,
            0});
            this.DestinationAddressNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DestinationAddressNumericUpDown.Name = "DestinationAddressNumericUpDown";
            this.DestinationAddressNumericUpDown.Size = new System.Drawing.Size(92, 26);
            this.DestinationAddressNumericUpDown.TabIndex = 28;
            this.DestinationAddressNumericUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // TabConnect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 692);
            this.Controls.Add(this.DestinationAddressLabel);
            this.Controls.Add(this.DestinationAddressNumericUpDown);
            this.Controls.Add(this.SourceAddressLabel);
            this.Controls.Add(this.SourceAddressNumericUpDown);
            this.Controls.Add(this.MessageProtocolLabel);
            this.Controls.Add(this.MessageProtocolComboBox);
            this.Controls.Add(this.DemoModeButton);
            this.Controls.Add(this.ModbusAddressLabel);
            this.Controls.Add(this.ModbusAddressNumericUpDown);
            this.Controls.Add(this.TcpRadioButton);
            this.Controls.Add(this.SerialRadioButton);
            this.Controls.Add(this.TcpPanel);
            this.Controls.Add(this.SerialPanel);
            this.Controls.Add(this.DisconnectButton);
            this.Controls.Add(this.ConnectButton);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.Name = "TabConnect";
            this.Padding = new System.Windows.Forms.Padding(30, 31, 30, 31);
            this.Text = "Connect";
            ((System.ComponentModel.ISupportInitialize)(this.ModbusAddressNumericUpDown)).EndInit();
            this.TcpPanel.ResumeLayout(false);
            this.TcpPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TcpIpPortNumericUpDown)).EndInit();
            this.SerialPanel.ResumeLayout(false);
            this.SerialPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SourceAddressNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DestinationAddressNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
