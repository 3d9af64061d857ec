namespace DortaRia.Helpers
{
    /// <summary>
    /// The device settings that the Configuration page saves to, loads from and applies. They are
    /// properties because System.Text.Json serializes properties only.
    /// </summary>
    public struct DeviceConfiguration
    {
        public string Owner { get; set; }
        public string Substation { get; set; }
        public string Transformer { get; set; }
        public int BaudRate { get; set; }
        public byte ModbusAddress { get; set; }
        public ushort Dnp3SourceAddress { get; set; }
        public ushort Dnp3DestinationAddress { get; set; }
        public ushort OilTypeSelection { get; set; }
        public ushort OperatingMode { get; set; }
        public ushort ParityStopBits { get; set; }
        public string CustomOilName { get; set; }
        public float OstwaldSlopeM { get; set; }
        public float OstwaldOffsetB { get; set; }
    }
}
