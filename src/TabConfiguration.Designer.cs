namespace DortaRia
{
    partial class TabConfiguration
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabConfiguration));
            this.CalibrationGasLabel = new System.Windows.Forms.Label();
            this.CalibrationGasUnitLabel = new System.Windows.Forms.Label();
            this.ModbusAddressLabel = new System.Windows.Forms.Label();
            this.OstwaldSlopeMLabel = new System.Windows.Forms.Label();
            this.OstwaldMUnitLabel = new System.Windows.Forms.Label();
            this.OstwaldOffsetBLabel = new System.Windows.Forms.Label();
            this.OstwaldBUnitLabel = new System.Windows.Forms.Label();
            this.OilTypeNameLabel = new System.Windows.Forms.Label();
            this.CalibrationDateLabel = new System.Windows.Forms.Label();
            this.OilTypeLabel = new System.Windows.Forms.Label();
            this.OperatingModeLabel = new System.Windows.Forms.Label();
            this.BaudRateLabel = new System.Windows.Forms.Label();
            this.OwnerTextBox = new System.Windows.Forms.TextBox();
            this.OwnerLabel = new System.Windows.Forms.Label();
            this.SubstationTextBox = new System.Windows.Forms.TextBox();
            this.SubstationLabel = new System.Windows.Forms.Label();
            this.TransformerTextBox = new System.Windows.Forms.TextBox();
            this.TransformerLabel = new System.Windows.Forms.Label();
            this.SetTimeToSystemButton = new System.Windows.Forms.Button();
            this.LoadConfigurationFileButton = new System.Windows.Forms.Button();
            this.SaveConfigurationFileButton = new System.Windows.Forms.Button();
            this.ConfigurationFileLabel = new System.Windows.Forms.Label();
            this.UpdateFirmwareButton = new System.Windows.Forms.Button();
            this.BaudRateComboBox = new System.Windows.Forms.ComboBox();
            this.OilTypeComboBox = new System.Windows.Forms.ComboBox();
            this.OilTypeNameTextBox = new System.Windows.Forms.TextBox();
            this.OperatingModeComboBox = new System.Windows.Forms.ComboBox();
            this.UpdateButton = new System.Windows.Forms.Button();
            this.CustomOilPanelLabel = new System.Windows.Forms.Label();
            this.CustomOilPanel = new System.Windows.Forms.Panel();
            this.OstwaldOffsetBArrowlessNumericControl = new DortaRia.ArrowlessNumericControl();
            this.OstwaldSlopeMArrowlessNumericControl = new DortaRia.ArrowlessNumericControl();
            this.DeviceDatePicker = new System.Windows.Forms.DateTimePicker();
            this.DeviceTimePicker = new System.Windows.Forms.DateTimePicker();
            this.CalibrationDatePicker = new System.Windows.Forms.DateTimePicker();
            this.ConnectionSettingsChangeWarning = new System.Windows.Forms.Label();
            this.CalibrationPanel = new System.Windows.Forms.Panel();
            this.DcCommandButton = new System.Windows.Forms.Button();
            this.DaCommandButton = new System.Windows.Forms.Button();
            this.DbCommandButton = new System.Windows.Forms.Button();
            this.CalibrationGasArrowlessNumericControl = new DortaRia.ArrowlessNumericControl();
            this.DeviceClockPanelLabel = new System.Windows.Forms.Label();
            this.ModbusAddressArrowlessNumericControl = new DortaRia.ArrowlessNumericControl();
            this.UpdateConnectionButton = new System.Windows.Forms.Button();
            this.CommunicationSettingsPanel = new System.Windows.Forms.Panel();
            this.DestinationAddressLabel = new System.Windows.Forms.Label();
            this.DestinationAddressArrowlessNumericControl = new DortaRia.ArrowlessNumericControl();
            this.SourceAddressLabel = new System.Windows.Forms.Label();
            this.SourceAddressArrowlessNumericControl = new DortaRia.ArrowlessNumericControl();
            this.StopBitsComboBox = new System.Windows.Forms.ComboBox();
            this.ParityBitComboBox = new System.Windows.Forms.ComboBox();
            this.StopBitLabel = new System.Windows.Forms.Label();
            this.ParityBitLabel = new System.Windows.Forms.Label();
            this.CommunicationSettingsPanelLabel = new System.Windows.Forms.Label();
            this.DeviceClockPanel = new System.Windows.Forms.Panel();
            this.SwitchProtocolButton = new System.Windows.Forms.Button();
            this.TabHeartbeatTimer = new System.Windows.Forms.Timer(this.components);
            this.DeviceClockTimer = new System.Windows.Forms.Timer(this.components);
            this.VerticalDividerPictureBox = new System.Windows.Forms.PictureBox();
            this.CustomOilPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OstwaldOffsetBArrowlessNumericControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.OstwaldSlopeMArrowlessNumericControl)).BeginInit();
            this.CalibrationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CalibrationGasArrowlessNumericControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ModbusAddressArrowlessNumericControl)).BeginInit();
            this.CommunicationSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DestinationAddressArrowlessNumericControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SourceAddressArrowlessNumericControl)).BeginInit();
            this.DeviceClockPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VerticalDividerPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // CalibrationGasLabel
            // 
            this.CalibrationGasLabel.AutoSize = true;
            this.CalibrationGasLabel.Location = new System.Drawing.Point(6, 66);
            this.CalibrationGasLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CalibrationGasLabel.Name = "CalibrationGasLabel";
            this.CalibrationGasLabel.Size = new System.Drawing.Size(122, 20);
            this.CalibrationGasLabel.TabIndex = 0;
            this.CalibrationGasLabel.Text = "Calibration Gas ";
            // 
            // CalibrationGasUnitLabel
            // 
            this.CalibrationGasUnitLabel.AutoSize = true;
            this.CalibrationGasUnitLabel.Location = new System.Drawing.Point(110, 94);
            this.CalibrationGasUnitLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CalibrationGasUnitLabel.Name = "CalibrationGasUnitLabel";
            this.CalibrationGasUnitLabel.Size = new System.Drawing.Size(65, 20);
            this.CalibrationGasUnitLabel.TabIndex = 5;
            this.CalibrationGasUnitLabel.Text = "ppm H2";
            // 
            // ModbusAddressLabel
            // 
            this.ModbusAddressLabel.AutoSize = true;
            this.ModbusAddressLabel.Location = new System.Drawing.Point(20, 35);
            this.ModbusAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ModbusAddressLabel.Name = "ModbusAddressLabel";
            this.ModbusAddressLabel.Size = new System.Drawing.Size(129, 20);
            this.ModbusAddressLabel.TabIndex = 5;
            this.ModbusAddressLabel.Text = "Modbus Address";
            // 
            // OstwaldSlopeMLabel
            // 
            this.OstwaldSlopeMLabel.AutoSize = true;
            this.OstwaldSlopeMLabel.Location = new System.Drawing.Point(26, 66);
            this.OstwaldSlopeMLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OstwaldSlopeMLabel.Name = "OstwaldSlopeMLabel";
            this.OstwaldSlopeMLabel.Size = new System.Drawing.Size(111, 20);
            this.OstwaldSlopeMLabel.TabIndex = 2;
            this.OstwaldSlopeMLabel.Text = "Ostwald Slope";
            // 
            // OstwaldMUnitLabel
            // 
            this.OstwaldMUnitLabel.AutoSize = true;
            this.OstwaldMUnitLabel.Location = new System.Drawing.Point(406, 66);
            this.OstwaldMUnitLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OstwaldMUnitLabel.Name = "OstwaldMUnitLabel";
            this.OstwaldMUnitLabel.Size = new System.Drawing.Size(22, 20);
            this.OstwaldMUnitLabel.TabIndex = 4;
            this.OstwaldMUnitLabel.Text = "m";
            // 
            // OstwaldOffsetBLabel
            // 
            this.OstwaldOffsetBLabel.AutoSize = true;
            this.OstwaldOffsetBLabel.Location = new System.Drawing.Point(26, 112);
            this.OstwaldOffsetBLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OstwaldOffsetBLabel.Name = "OstwaldOffsetBLabel";
            this.OstwaldOffsetBLabel.Size = new System.Drawing.Size(114, 20);
            this.OstwaldOffsetBLabel.TabIndex = 5;
            this.OstwaldOffsetBLabel.Text = "Ostwald Offset";
            // 
            // OstwaldBUnitLabel
            // 
            this.OstwaldBUnitLabel.AutoSize = true;
            this.OstwaldBUnitLabel.Location = new System.Drawing.Point(406, 112);
            this.OstwaldBUnitLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OstwaldBUnitLabel.Name = "OstwaldBUnitLabel";
            this.OstwaldBUnitLabel.Size = new System.Drawing.Size(18, 20);
            this.OstwaldBUnitLabel.TabIndex = 7;
            this.OstwaldBUnitLabel.Text = "b";
            // 
            // OilTypeNameLabel
            // 
            this.OilTypeNameLabel.AutoSize = true;
            this.OilTypeNameLabel.Location = new System.Drawing.Point(26, 22);
            this.OilTypeNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OilTypeNameLabel.Name = "OilTypeNameLabel";
            this.OilTypeNameLabel.Size = new System.Drawing.Size(51, 20);
            this.OilTypeNameLabel.TabIndex = 0;
            this.OilTypeNameLabel.Text = "Name";
            // 
            // CalibrationDateLabel
            // 
            this.CalibrationDateLabel.AutoSize = true;
            this.CalibrationDateLabel.Enabled = false;
            this.CalibrationDateLabel.Location = new System.Drawing.Point(150, 6);
            this.CalibrationDateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CalibrationDateLabel.Name = "CalibrationDateLabel";
            this.CalibrationDateLabel.Size = new System.Drawing.Size(159, 20);
            this.CalibrationDateLabel.TabIndex = 1;
            this.CalibrationDateLabel.Text = "Last Calibrated Date ";
            this.CalibrationDateLabel.Visible = false;
            // 
            // OilTypeLabel
            // 
            this.OilTypeLabel.AutoSize = true;
            this.OilTypeLabel.Location = new System.Drawing.Point(30, 38);
            this.OilTypeLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OilTypeLabel.Name = "OilTypeLabel";
            this.OilTypeLabel.Size = new System.Drawing.Size(159, 20);
            this.OilTypeLabel.TabIndex = 0;
            this.OilTypeLabel.Text = "Liquid Type Selection";
            // 
            // OperatingModeLabel
            // 
            this.OperatingModeLabel.AutoSize = true;
            this.OperatingModeLabel.Location = new System.Drawing.Point(30, 89);
            this.OperatingModeLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OperatingModeLabel.Name = "OperatingModeLabel";
            this.OperatingModeLabel.Size = new System.Drawing.Size(123, 20);
            this.OperatingModeLabel.TabIndex = 3;
            this.OperatingModeLabel.Text = "Operating Mode";
            // 
            // BaudRateLabel
            // 
            this.BaudRateLabel.AutoSize = true;
            this.BaudRateLabel.Location = new System.Drawing.Point(20, 89);
            this.BaudRateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.BaudRateLabel.Name = "BaudRateLabel";
            this.BaudRateLabel.Size = new System.Drawing.Size(86, 20);
            this.BaudRateLabel.TabIndex = 7;
            this.BaudRateLabel.Text = "Baud Rate";
            // 
            // OwnerTextBox
            // 
            this.OwnerTextBox.Enabled = false;
            this.OwnerTextBox.Location = new System.Drawing.Point(231, 138);
            this.OwnerTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.OwnerTextBox.MaxLength = 19;
            this.OwnerTextBox.Name = "OwnerTextBox";
            this.OwnerTextBox.Size = new System.Drawing.Size(200, 26);
            this.OwnerTextBox.TabIndex = 18;
            this.OwnerTextBox.Text = " ";
            // 
            // OwnerLabel
            // 
            this.OwnerLabel.AutoSize = true;
            this.OwnerLabel.Location = new System.Drawing.Point(30, 143);
            this.OwnerLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OwnerLabel.Name = "OwnerLabel";
            this.OwnerLabel.Size = new System.Drawing.Size(55, 20);
            this.OwnerLabel.TabIndex = 17;
            this.OwnerLabel.Text = "Owner";
            // 
            // SubstationTextBox
            // 
            this.SubstationTextBox.Enabled = false;
            this.SubstationTextBox.Location = new System.Drawing.Point(231, 188);
            this.SubstationTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SubstationTextBox.MaxLength = 19;
            this.SubstationTextBox.Name = "SubstationTextBox";
            this.SubstationTextBox.Size = new System.Drawing.Size(200, 26);
            this.SubstationTextBox.TabIndex = 21;
            // 
            // SubstationLabel
            // 
            this.SubstationLabel.AutoSize = true;
            this.SubstationLabel.Location = new System.Drawing.Point(30, 192);
            this.SubstationLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SubstationLabel.Name = "SubstationLabel";
            this.SubstationLabel.Size = new System.Drawing.Size(86, 20);
            this.SubstationLabel.TabIndex = 20;
            this.SubstationLabel.Text = "Substation";
            // 
            // TransformerTextBox
            // 
            this.TransformerTextBox.Enabled = false;
            this.TransformerTextBox.Location = new System.Drawing.Point(231, 237);
            this.TransformerTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.TransformerTextBox.MaxLength = 19;
            this.TransformerTextBox.Name = "TransformerTextBox";
            this.TransformerTextBox.Size = new System.Drawing.Size(200, 26);
            this.TransformerTextBox.TabIndex = 23;
            // 
            // TransformerLabel
            // 
            this.TransformerLabel.AutoSize = true;
            this.TransformerLabel.Location = new System.Drawing.Point(30, 240);
            this.TransformerLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TransformerLabel.Name = "TransformerLabel";
            this.TransformerLabel.Size = new System.Drawing.Size(95, 20);
            this.TransformerLabel.TabIndex = 22;
            this.TransformerLabel.Text = "Transformer";
            // 
            // SetTimeToSystemButton
            // 
            this.SetTimeToSystemButton.Location = new System.Drawing.Point(250, 92);
            this.SetTimeToSystemButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SetTimeToSystemButton.Name = "SetTimeToSystemButton";
            this.SetTimeToSystemButton.Size = new System.Drawing.Size(273, 35);
            this.SetTimeToSystemButton.TabIndex = 27;
            this.SetTimeToSystemButton.Text = "Set Clock to System Time";
            this.SetTimeToSystemButton.UseVisualStyleBackColor = true;
            this.SetTimeToSystemButton.Click += new System.EventHandler(this.SetTimeToSystemButton_Click);
            // 
            // LoadConfigurationFileButton
            // 
            this.LoadConfigurationFileButton.Location = new System.Drawing.Point(1004, 622);
            this.LoadConfigurationFileButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.LoadConfigurationFileButton.Name = "LoadConfigurationFileButton";
            this.LoadConfigurationFileButton.Size = new System.Drawing.Size(166, 35);
            this.LoadConfigurationFileButton.TabIndex = 30;
            this.LoadConfigurationFileButton.Text = "Write To Device";
            this.LoadConfigurationFileButton.UseVisualStyleBackColor = true;
            this.LoadConfigurationFileButton.Click += new System.EventHandler(this.U_LoadConfigurationFile_Click);
            // 
            // SaveConfigurationFileButton
            // 
            this.SaveConfigurationFileButton.Cursor = System.Windows.Forms.Cursors.Default;
            this.SaveConfigurationFileButton.Location = new System.Drawing.Point(800, 622);
            this.SaveConfigurationFileButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SaveConfigurationFileButton.Name = "SaveConfigurationFileButton";
            this.SaveConfigurationFileButton.Size = new System.Drawing.Size(180, 35);
            this.SaveConfigurationFileButton.TabIndex = 31;
            this.SaveConfigurationFileButton.Text = "Read From Device";
            this.SaveConfigurationFileButton.UseVisualStyleBackColor = true;
            this.SaveConfigurationFileButton.Click += new System.EventHandler(this.SaveConfigurationFileButton_Click);
            // 
            // ConfigurationFileLabel
            // 
            this.ConfigurationFileLabel.AutoSize = true;
            this.ConfigurationFileLabel.Location = new System.Drawing.Point(795, 597);
            this.ConfigurationFileLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ConfigurationFileLabel.Name = "ConfigurationFileLabel";
            this.ConfigurationFileLabel.Size = new System.Drawing.Size(133, 20);
            this.ConfigurationFileLabel.TabIndex = 28;
            this.ConfigurationFileLabel.Text = "Configuration File";
            // 
            // UpdateFirmwareButton
            // 
            this.UpdateFirmwareButton.Enabled = false;
            this.UpdateFirmwareButton.Location = new System.Drawing.Point(970, 31);
            this.UpdateFirmwareButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.UpdateFirmwareButton.Name = "UpdateFirmwareButton";
            this.UpdateFirmwareButton.Size = new System.Drawing.Size(200, 35);
            this.UpdateFirmwareButton.TabIndex = 29;
            this.UpdateFirmwareButton.Text = "Update Firmware";
            this.UpdateFirmwareButton.UseVisualStyleBackColor = true;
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
            this.BaudRateComboBox.Location = new System.Drawing.Point(144, 85);
            this.BaudRateComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.BaudRateComboBox.Name = "BaudRateComboBox";
            this.BaudRateComboBox.Size = new System.Drawing.Size(148, 28);
            this.BaudRateComboBox.TabIndex = 8;
            // 
            // OilTypeComboBox
            // 
            this.OilTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.OilTypeComboBox.Enabled = false;
            this.OilTypeComboBox.FormattingEnabled = true;
            this.OilTypeComboBox.Items.AddRange(new object[] {
            "Mineral",
            "Silicone",
            "Natural Ester",
            "Synthetic Ester"});
            this.OilTypeComboBox.Location = new System.Drawing.Point(231, 31);
            this.OilTypeComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.OilTypeComboBox.Name = "OilTypeComboBox";
            this.OilTypeComboBox.Size = new System.Drawing.Size(252, 28);
            this.OilTypeComboBox.TabIndex = 1;
            this.OilTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.U_OilTypeSelect_SelectedIndexChanged);
            // 
            // OilTypeNameTextBox
            // 
            this.OilTypeNameTextBox.Location = new System.Drawing.Point(248, 17);
            this.OilTypeNameTextBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.OilTypeNameTextBox.MaxLength = 15;
            this.OilTypeNameTextBox.Name = "OilTypeNameTextBox";
            this.OilTypeNameTextBox.Size = new System.Drawing.Size(148, 26);
            this.OilTypeNameTextBox.TabIndex = 1;
            // 
            // OperatingModeComboBox
            // 
            this.OperatingModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.OperatingModeComboBox.Enabled = false;
            this.OperatingModeComboBox.FormattingEnabled = true;
            this.OperatingModeComboBox.Items.AddRange(new object[] {
            "Field",
            "Lab"});
            this.OperatingModeComboBox.Location = new System.Drawing.Point(231, 85);
            this.OperatingModeComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.OperatingModeComboBox.Name = "OperatingModeComboBox";
            this.OperatingModeComboBox.Size = new System.Drawing.Size(252, 28);
            this.OperatingModeComboBox.TabIndex = 4;
            // 
            // UpdateButton
            // 
            this.UpdateButton.Location = new System.Drawing.Point(34, 622);
            this.UpdateButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.UpdateButton.Name = "UpdateButton";
            this.UpdateButton.Size = new System.Drawing.Size(472, 35);
            this.UpdateButton.TabIndex = 32;
            this.UpdateButton.Text = "Update";
            this.UpdateButton.UseVisualStyleBackColor = true;
            this.UpdateButton.Click += new System.EventHandler(this.U_ApplyButton_Click);
            // 
            // CustomOilPanelLabel
            // 
            this.CustomOilPanelLabel.AutoSize = true;
            this.CustomOilPanelLabel.Enabled = false;
            this.CustomOilPanelLabel.Location = new System.Drawing.Point(30, 280);
            this.CustomOilPanelLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CustomOilPanelLabel.Name = "CustomOilPanelLabel";
            this.CustomOilPanelLabel.Size = new System.Drawing.Size(216, 20);
            this.CustomOilPanelLabel.TabIndex = 34;
            this.CustomOilPanelLabel.Text = "Synthetic Ester Configuration";
            // 
            // CustomOilPanel
            // 
            this.CustomOilPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CustomOilPanel.Controls.Add(this.OstwaldOffsetBArrowlessNumericControl);
            this.CustomOilPanel.Controls.Add(this.OstwaldOffsetBLabel);
            this.CustomOilPanel.Controls.Add(this.OstwaldBUnitLabel);
            this.CustomOilPanel.Controls.Add(this.OstwaldSlopeMArrowlessNumericControl);
            this.CustomOilPanel.Controls.Add(this.OilTypeNameLabel);
            this.CustomOilPanel.Controls.Add(this.OstwaldSlopeMLabel);
            this.CustomOilPanel.Controls.Add(this.OstwaldMUnitLabel);
            this.CustomOilPanel.Controls.Add(this.OilTypeNameTextBox);
            this.CustomOilPanel.Enabled = false;
            this.CustomOilPanel.Location = new System.Drawing.Point(34, 305);
            this.CustomOilPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.CustomOilPanel.Name = "CustomOilPanel";
            this.CustomOilPanel.Size = new System.Drawing.Size(472, 157);
            this.CustomOilPanel.TabIndex = 35;
            // 
            // OstwaldOffsetBArrowlessNumericControl
            // 
            this.OstwaldOffsetBArrowlessNumericControl.DecimalPlaces = 6;
            this.OstwaldOffsetBArrowlessNumericControl.Location = new System.Drawing.Point(248, 109);
            this.OstwaldOffsetBArrowlessNumericControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.OstwaldOffsetBArrowlessNumericControl.Maximum = new decimal(new int[] {
            -2,
            0,
            0,
            0});
            this.OstwaldOffsetBArrowlessNumericControl.Minimum = new decimal(new int[] {
            1000000,
            0,
            0,
            -2147483648});
            this.OstwaldOffsetBArrowlessNumericControl.Name = "OstwaldOffsetBArrowlessNumericControl";
            this.OstwaldOffsetBArrowlessNumericControl.Size = new System.Drawing.Size(150, 26);
            this.OstwaldOffsetBArrowlessNumericControl.TabIndex = 6;
            this.OstwaldOffsetBArrowlessNumericControl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // OstwaldSlopeMArrowlessNumericControl
            // 
            this.OstwaldSlopeMArrowlessNumericControl.DecimalPlaces = 6;
            this.OstwaldSlopeMArrowlessNumericControl.Location = new System.Drawing.Point(248, 63);
            this.OstwaldSlopeMArrowlessNumericControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.OstwaldSlopeMArrowlessNumericControl.Maximum = new decimal(new int[] {
            -2,
            0,
            0,
            0});
            this.OstwaldSlopeMArrowlessNumericControl.Minimum = new decimal(new int[] {
            1000000,
            0,
            0,
            -2147483648});
            this.OstwaldSlopeMArrowlessNumericControl.Name = "OstwaldSlopeMArrowlessNumericControl";
            this.OstwaldSlopeMArrowlessNumericControl.Size = new System.Drawing.Size(150, 26);
            this.OstwaldSlopeMArrowlessNumericControl.TabIndex = 3;
            this.OstwaldSlopeMArrowlessNumericControl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // DeviceDatePicker
            // 
            this.DeviceDatePicker.Enabled = false;
            this.DeviceDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DeviceDatePicker.Location = new System.Drawing.Point(30, 38);
            this.DeviceDatePicker.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DeviceDatePicker.Name = "DeviceDatePicker";
            this.DeviceDatePicker.Size = new System.Drawing.Size(154, 26);
            this.DeviceDatePicker.TabIndex = 25;
            // 
            // DeviceTimePicker
            // 
            this.DeviceTimePicker.Enabled = false;
            this.DeviceTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.DeviceTimePicker.Location = new System.Drawing.Point(201, 38);
            this.DeviceTimePicker.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DeviceTimePicker.Name = "DeviceTimePicker";
            this.DeviceTimePicker.Size = new System.Drawing.Size(144, 26);
            this.DeviceTimePicker.TabIndex = 26;
            // 
            // CalibrationDatePicker
            // 
            this.CalibrationDatePicker.Enabled = false;
            this.CalibrationDatePicker.Location = new System.Drawing.Point(154, 31);
            this.CalibrationDatePicker.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.CalibrationDatePicker.MaxDate = new System.DateTime(3000, 12, 31, 0, 0, 0, 0);
            this.CalibrationDatePicker.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.CalibrationDatePicker.Name = "CalibrationDatePicker";
            this.CalibrationDatePicker.Size = new System.Drawing.Size(298, 26);
            this.CalibrationDatePicker.TabIndex = 3;
            this.CalibrationDatePicker.Visible = false;
            // 
            // ConnectionSettingsChangeWarning
            // 
            this.ConnectionSettingsChangeWarning.AutoSize = true;
            this.ConnectionSettingsChangeWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ConnectionSettingsChangeWarning.Location = new System.Drawing.Point(627, 311);
            this.ConnectionSettingsChangeWarning.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ConnectionSettingsChangeWarning.Name = "ConnectionSettingsChangeWarning";
            this.ConnectionSettingsChangeWarning.Size = new System.Drawing.Size(527, 20);
            this.ConnectionSettingsChangeWarning.TabIndex = 10;
            this.ConnectionSettingsChangeWarning.Text = "Changes to connection settings require the device to be power cycled";
            // 
            // CalibrationPanel
            // 
            this.CalibrationPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CalibrationPanel.Controls.Add(this.DcCommandButton);
            this.CalibrationPanel.Controls.Add(this.DaCommandButton);
            this.CalibrationPanel.Controls.Add(this.DbCommandButton);
            this.CalibrationPanel.Controls.Add(this.CalibrationDatePicker);
            this.CalibrationPanel.Controls.Add(this.CalibrationGasLabel);
            this.CalibrationPanel.Controls.Add(this.CalibrationGasUnitLabel);
            this.CalibrationPanel.Controls.Add(this.CalibrationDateLabel);
            this.CalibrationPanel.Controls.Add(this.CalibrationGasArrowlessNumericControl);
            this.CalibrationPanel.Enabled = false;
            this.CalibrationPanel.Location = new System.Drawing.Point(34, 472);
            this.CalibrationPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.CalibrationPanel.Name = "CalibrationPanel";
            this.CalibrationPanel.Size = new System.Drawing.Size(472, 133);
            this.CalibrationPanel.TabIndex = 37;
            this.CalibrationPanel.Visible = false;
            // 
            // DcCommandButton
            // 
            this.DcCommandButton.Location = new System.Drawing.Point(324, 86);
            this.DcCommandButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DcCommandButton.Name = "DcCommandButton";
            this.DcCommandButton.Size = new System.Drawing.Size(130, 35);
            this.DcCommandButton.TabIndex = 8;
            this.DcCommandButton.Text = "DC Command";
            this.DcCommandButton.UseVisualStyleBackColor = true;
            this.DcCommandButton.Click += new System.EventHandler(this.U_DcCommand_Click);
            // 
            // DaCommandButton
            // 
            this.DaCommandButton.Location = new System.Drawing.Point(4, 17);
            this.DaCommandButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DaCommandButton.Name = "DaCommandButton";
            this.DaCommandButton.Size = new System.Drawing.Size(130, 35);
            this.DaCommandButton.TabIndex = 7;
            this.DaCommandButton.Text = "DA Command";
            this.DaCommandButton.UseVisualStyleBackColor = true;
            this.DaCommandButton.Click += new System.EventHandler(this.U_DaCommand_Click);
            // 
            // DbCommandButton
            // 
            this.DbCommandButton.Location = new System.Drawing.Point(184, 86);
            this.DbCommandButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DbCommandButton.Name = "DbCommandButton";
            this.DbCommandButton.Size = new System.Drawing.Size(112, 35);
            this.DbCommandButton.TabIndex = 6;
            this.DbCommandButton.Text = "DB";
            this.DbCommandButton.UseVisualStyleBackColor = true;
            this.DbCommandButton.Click += new System.EventHandler(this.U_DbCommand_Click);
            // 
            // CalibrationGasArrowlessNumericControl
            // 
            this.CalibrationGasArrowlessNumericControl.Location = new System.Drawing.Point(10, 91);
            this.CalibrationGasArrowlessNumericControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.CalibrationGasArrowlessNumericControl.Maximum = new decimal(new int[] {
            -2,
            0,
            0,
            0});
            this.CalibrationGasArrowlessNumericControl.Name = "CalibrationGasArrowlessNumericControl";
            this.CalibrationGasArrowlessNumericControl.Size = new System.Drawing.Size(90, 26);
            this.CalibrationGasArrowlessNumericControl.TabIndex = 2;
            this.CalibrationGasArrowlessNumericControl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // DeviceClockPanelLabel
            // 
            this.DeviceClockPanelLabel.AutoSize = true;
            this.DeviceClockPanelLabel.Location = new System.Drawing.Point(627, 368);
            this.DeviceClockPanelLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.DeviceClockPanelLabel.Name = "DeviceClockPanelLabel";
            this.DeviceClockPanelLabel.Size = new System.Drawing.Size(100, 20);
            this.DeviceClockPanelLabel.TabIndex = 24;
            this.DeviceClockPanelLabel.Text = "Device Clock";
            // 
            // ModbusAddressArrowlessNumericControl
            // 
            this.ModbusAddressArrowlessNumericControl.Location = new System.Drawing.Point(168, 32);
            this.ModbusAddressArrowlessNumericControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ModbusAddressArrowlessNumericControl.Maximum = new decimal(new int[] {
            247,
            0,
            0,
            0});
            this.ModbusAddressArrowlessNumericControl.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ModbusAddressArrowlessNumericControl.Name = "ModbusAddressArrowlessNumericControl";
            this.ModbusAddressArrowlessNumericControl.Size = new System.Drawing.Size(126, 26);
            this.ModbusAddressArrowlessNumericControl.TabIndex = 6;
            this.ModbusAddressArrowlessNumericControl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // UpdateConnectionButton
            // 
            this.UpdateConnectionButton.Location = new System.Drawing.Point(338, 135);
            this.UpdateConnectionButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.UpdateConnectionButton.Name = "UpdateConnectionButton";
            this.UpdateConnectionButton.Size = new System.Drawing.Size(177, 35);
            this.UpdateConnectionButton.TabIndex = 39;
            this.UpdateConnectionButton.Text = "Update";
            this.UpdateConnectionButton.UseVisualStyleBackColor = true;
            this.UpdateConnectionButton.Click += new System.EventHandler(this.U_ApplyConnection_Click);
            // 
            // CommunicationSettingsPanel
            // 
            this.CommunicationSettingsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CommunicationSettingsPanel.Controls.Add(this.BaudRateComboBox);
            this.CommunicationSettingsPanel.Controls.Add(this.DestinationAddressLabel);
            this.CommunicationSettingsPanel.Controls.Add(this.DestinationAddressArrowlessNumericControl);
            this.CommunicationSettingsPanel.Controls.Add(this.SourceAddressLabel);
            this.CommunicationSettingsPanel.Controls.Add(this.SourceAddressArrowlessNumericControl);
            this.CommunicationSettingsPanel.Controls.Add(this.StopBitsComboBox);
            this.CommunicationSettingsPanel.Controls.Add(this.ParityBitComboBox);
            this.CommunicationSettingsPanel.Controls.Add(this.StopBitLabel);
            this.CommunicationSettingsPanel.Controls.Add(this.ParityBitLabel);
            this.CommunicationSettingsPanel.Controls.Add(this.ModbusAddressLabel);
            this.CommunicationSettingsPanel.Controls.Add(this.UpdateConnectionButton);
            this.CommunicationSettingsPanel.Controls.Add(this.ModbusAddressArrowlessNumericControl);
            this.CommunicationSettingsPanel.Controls.Add(this.BaudRateLabel);
            this.CommunicationSettingsPanel.Enabled = false;
            this.CommunicationSettingsPanel.Location = new System.Drawing.Point(632, 112);
            this.CommunicationSettingsPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.CommunicationSettingsPanel.Name = "CommunicationSettingsPanel";
            this.CommunicationSettingsPanel.Size = new System.Drawing.Size(544, 193);
            this.CommunicationSettingsPanel.TabIndex = 40;
            // 
            // DestinationAddressLabel
            // 
            this.DestinationAddressLabel.AutoSize = true;
            this.DestinationAddressLabel.Location = new System.Drawing.Point(18, 89);
            this.DestinationAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.DestinationAddressLabel.Name = "DestinationAddressLabel";
            this.DestinationAddressLabel.Size = new System.Drawing.Size(90, 20);
            this.DestinationAddressLabel.TabIndex = 46;
            this.DestinationAddressLabel.Text = "Destination";
            this.DestinationAddressLabel.Visible = false;
            // 
            // DestinationAddressArrowlessNumericControl
            // 
            this.DestinationAddressArrowlessNumericControl.Location = new System.Drawing.Point(166, 85);
            this.DestinationAddressArrowlessNumericControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DestinationAddressArrowlessNumericControl.Maximum = new decimal(new int[] {
            65519,
            0,
            0,
            0});
            this.DestinationAddressArrowlessNumericControl.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DestinationAddressArrowlessNumericControl.Name = "DestinationAddressArrowlessNumericControl";
            this.DestinationAddressArrowlessNumericControl.Size = new System.Drawing.Size(126, 26);
            this.DestinationAddressArrowlessNumericControl.TabIndex = 47;
            this.DestinationAddressArrowlessNumericControl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DestinationAddressArrowlessNumericControl.Visible = false;
            // 
            // SourceAddressLabel
            // 
            this.SourceAddressLabel.AutoSize = true;
            this.SourceAddressLabel.Location = new System.Drawing.Point(18, 35);
            this.SourceAddressLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SourceAddressLabel.Name = "SourceAddressLabel";
            this.SourceAddressLabel.Size = new System.Drawing.Size(60, 20);
            this.SourceAddressLabel.TabIndex = 44;
            this.SourceAddressLabel.Text = "Source";
            // 
            // SourceAddressArrowlessNumericControl
            // 
            this.SourceAddressArrowlessNumericControl.Location = new System.Drawing.Point(166, 32);
            this.SourceAddressArrowlessNumericControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SourceAddressArrowlessNumericControl.Maximum = new decimal(new int[] {
            65519,
            0,
            0,
            0});
            this.SourceAddressArrowlessNumericControl.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SourceAddressArrowlessNumericControl.Name = "SourceAddressArrowlessNumericControl";
            this.SourceAddressArrowlessNumericControl.Size = new System.Drawing.Size(126, 26);
            this.SourceAddressArrowlessNumericControl.TabIndex = 45;
            this.SourceAddressArrowlessNumericControl.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SourceAddressArrowlessNumericControl.Visible = false;
            // 
            // StopBitsComboBox
            // 
            this.StopBitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StopBitsComboBox.Enabled = false;
            this.StopBitsComboBox.FormattingEnabled = true;
            this.StopBitsComboBox.Items.AddRange(new object[] {
            "1",
            "2"});
            this.StopBitsComboBox.Location = new System.Drawing.Point(417, 85);
            this.StopBitsComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.StopBitsComboBox.Name = "StopBitsComboBox";
            this.StopBitsComboBox.Size = new System.Drawing.Size(96, 28);
            this.StopBitsComboBox.TabIndex = 43;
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
            this.ParityBitComboBox.Location = new System.Drawing.Point(417, 29);
            this.ParityBitComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ParityBitComboBox.Name = "ParityBitComboBox";
            this.ParityBitComboBox.Size = new System.Drawing.Size(96, 28);
            this.ParityBitComboBox.TabIndex = 42;
            // 
            // StopBitLabel
            // 
            this.StopBitLabel.AutoSize = true;
            this.StopBitLabel.Location = new System.Drawing.Point(333, 89);
            this.StopBitLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StopBitLabel.Name = "StopBitLabel";
            this.StopBitLabel.Size = new System.Drawing.Size(74, 20);
            this.StopBitLabel.TabIndex = 41;
            this.StopBitLabel.Text = "Stop Bits";
            // 
            // ParityBitLabel
            // 
            this.ParityBitLabel.AutoSize = true;
            this.ParityBitLabel.Location = new System.Drawing.Point(333, 35);
            this.ParityBitLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ParityBitLabel.Name = "ParityBitLabel";
            this.ParityBitLabel.Size = new System.Drawing.Size(71, 20);
            this.ParityBitLabel.TabIndex = 40;
            this.ParityBitLabel.Text = "Parity Bit";
            // 
            // CommunicationSettingsPanelLabel
            // 
            this.CommunicationSettingsPanelLabel.AutoSize = true;
            this.CommunicationSettingsPanelLabel.Enabled = false;
            this.CommunicationSettingsPanelLabel.Location = new System.Drawing.Point(627, 89);
            this.CommunicationSettingsPanelLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.CommunicationSettingsPanelLabel.Name = "CommunicationSettingsPanelLabel";
            this.CommunicationSettingsPanelLabel.Size = new System.Drawing.Size(190, 20);
            this.CommunicationSettingsPanelLabel.TabIndex = 41;
            this.CommunicationSettingsPanelLabel.Text = "Communications Settings";
            this.CommunicationSettingsPanelLabel.Visible = false;
            // 
            // DeviceClockPanel
            // 
            this.DeviceClockPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DeviceClockPanel.Controls.Add(this.DeviceDatePicker);
            this.DeviceClockPanel.Controls.Add(this.SetTimeToSystemButton);
            this.DeviceClockPanel.Controls.Add(this.DeviceTimePicker);
            this.DeviceClockPanel.Enabled = false;
            this.DeviceClockPanel.Location = new System.Drawing.Point(632, 392);
            this.DeviceClockPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DeviceClockPanel.Name = "DeviceClockPanel";
            this.DeviceClockPanel.Size = new System.Drawing.Size(544, 139);
            this.DeviceClockPanel.TabIndex = 42;
            // 
            // SwitchProtocolButton
            // 
            this.SwitchProtocolButton.Enabled = false;
            this.SwitchProtocolButton.Location = new System.Drawing.Point(632, 31);
            this.SwitchProtocolButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SwitchProtocolButton.Name = "SwitchProtocolButton";
            this.SwitchProtocolButton.Size = new System.Drawing.Size(204, 35);
            this.SwitchProtocolButton.TabIndex = 43;
            this.SwitchProtocolButton.Text = "Switch Operating Mode";
            this.SwitchProtocolButton.UseVisualStyleBackColor = true;
            this.SwitchProtocolButton.Visible = false;
            this.SwitchProtocolButton.Click += new System.EventHandler(this.SwitchProtocolButton_Click);
            // 
            // DeviceClockTimer
            // 
            this.DeviceClockTimer.Interval = 250;
            this.DeviceClockTimer.Tick += new System.EventHandler(this.DeviceClockTimer_Tick);
            // 
            // VerticalDividerPictureBox
            // 
            this.VerticalDividerPictureBox.Image = global::DortaRia.Properties.Resources.divider;
            this.VerticalDividerPictureBox.InitialImage = ((System.Drawing.Image)(resources.GetObject("VerticalDividerPictureBox.InitialImage")));
            this.VerticalDividerPictureBox.Location = new System.Drawing.Point(565, 5);
            this.VerticalDividerPictureBox.Name = "VerticalDividerPictureBox";
            this.VerticalDividerPictureBox.Size = new System.Drawing.Size(10, 681);
            this.VerticalDividerPictureBox.TabIndex = 44;
            this.VerticalDividerPictureBox.TabStop = false;
            // 
            // TabConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 692);
            this.Controls.Add(this.VerticalDividerPictureBox);
            this.Controls.Add(this.SwitchProtocolButton);
            this.Controls.Add(this.DeviceClockPanel);
            this.Controls.Add(this.CommunicationSettingsPanelLabel);
            this.Controls.Add(this.CommunicationSettingsPanel);
            this.Controls.Add(this.DeviceClockPanelLabel);
            this.Controls.Add(this.CalibrationPanel);
            this.Controls.Add(this.CustomOilPanel);
            this.Controls.Add(this.CustomOilPanelLabel);
            this.Controls.Add(this.ConnectionSettingsChangeWarning);
            this.Controls.Add(this.UpdateButton);
            this.Controls.Add(this.OperatingModeComboBox);
            this.Controls.Add(this.OilTypeComboBox);
            this.Controls.Add(this.UpdateFirmwareButton);
            this.Controls.Add(this.ConfigurationFileLabel);
            this.Controls.Add(this.SaveConfigurationFileButton);
            this.Controls.Add(this.LoadConfigurationFileButton);
            this.Controls.Add(this.TransformerTextBox);
            this.Controls.Add(this.TransformerLabel);
            this.Controls.Add(this.SubstationTextBox);
            this.Controls.Add(this.SubstationLabel);
            this.Controls.Add(this.OwnerTextBox);
            this.Controls.Add(this.OwnerLabel);
            this.Controls.Add(this.OperatingModeLabel);
            this.Controls.Add(this.OilTypeLabel);
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.Name = "TabConfiguration";
            this.Padding = new System.Windows.Forms.Padding(30, 31, 30, 31);
            this.Text = "Configuration";
            this.CustomOilPanel.ResumeLayout(false);
            this.CustomOilPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OstwaldOffsetBArrowlessNumericControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.OstwaldSlopeMArrowlessNumericControl)).EndInit();
            this.CalibrationPanel.ResumeLayout(false);
            this.CalibrationPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CalibrationGasArrowlessNumericControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ModbusAddressArrowlessNumericControl)).EndInit();
            this.CommunicationSettingsPanel.ResumeLayout(false);
            this.CommunicationSettingsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DestinationAddressArrowlessNumericControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SourceAddressArrowlessNumericControl)).EndInit();
            this.DeviceClockPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.VerticalDividerPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label CalibrationGasLabel;
        private System.Windows.Forms.Label CalibrationGasUnitLabel;
        private System.Windows.Forms.Label ModbusAddressLabel;
        private System.Windows.Forms.Label OstwaldSlopeMLabel;
        private System.Windows.Forms.Label OstwaldMUnitLabel;
        private System.Windows.Forms.Label OstwaldOffsetBLabel;
        private System.Windows.Forms.Label OstwaldBUnitLabel;
        private System.Windows.Forms.Label OilTypeNameLabel;
        private System.Windows.Forms.Label CalibrationDateLabel;
        private System.Windows.Forms.Label OilTypeLabel;
        private System.Windows.Forms.Label OperatingModeLabel;
        private System.Windows.Forms.Label BaudRateLabel;
        private System.Windows.Forms.TextBox OwnerTextBox;
        private System.Windows.Forms.Label OwnerLabel;
        private System.Windows.Forms.TextBox SubstationTextBox;
        private System.Windows.Forms.Label SubstationLabel;
        private System.Windows.Forms.TextBox TransformerTextBox;
        private System.Windows.Forms.Label TransformerLabel;
        private System.Windows.Forms.Button SetTimeToSystemButton;
        private System.Windows.Forms.Button LoadConfigurationFileButton;
        private System.Windows.Forms.Button SaveConfigurationFileButton;
        private System.Windows.Forms.Label ConfigurationFileLabel;
        private System.Windows.Forms.Button UpdateFirmwareButton;
        private System.Windows.Forms.ComboBox BaudRateComboBox;
        private System.Windows.Forms.ComboBox OilTypeComboBox;
        private System.Windows.Forms.TextBox OilTypeNameTextBox;
        private System.Windows.Forms.ComboBox OperatingModeComboBox;
        private System.Windows.Forms.Button UpdateButton;
        private ArrowlessNumericControl ModbusAddressArrowlessNumericControl;
        private ArrowlessNumericControl OstwaldSlopeMArrowlessNumericControl;
        private ArrowlessNumericControl OstwaldOffsetBArrowlessNumericControl;
        private ArrowlessNumericControl CalibrationGasArrowlessNumericControl;
        private System.Windows.Forms.Label CustomOilPanelLabel;
        private System.Windows.Forms.Panel CustomOilPanel;
        private System.Windows.Forms.DateTimePicker DeviceDatePicker;
        private System.Windows.Forms.DateTimePicker DeviceTimePicker;
        private System.Windows.Forms.DateTimePicker CalibrationDatePicker;
        private System.Windows.Forms.Label ConnectionSettingsChangeWarning;
        private System.Windows.Forms.Panel CalibrationPanel;
        private System.Windows.Forms.Label DeviceClockPanelLabel;
        private System.Windows.Forms.Button UpdateConnectionButton;
        private System.Windows.Forms.Panel CommunicationSettingsPanel;
        private System.Windows.Forms.Label CommunicationSettingsPanelLabel;
        private System.Windows.Forms.Panel DeviceClockPanel;
        private System.Windows.Forms.Button SwitchProtocolButton;
        private System.Windows.Forms.Label ParityBitLabel;
        private System.Windows.Forms.Label StopBitLabel;
        private System.Windows.Forms.Button DaCommandButton;
        private System.Windows.Forms.Button DbCommandButton;
        private System.Windows.Forms.Button DcCommandButton;
        private System.Windows.Forms.ComboBox StopBitsComboBox;
        private System.Windows.Forms.ComboBox ParityBitComboBox;
        private System.Windows.Forms.Timer TabHeartbeatTimer;
        private System.Windows.Forms.Timer DeviceClockTimer;
        private System.Windows.Forms.Label DestinationAddressLabel;
        private ArrowlessNumericControl DestinationAddressArrowlessNumericControl;
        private System.Windows.Forms.Label SourceAddressLabel;
        private ArrowlessNumericControl SourceAddressArrowlessNumericControl;
        private System.Windows.Forms.PictureBox VerticalDividerPictureBox;
    }
}
