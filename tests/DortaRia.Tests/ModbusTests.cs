using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using DortaRia;
using DortaRia.Helpers;
using Xunit;
using static DortaRia.ModbusRTU;

namespace DortaRia.Tests
{
    /// <summary>
    /// Hands each request to the simulated monitor and keeps the request frames.
    /// </summary>
    class RecordingGridscan : VirtualDevice
    {
        /// <summary>
        /// Wrapped rather than inherited: each request is passed on unchanged and the simulated
        /// device does the answering.
        /// </summary>
        private readonly VirtualGridscan5000 _device = new VirtualGridscan5000();
        public List<byte[]> Requests { get; } = new List<byte[]>();

        public override byte[] Respond(byte[] request, int offset, int length)
        {
            // Copies only the request's octets, so each recorded frame starts at the address
            // whatever offset the caller used.
            Requests.Add(new ArraySegment<byte>(request, offset, length).ToArray());
            return _device.Respond(request, offset, length);
        }
    }

    /// <summary>
    /// Answers every request with the same reply.
    /// </summary>
    class FixedReply : VirtualDevice
    {
        private readonly byte[] _reply;
        public FixedReply(byte[] reply) { _reply = reply; }
        /// <summary>
        /// Ignores the request and returns the same array every time.
        /// </summary>
        public override byte[] Respond(byte[] request, int offset, int length) => _reply;
    }

    public class ModbusTests
    {
        /// <summary>
        /// Every device built here talks to address 1; passing a recorder or a FixedReply swaps
        /// what answers.
        /// </summary>
        internal static Series5000ModbusDevice Demo(VirtualDevice device = null)
            => Series5000ModbusDevice.GetInstance(new VirtualChannel(device ?? new VirtualGridscan5000()), 1);

        static byte[] Hex(string hex) => hex.Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray();

        [Fact]
        public async Task DemoModeReadsWhatThePagesShow()
        {
            var device = Demo();

            // Hydrogen and oil temperature are checked as ranges; the PCB temperature, status and
            // strings are checked exactly.
            Assert.InRange(await device.GetHydrogenPpm(), 2800u, 3200u);
            Assert.InRange(Series5000.TemperatureToDouble(await device.GetOilTemperature()), 20, 45);
            Assert.Equal(0, Series5000.TemperatureToDouble(await device.GetPcbTemperature()));
            Assert.Equal(Series5000.ESensorState.HYDROGEN_MEASUREMENT_CYCLE, (await device.GetStatus()).SensorState);
            Assert.True((await device.GetErrorStatus()).HeaterFault);
            Assert.Equal("Virtual", await device.GetModelNumber());
            Assert.Equal("Virtual v0.1", await device.GetFirmwareRevision());
            Assert.Equal("Demo Device", await device.GetOwnerName());
            Assert.Equal("Virtual", await device.GetTransformerName());
            Assert.Equal(BaudRate.BR19200, await device.GetBaudRate());
            Assert.Equal(1, (await device.GetModbusParameters()).Address);
            Assert.Equal(DateTime.Now.Date, (await device.GetDeviceTime()).ToDateTime().Date);
            // Pressure is not offered by this device, so the call throws instead of returning a
            // value.
            await Assert.ThrowsAsync<Series5000.FeatureNotSupportedException>(() => device.GetPressure());
        }

        [Fact]
        public async Task WritesUseFunction6ForOneRegisterAnd16ForMore()
        {
            var recorder = new RecordingGridscan();
            var device = Demo(recorder);

            await device.SetOwnerName("Owner");
            await device.SetDeviceTime(new Series5000.DeviceDateTime(new DateTime(2024, 3, 7, 14, 5, 30, 500)));
            await device.SetModbusParameters(new DeviceParameters(5));

            // Function 16 to register 0x00C9 (201) for 10 registers, 20 octets: Owner followed by
            // zero padding of the fixed-length string.
            Assert.Equal(Hex("01 10 00 C9 00 0A 14 4F 77 6E 65 72 00"), recorder.Requests[0].Take(13));
            // The time goes to register 0x00AF (175) as 4 registers, 8 octets, in the same layout
            // that F_DeviceTime decodes below.
            Assert.Equal(Hex("01 10 00 AF 00 04 08 03 18 0E 07 1E 05 01 F4"), recorder.Requests[1].Take(15));
            // One register uses function 6: Modbus address 5 is written to register 0x0096 (150).
            Assert.Equal(Hex("01 06 00 96 00 05"), recorder.Requests[2].Take(6));

            var demo = new RecordingGridscan();
            await Demo(demo).SetCustomOilConfiguration("Blend", 1.5f, 0.25f);
            // Only the last request of the custom oil sequence is checked: function 6 writing 2 to
            // register 0x0094 (148).
            Assert.Equal(Hex("01 06 00 94 00 02"), demo.Requests.Last().Take(6));
        }

        [Fact]
        public async Task SwitchToDnp3WritesBackTheKeyItRead()
        {
            var recorder = new RecordingGridscan();

            Assert.True(await Demo(recorder).SwitchToProtocol(typeof(DNP3)));

            // The switch first reads one register at 0x00C8, then writes that register with
            // function 6; the written value is not checked here.
            Assert.Equal(Hex("01 03 00 C8 00 01"), recorder.Requests[0].Take(6));
            Assert.Equal(Hex("01 06 00 C8"), recorder.Requests[1].Take(4));
        }

        [Fact]
        public async Task PressureUnitIsWrittenToItsRegister()
        {
            var recorder = new RecordingGridscan();

            // The simulated monitor has no pressure registers, so it refuses the write.
            await Assert.ThrowsAsync<RequestFailureException>(() => Demo(recorder).SetPressureUnit(PressureUnit.Bars));

            // Bars is written as 2 to register 0x0099 (153), and Single asserts that exactly one
            // request was sent despite the refusal.
            Assert.Equal(Hex("01 06 00 99 00 02"), recorder.Requests.Single().Take(6));
        }

        [Fact]
        public async Task FailedWritesReachTheCaller()
        {
            var device = Demo();
            // After SetMaxRetries(-1), each write below is expected to end in TimeoutException;
            // the test checks that every one lets it reach the caller, both serial parameter sets
            // included.
            device.SetMaxRetries(-1);

            await Assert.ThrowsAsync<TimeoutException>(() => device.SetOwnerName("Owner"));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetSubstationName("Substation"));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetTransformerName("Transformer"));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetDeviceTime(new Series5000.DeviceDateTime(DateTime.Now)));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetOperatingMode(OperatingMode.Lab));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetSelectedOilType(OilTypeSelection.SyntheticEster));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetPressureUnit(PressureUnit.Bars));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetCustomOilOperationState(OilTypeOperation.OpenEdit));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetCustomOilConfiguration("Oil", 0.5f, 1f));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetModbusParameters(new DeviceParameters(5)));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetSerialConnectionParameters(new SerialConnectionParameters(null, 19200, Parity.None, StopBits.One)));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetSerialConnectionParameters(new SerialConnectionParameters(null, 1234, Parity.Even, StopBits.One)));
        }

        [Fact]
        public void CrcMatchesTheModbusVector()
        {
            Assert.Equal(Hex("C5 CD"), UInt16ToLoHiBytes(CRC(Hex("01 03 00 00 00 0A"), 6)));
        }

        [Fact]
        public async Task ExceptionReplyThrowsItsExceptionAndTheDeviceCallFails()
        {
            var channel = new VirtualChannel(new VirtualGridscan5000());
            var protocol = new SingleDeviceMessageProtocol(new DeviceParameters(1));

            // The simulated monitor has no pressure registers, so it answers with an exception
            // reply.
            await protocol.SendRequest(channel, protocol.GetReadMessage(Series5000ModbusDevice.FieldPressureUnits));

            // At the protocol level the exception reply becomes a typed exception; at the device
            // level the same failure surfaces as RequestFailureException.
            await Assert.ThrowsAsync<IllegalModbusDataAddressException>(() => protocol.ListenResponse(channel, 1000));
            await Assert.ThrowsAsync<RequestFailureException>(() => Demo().GetPressureUnit());
        }

        [Fact]
        public async Task ReplyFromAnotherAddressOrWithBadCrcIsNoReply()
        {
            var channel = new VirtualChannel(new VirtualGridscan5000());
            var otherAddress = new SingleDeviceMessageProtocol(new DeviceParameters(2));
            await otherAddress.SendRequest(channel, otherAddress.GetReadMessage(Series5000ModbusDevice.F_Status));
            // No reply counts for address 2, so listening ends in a timeout after 200 ms.
            await Assert.ThrowsAsync<TimeoutException>(() => otherAddress.ListenResponse(channel, 200));

            var badCrc = new SingleDeviceMessageProtocol(new DeviceParameters(1));
            var frame = Response.ReadHoldingResponse(1, 2, Hex("D0 08")).ToByteArray();
            // Flipping every bit of the last octet breaks the CRC; the frame must then be dropped
            // rather than parsed, which also ends in a timeout.
            frame[frame.Length - 1] ^= 0xFF;
            var replay = new VirtualChannel(new FixedReply(frame));
            // The written octet gives the channel a request to answer, so the fixed frame is there
            // to be read.
            await replay.Write(new byte[] { 0 });
            await Assert.ThrowsAsync<TimeoutException>(() => badCrc.ListenResponse(replay, 200));
        }

        [Fact]
        public void FieldsConvertTheRegisterFormats()
        {
            // Ten registers make 20 octets, and the string reads back without its padding.
            var name = new StringField(0, 10, true, true);
            var bytes = name.ProcessToBytes("Custom");
            Assert.Equal(20, bytes.Length);
            Assert.Equal("Custom", name.Process(bytes));

            var slope = Series5000ModbusDevice.F_OstwaldSlopeM;
            // The slope is stored as 1,000,000,000 plus the value times 1,000,000, in two words,
            // high word first: 0.05 gives 1000050000, and 999750000 gives -0.25.
            Assert.Equal(UInt32ToHiLoWords(1000050000), slope.ProcessToBytes(0.05f));
            Assert.Equal(-0.25f, slope.Process(UInt32ToHiLoWords(999750000)), 6);

            // Octet pairs give month and year (03 18), hour and day (0E 07), second and minute (1E
            // 05), then 01 F4 as 500 milliseconds: 2024-03-07 14:05:30.500.
            var time = Series5000ModbusDevice.F_DeviceTime.Process(Hex("03 18 0E 07 1E 05 01 F4"));
            Assert.Equal(new DateTime(2024, 3, 7, 14, 5, 30, 500), time.ToDateTime());
        }

        [Fact]
        public async Task StatusIsPublishedAroundEachRequest()
        {
            var device = Demo();
            var seen = new List<CommunicationStatus>();
            device.SubscribeToStatus((sender, status) => seen.Add(status));

            await device.GetStatus();

            // Each request publishes Writing, then WaitingForResponse, then ReceivedResponse, in
            // that order and once each.
            Assert.Equal(new[] { CommunicationStatus.Writing, CommunicationStatus.WaitingForResponse, CommunicationStatus.ReceivedResponse }, seen);
        }

        [Fact]
        public async Task SafePerformActionHandsOverTheChannel()
        {
            var device = Demo();
            TransmissionChannel used = null;

            // The action receives the device's channel and protocol; true means it ran.
            Assert.True(await device.SafePerformAction((channel, protocol) => used = channel));
            Assert.IsType<VirtualChannel>(used);
            Assert.IsType<VirtualTransmissionType>(device.GetTransmissionType());
        }

        [Fact]
        public void ConfigurationZipRoundTripsAndAWrongKeyGivesNull()
        {
            var path = Path.GetTempFileName();
            var saved = new DeviceConfiguration { Owner = "Owner", BaudRate = 19200, ModbusAddress = 7, OilTypeSelection = 3, CustomOilName = "Oil", OstwaldSlopeM = 0.5f };
            using (var file = File.Create(path))
            {
                // The entry is written with name device and extension cfg and is read back below
                // as device.cfg.
                Utilities.WriteZippedEncryptedStruct(file, "device", "cfg", saved, "0123456789ABCDEF");
            }

            using (var file = File.OpenRead(path))
            {
                Assert.Equal(saved, Utilities.TryReadZippedEncryptedStruct<DeviceConfiguration>(file, "device.cfg", "0123456789ABCDEF"));
            }
            using (var file = File.OpenRead(path))
            {
                // A different key must yield null rather than throw.
                Assert.Null(Utilities.TryReadZippedEncryptedStruct<DeviceConfiguration>(file, "device.cfg", "FEDCBA9876543210"));
            }
        }

        [Fact]
        public async Task LiveCaptureWritesAHeaderThenARowPerEntry()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            // Each WriteEntry reads the demo device and appends one row, after the header written
            // first.
            var logger = new LiveLogger(Demo(), path);

            await logger.WriteEntry();
            await logger.WriteEntry();

            var lines = File.ReadAllLines(path);
            // The header plus two rows make three lines.
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("UnitCaptureStart,HostCaptureStart,EntryTimestamp,HydrogenPpm,LiquidTemperature,ModelNumber", lines[0]);
            // The last row holds the demo model and owner as separate comma-separated fields.
            Assert.Contains(",Virtual,", lines[2]);
            Assert.Contains(",Demo Device,", lines[2]);
        }

        [Fact]
        public void InfoCsvIsNameValueRows()
        {
            var state = new TabInfo.TempSerializableInfoState { ModelNumber = "Virtual", FirmwareRevision = "Virtual v0.1", BaudRate = "19200" };

            // ToString gives one name,value row per property, joined by newlines, with ModelNumber
            // first.
            var rows = state.ToString().Split('\n');

            Assert.Equal("ModelNumber,Virtual", rows[0]);
            Assert.Contains("FirmwareRevision,Virtual v0.1", rows);
            Assert.Contains("BaudRate,19200", rows);
        }

        [Fact]
        public void SetValueRaisesTextChangedOnlyWhenAsked()
        {
            var box = new AsyncActionStringBox();
            int changes = 0;
            box.TextChanged += (sender, e) => changes++;

            // Without the second argument no TextChanged is raised.
            box.SetValue("quiet");
            Assert.Equal(0, changes);
            box.SetValue("loud", true);

            Assert.Equal(1, changes);
            Assert.Equal("loud", box.Text);
        }

        [Fact]
        public void RenderModbusValFillsEachKindOfControl()
        {
            // Byte counts 20, 2 and 4 cover ten registers of model string, one word and two date
            // registers.
            var model = Response.ReadHoldingResponse(1, 20, Series5000ModbusDevice.F_ModelNumber.ProcessToBytes("Virtual"));
            var word = Response.ReadHoldingResponse(1, 2, Hex("00 02"));
            // 03 07 07 E8 gives month 3, day 7 and year 0x07E8 (2024); the text box shows it day
            // first as 7/3/2024.
            var date = Response.ReadHoldingResponse(1, 4, Hex("03 07 07 E8"));

            var text = new TextBox();
            Utilities.RenderModbusVal(model, Series5000ModbusDevice.F_ModelNumber, text);
            Assert.Equal("Virtual", text.Text);
            Utilities.RenderModbusVal(date, Series5000ModbusDevice.F_ManufactureDate, text);
            Assert.Equal("7/3/2024", text.Text);
            // A null response clears the text box.
            Utilities.RenderModbusVal(null, Series5000ModbusDevice.F_ModelNumber, text);
            Assert.Equal(string.Empty, text.Text);

            var number = new NumericUpDown();
            Utilities.RenderModbusVal(word, Series5000ModbusDevice.F_BaudRate, number);
            // A NumericUpDown takes the raw word value, 2.
            Assert.Equal(2, number.Value);

            var combo = new ComboBox();
            combo.Items.AddRange(new object[] { "a", "b", "c" });
            Utilities.RenderModbusVal(word, Series5000ModbusDevice.F_OperatingMode, combo);
            // A ComboBox uses the word as its selected index.
            Assert.Equal(2, combo.SelectedIndex);

            var picker = new DateTimePicker();
            Utilities.RenderModbusVal(date, Series5000ModbusDevice.F_ManufactureDate, picker);
            // The picker gets the date with no time of day.
            Assert.Equal(new DateTime(2024, 3, 7), picker.Value);
        }

        [Fact]
        public async Task EthernetModbusReachesTheStandIn()
        {
            int port = FreePort();
            var standIn = new GridscanStandIn.ModbusBridge(port);
            standIn.Start();
            try
            {
                // This goes through TcpChannel and ModbusBridge to the same VirtualGridscan5000
                // type the demo tests use, so the same values are expected.
                var channel = new TcpChannel(new TcpConnectionParameters("127.0.0.1", (ushort)port));
                Assert.True(channel.TryOpen());
                var device = Series5000ModbusDevice.GetInstance(channel, 1);

                Assert.Equal("Virtual", await device.GetModelNumber());
                Assert.InRange(await device.GetHydrogenPpm(), 2800u, 3200u);
            }
            finally
            {
                standIn.Stop();
            }
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free port; the listener is stopped so that the
            // caller can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
