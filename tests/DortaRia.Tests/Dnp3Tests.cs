/*
 * Checks the DNP3 layer without a network: the CRC against known vectors, the link frame and block
 * layout of a long request, the application octets of writes and reads, and how responses are
 * parsed and judged for errors. Responses come from Answer, which wraps the given octets in a link
 * frame and replays it through a VirtualChannel to a SingleDeviceMessageProtocol listening as
 * master 3 for outstation 4.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DortaRia;
using Xunit;
using static DortaRia.DNP3;

namespace DortaRia.Tests
{
    public class Dnp3Tests
    {
        static byte[] Hex(string hex) => hex.Split(' ').Select(h => Convert.ToByte(h, 16)).ToArray();

        /// <summary>
        /// The outstation (4) answers the master (3): transport, application control, RESPONSE,
        /// IIN1, IIN2, then the objects.
        /// </summary>
        static async Task<ApplicationLayerMsg> Answer(string iinAndObjects, ushort from = 4)
        {
            // Control 0x44, destination 3, source from; C0 and C0 are the transport and
            // application control octets, and 81 is the RESPONSE function.
            var frame = BuildLinkFrame(0x44, 3, from, Hex("C0 C0 81 " + iinAndObjects));
            var channel = new VirtualChannel(new FixedReply(frame));
            // The written octet gives the channel a request to answer, so the fixed frame is there
            // to be read.
            await channel.Write(new byte[] { 0 });
            // Only a frame from outstation 4 is taken, which is why a reply built with from: 5
            // times out.
            return (ApplicationLayerMsg)await new SingleDeviceMessageProtocol(new DeviceParameters(4, 3)).ListenResponse(channel, 300);
        }

        static byte[] UserData(IMessage message)
        {
            // Unwraps the link frame, dropping its header and block CRCs, so the tests compare
            // user data only.
            Assert.True(TryParseLinkFrame(message.ToCompleteBytes(), 0, out _, out _, out _, out var userData));
            return userData;
        }

        [Fact]
        public void CrcMatchesTheDnp3Vectors()
        {
            Assert.Equal(Hex("E9 21"), UInt16ToLoHiBytes(CRC(Hex("05 64 05 C0 01 00 00 04"), 0, 8)));
            Assert.Equal(Hex("86 66"), UInt16ToLoHiBytes(CRC(Hex("05 64 05 40 03 00 04 00"), 0, 8)));
        }

        [Fact]
        public void LongRequestIsSentInBlocksOfSixteenWithTheirCrcs()
        {
            var protocol = new SingleDeviceMessageProtocol(new DeviceParameters(4, 3));
            var frame = protocol.GetWriteMessage(Series5000Dnp3Device.F_Owner, Series5000Dnp3Device.F_Owner.ProcessToBytes("Stand-in Owner")).ToCompleteBytes();

            // 2 transport and application octets, function, a 5-octet header and 14 characters.
            Assert.Equal(Hex("05 64 1B C4 04 00 03 00"), frame.Take(8));
            // User data is 22 octets, split into a block of 16 and a block of 6, each followed by
            // a 2-octet CRC after the 10-octet header: 10 + 22 + 4 = 36. The length octet 0x1B,
            // 27, counts 5 header octets plus those 22.
            Assert.Equal(10 + 22 + 2 * 2, frame.Length);
            // The first block CRC covers octets 10 to 25 and sits at 26; the second covers octets
            // 28 to 33 and ends the frame.
            Assert.Equal(UInt16ToLoHiBytes(CRC(frame, 10, 16)), frame.Skip(26).Take(2));
            Assert.Equal(UInt16ToLoHiBytes(CRC(frame, 28, 6)), frame.Skip(34));
        }

        [Fact]
        public async Task ResponsesGiveTheValueOfTheFirstObject()
        {
            // IIN 00 00, group 30 variation 5, qualifier 00 with index 2 to 2, flag 01, then the
            // float's four octets; Process returns 150.5.
            var hydrogen = await Answer("00 00 1E 05 00 02 02 01 " + string.Join(" ", BitConverter.GetBytes(150.5f).Select(b => b.ToString("X2"))));
            Assert.Equal(150.5f, Series5000Dnp3Device.F_HydrogenPpm.Process(hydrogen.ToContentBytes()));

            // Group 110 with variation 4, the string length, index 0 to 0, then four characters.
            var model = await Answer("00 00 6E 04 00 00 00 36 30 30 30");
            Assert.Equal("6000", Series5000Dnp3Device.F_ModelNumber.Process(model.ToContentBytes()));

            // The six octets after the index are the time as little-endian milliseconds,
            // 1709820330500, the same value the clock write below encodes.
            var clock = await Answer("00 00 32 01 07 01 04 C2 3B 19 8E 01");
            Assert.Equal(new DateTime(2024, 3, 7, 14, 5, 30, 500, DateTimeKind.Utc),
                DateTimeOffset.FromUnixTimeMilliseconds(Series5000Dnp3Device.F_DeviceClock.Process(clock.ToContentBytes())).UtcDateTime);

            // Group 41 variation 2, one object at index 8, value 01 00 read as 1, then a status
            // octet of 00.
            var mode = await Answer("00 00 29 02 17 01 08 01 00 00");
            Assert.Equal(1, Series5000Dnp3Device.F_OperatingMode.Process(mode.ToContentBytes()));
        }

        [Fact]
        public void WritesCarryStringLengthStatusOctetAndTheFieldsFunction()
        {
            var protocol = new SingleDeviceMessageProtocol(new DeviceParameters(4, 3));

            var owner = UserData(protocol.GetWriteMessage(Series5000Dnp3Device.F_Owner, Series5000Dnp3Device.F_Owner.ProcessToBytes("Abc")));
            // After the transport and application control octets: function 02, group 110 with
            // variation 3 for three characters, qualifier 17, count 1, index 5, then Abc.
            Assert.Equal(Hex("02 6E 03 17 01 05 41 62 63"), owner.Skip(2));

            var mode = UserData(protocol.GetWriteMessage(Series5000Dnp3Device.F_OperatingMode, BitConverter.GetBytes((ushort)1)));
            // The operating mode write uses function 03 instead, with a 16-bit little-endian value
            // followed by its status octet.
            Assert.Equal(Hex("03 29 02 17 01 08 01 00 00"), mode.Skip(2));

            var clock = UserData(protocol.GetWriteMessage(Series5000Dnp3Device.F_DeviceClock, Series5000Dnp3Device.F_DeviceClock.ProcessToBytes(1709820330500)));
            Assert.Equal(Hex("02 32 01 07 01 04 C2 3B 19 8E 01"), clock.Skip(2));

            var read = UserData(protocol.GetReadMessage(Series5000Dnp3Device.F_HydrogenPpm));
            Assert.Equal(Hex("01 1E 05 00 02 02"), read.Skip(2));
            // Octet 1 is the application control octet; two messages from one protocol must not
            // carry the same one.
            Assert.NotEqual(read[1], owner[1]);
        }

        [Fact]
        public async Task ErrorIndicationsAndStatusOctetsAreErrors()
        {
            // A nonzero IIN2 on its own counts as an error, and so does a nonzero status octet,
            // here 04, after an otherwise normal object.
            Assert.False((await Answer("00 00 29 02 17 01 08 01 00 00")).HasErrors());
            Assert.True((await Answer("00 02")).HasErrors());
            Assert.True((await Answer("00 00 29 02 17 01 08 01 00 04")).HasErrors());
        }

        [Fact]
        public async Task ReplyFromAnotherAddressIsNoReply()
        {
            await Assert.ThrowsAsync<TimeoutException>(() => Answer("00 00", from: 5));
        }
    }
}
