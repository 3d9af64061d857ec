/*
 * Drives Series5000Dnp3Device over a real TcpChannel against a Dnp3Outstation started on a free
 * loopback port for each test and stopped afterwards, so every test begins with a fresh
 * outstation. Reads are checked against the values the pages show, and writes are checked by
 * reading back through a second device on a new connection. The remaining tests cover moving the
 * outstation address, the clock, failures reaching the caller and a request to an address nobody
 * holds.
 */
using System;
using System.Threading.Tasks;
using DortaRia;
using GridscanStandIn;
using Xunit;
using static DortaRia.DNP3;

namespace DortaRia.Tests
{
    /// <summary>
    /// Series5000Dnp3Device over Ethernet against the stand-in outstation (address 4, master 3),
    /// as the Connect page builds it.
    /// </summary>
    public class Dnp3DeviceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own port and its own
        /// outstation.
        /// </summary>
        private readonly int _port = ModbusTests.FreePort();
        private readonly Dnp3Outstation _outstation;

        public Dnp3DeviceTests()
        {
            _outstation = new Dnp3Outstation(_port);
            _outstation.Start();
        }

        /// <summary>
        /// Stopping closes every client connection the test opened, which ends their serving
        /// threads.
        /// </summary>
        public void Dispose() => _outstation.Stop();

        private TcpChannel Channel()
        {
            var channel = new TcpChannel(new TcpConnectionParameters("127.0.0.1", (ushort)_port));
            // Every device gets its own connection; the outstation serves each one on a separate
            // thread.
            Assert.True(channel.TryOpen());
            return channel;
        }

        /// <summary>
        /// source is the outstation address the requests go to; 3 is the master address.
        /// </summary>
        private Series5000Dnp3Device Device(ushort source = 4) => Series5000Dnp3Device.GetInstance(Channel(), source, 3);

        [Fact]
        public async Task ConnectReadsWhatThePagesShow()
        {
            var device = Device();

            Assert.Equal(150u, await device.GetHydrogenPpm());
            var status = await device.GetStatus();
            Assert.True(status.UnitReady);
            Assert.Equal(Series5000.ESensorState.HYDROGEN_MEASUREMENT_CYCLE, status.SensorState);
            Assert.Equal(40, Series5000.TemperatureToDouble(await device.GetOilTemperature()));
            Assert.Equal(12.5f, await device.GetMoisturePercent());
            Assert.Equal(30, await device.GetWaterContent());
            Assert.Equal(14.7f, await device.GetPressure());
            Assert.Equal(PressureUnit.Psi, await device.GetPressureUnit());
            Assert.Equal("6000-STANDIN", await device.GetModelNumber());
            // The manufacture date renders day first: 15/3/2021 is 15 March.
            Assert.Equal("15/3/2021", (await device.GetManufactureDate()).ToString());
            Assert.Equal(BaudRate.BR19200, await device.GetBaudRate());
            Assert.Equal(Series5000.EParityStopBits.BITS_8N1, await device.GetParityStopBits());
            Assert.Equal(0.05f, await device.GetOstwaldSlopeM());

            // SourceAddress holds the outstation's own address and DestinationAddress the
            // master's, 4 and 3 here.
            var addresses = await device.GetDnp3Parameters();
            Assert.Equal(4, addresses.SourceAddress);
            Assert.Equal(3, addresses.DestinationAddress);
        }

        [Fact]
        public async Task UpdateWritesNamesModeOilTypeAndCustomOil()
        {
            var device = Device();

            await device.SetOwnerName("New Owner");
            await device.SetOperatingMode(OperatingMode.Lab);
            await device.SetSelectedOilType(OilTypeSelection.SyntheticEster);
            await device.SetCustomOilConfiguration("Blend", 0.25f, 1.5f);

            // Reading back on a second connection checks what the outstation kept, not anything
            // held by the first device object.
            var fresh = Device();
            Assert.Equal("New Owner", await fresh.GetOwnerName());
            Assert.Equal(OperatingMode.Lab, await fresh.GetOperatingMode());
            Assert.Equal(OilTypeSelection.SyntheticEster, await fresh.GetSelectedOilType());
            Assert.Equal("Blend", await fresh.GetCustomOilName());
            Assert.Equal(0.25f, await fresh.GetOstwaldSlopeM());
            Assert.Equal(1.5f, await fresh.GetOstwaldOffsetB());
            // Once the custom oil is written, its operation state reads Null again.
            Assert.Equal(OilTypeOperation.Null, await fresh.GetCustomOilOperationState());
        }

        [Fact]
        public async Task UpdateConnectionMovesRequestsToTheNewAddress()
        {
            var device = Device();

            // Moves the outstation to address 7; the same device must follow it, since its next
            // read still returns 150.
            await device.SetDnp3Parameters(new DeviceParameters(7, 3));

            Assert.Equal(150u, await device.GetHydrogenPpm());
            // A new device built for source 7 reaches the outstation at its new address and reads
            // that address back.
            Assert.Equal(7, (await Device(source: 7).GetDnp3Parameters()).SourceAddress);
        }

        [Fact]
        public async Task SetTimeMovesTheDeviceClock()
        {
            var set = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);

            await Device().SetDeviceTime(new Series5000.DeviceDateTime(set));

            // The five-second window allows for the clock running on between the set and the read.
            Assert.InRange((await Device().GetDeviceTime()).ToDateTime(), set, set.AddSeconds(5));
        }

        [Fact]
        public async Task PressureUnitIsWrittenAndReadBack()
        {
            var device = Device();

            await device.SetPressureUnit(PressureUnit.Bars);
            // Clearing the restart flag comes between the write and the read-back and must not
            // undo the stored pressure unit.
            await device.ClearRestartFlag();

            Assert.Equal(PressureUnit.Bars, await Device().GetPressureUnit());
        }

        [Fact]
        public async Task FailedRequestsReachTheCaller()
        {
            var device = Device();
            // After SetMaxRetries(-1), each call below is expected to end in TimeoutException; the
            // test checks that every setter and GetErrorStatus lets it reach the caller rather
            // than swallowing it.
            device.SetMaxRetries(-1);

            await Assert.ThrowsAsync<TimeoutException>(() => device.SetOwnerName("Owner"));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetSubstationName("Substation"));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetTransformerName("Transformer"));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetDeviceTime(new Series5000.DeviceDateTime(DateTime.UtcNow)));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetOperatingMode(OperatingMode.Lab));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetSelectedOilType(OilTypeSelection.SyntheticEster));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetPressureUnit(PressureUnit.Bars));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetCustomOilOperationState(OilTypeOperation.OpenEdit));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetCustomOilConfiguration("Oil", 0.5f, 1f));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetDnp3Parameters(new DeviceParameters(7, 3)));
            await Assert.ThrowsAsync<TimeoutException>(() => device.SetSerialConnectionParameters(new SerialConnectionParameters(null, 9600, System.IO.Ports.Parity.None, System.IO.Ports.StopBits.One)));
            await Assert.ThrowsAsync<TimeoutException>(() => device.GetErrorStatus());
        }

        [Fact]
        public async Task WrongDestinationGetsNoAnswer()
        {
            var channel = Channel();
            var protocol = new SingleDeviceMessageProtocol(new DeviceParameters(9, 3));

            await protocol.SendRequest(channel, protocol.GetReadMessage(Series5000Dnp3Device.F_HydrogenPpm));

            await Assert.ThrowsAsync<TimeoutException>(() => protocol.ListenResponse(channel, 500));
        }
    }
}
