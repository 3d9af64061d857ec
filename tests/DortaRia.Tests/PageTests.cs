/*
 * Drives the form pages without showing them. Reflection reaches private click handlers and timer
 * fields, so a test can press a button and then check the page's state. Each page is disposed by
 * its using block, and every test that connects uses a fresh demo device from ModbusTests.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using DortaRia;
using Xunit;

namespace DortaRia.Tests
{
    /// <summary>
    /// The pages as MainForm hosts them, connected to the demo device.
    /// </summary>
    public class PageTests
    {
        /// <summary>
        /// Invokes the named private handler with a null sender and empty event args. If the
        /// handler is renamed, GetMethod returns null and the call throws.
        /// </summary>
        static void Click(Form page, string handler)
            => page.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });

        /// <summary>
        /// Searches nested controls too. Single throws unless exactly one control has that name.
        /// </summary>
        static T Find<T>(Form page, string name) where T : Control => (T)page.Controls.Find(name, true).Single();

        /// <summary>
        /// Reads a private timer field by name, since the page does not expose its timers.
        /// </summary>
        static Timer Timer(Form page, string name) => (Timer)page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);

        [Fact]
        public void SerialConnectWithNoPortGivesTheControlsBack()
        {
            using (var connect = new TabConnect())
            {
                Click(connect, "ConnectButton_Click");

                Assert.True(Find<Button>(connect, "ConnectButton").Enabled);
                Assert.Null(connect.CurrentDevice);
            }
        }

        [Fact]
        public async Task PagesShownWhenADeviceConnectsStartTheirHeartbeat()
        {
            using (var info = new TabInfo())
            using (var configuration = new TabConfiguration())
            {
                // Both pages are shown before the device connects, as the test name requires.
                info.ShowTab();
                configuration.ShowTab();
                var device = ModbusTests.Demo();

                await info.OnConnected(device);
                await configuration.OnConnected(device);

                Assert.True(Timer(info, "TabHeartbeatTimer").Enabled);
                Assert.True(Timer(configuration, "DeviceClockTimer").Enabled);
            }
        }

        [Fact]
        public async Task UpdateConnectionThatFailsGivesTheButtonsBack()
        {
            using (var configuration = new TabConfiguration())
            {
                var device = ModbusTests.Demo();
                await configuration.OnConnected(device);
                Find<NumericUpDown>(configuration, "ModbusAddressArrowlessNumericControl").Value = 5;
                // A negative retry count is what makes the later connection update fail.
                device.SetMaxRetries(-1);

                Click(configuration, "U_ApplyConnection_Click");

                Assert.True(Find<Button>(configuration, "UpdateConnectionButton").Enabled);
            }
        }
    }
}
