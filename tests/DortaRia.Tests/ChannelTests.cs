/*
 * Exercises the channels and the scheduler directly: serial port identity and a failing serial
 * write, the in-process VirtualChannel, reconnecting a TcpChannel after its peer closes, and
 * SingleTaskTransmissionScheduler's cancellation on dispose and its one-holder-at-a-time rule.
 * Each test builds its own channel or scheduler, so no state is shared between tests.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DortaRia;
using Xunit;

namespace DortaRia.Tests
{
    /// <summary>
    /// The channels and the scheduler that every connection (demo, Ethernet, serial) goes through.
    /// </summary>
    public class ChannelTests
    {
        [Fact]
        public void SerialPortsWithTheSameNameAreOnePort()
        {
            // Same name with different descriptions: the comparer must compare the name alone, so
            // Distinct keeps a single entry.
            var ports = new[] { new SerialPortInfo("COM3", "USB Serial Device"), new SerialPortInfo("COM3", "Communications Port") };

            Assert.Single(ports.Distinct(new PortInfoComparer()));
        }

        [Fact]
        public async Task SerialWriteThatFailsFaultsTheTask()
        {
            // The port is never opened, so nothing can be sent; the test expects the
            // InvalidOperationException to come out of the awaited Write.
            var channel = new SerialChannel(new SerialPort("/dev/no-such-port"));

            await Assert.ThrowsAsync<InvalidOperationException>(() => channel.Write(new byte[] { 1, 3 }));
        }

        [Fact]
        public async Task DemoWriteFromAnOffsetSendsTheRestOfTheBuffer()
        {
            var recorder = new RecordingGridscan();
            // Offset 1 skips the leading 0xFF, leaving 01 03 00 6F 00 01: address 1, function 3,
            // register 111, one register.
            var frame = new byte[] { 0xFF, 1, 3, 0, 111, 0, 1 };

            var channel = new VirtualChannel(recorder);
            await channel.Write(frame, 1);

            Assert.Equal(frame.Skip(1), recorder.Requests.Single());
            var reply = new byte[7];
            // Seven octets hold address, function, byte count, one register and the CRC; function
            // 3 in the second octet means a normal reply rather than an exception reply.
            channel.Read(reply, 0, reply.Length);
            Assert.Equal(3, reply[1]);
        }

        [Fact]
        public async Task EthernetOpensAgainAfterThePeerDropped()
        {
            int port = ModbusTests.FreePort();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            try
            {
                var channel = new TcpChannel(new TcpConnectionParameters("127.0.0.1", (ushort)port));
                Assert.True(channel.TryOpen());
                // Accepting and closing at once drops the peer; the 200 ms delay lets the close
                // reach the client side before the writes.
                listener.AcceptTcpClient().Close();
                await Task.Delay(200);
                // The second write after the drop is the one that fails and marks it closed.
                await Assert.ThrowsAnyAsync<Exception>(async () =>
                {
                    await channel.Write(new byte[] { 1 });
                    await Task.Delay(100);
                    await channel.Write(new byte[] { 1 });
                });

                // The listener is still started, so the new connect completes from its backlog
                // even though it is never accepted.
                Assert.True(channel.TryOpen());
                Assert.True(channel.IsOpen());
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task DisposingCancelsWaitingRequestsAndTheHolderCanStillEnd()
        {
            var scheduler = new SingleTaskTransmissionScheduler(new VirtualChannel(new VirtualGridscan5000()));
            // held owns the channel, so waiting stays pending until the dispose.
            var held = await scheduler.GetTransmissionOperation();
            var waiting = scheduler.GetTransmissionOperation();

            scheduler.Dispose();

            await Assert.ThrowsAsync<RequestCancelledException>(() => waiting);
            // Ending the held operation after the scheduler is disposed must not throw.
            held.Dispose();
        }

        [Fact]
        public async Task RequestsFromManyThreadsGetTheChannelOneAtATime()
        {
            var scheduler = new SingleTaskTransmissionScheduler(new VirtualChannel(new VirtualGridscan5000()));
            int inside = 0, overlaps = 0;

            // 4000 tasks contend; Task.Yield gives up the thread while the channel is held, so a
            // second holder would push inside above 1 and count an overlap.
            var all = Task.WhenAll(Enumerable.Range(0, 4000).Select(i => Task.Run(async () =>
            {
                using (await scheduler.GetTransmissionOperation())
                {
                    if (Interlocked.Increment(ref inside) > 1) Interlocked.Increment(ref overlaps);
                    await Task.Yield();
                    Interlocked.Decrement(ref inside);
                }
            })));

            // Racing a 20 s delay turns a deadlock into a failed assertion instead of a hung test.
            Assert.Same(all, await Task.WhenAny(all, Task.Delay(20000)));
            await all;
            Assert.Equal(0, overlaps);
        }
    }
}
