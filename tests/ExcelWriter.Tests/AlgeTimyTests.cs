/*
 * Tests AlgeTimy through its driver field, which lets a test deliver lines, attach and detach
 * devices and read the commands sent. They cover starting and stopping from the USB settings,
 * parsing a delivered line into a Channel event, the command strings of the requests, counting
 * attached devices, and the TestUi form.
 */
using System.Collections.Generic;
using System.Linq;
using evdaro.Communication.Timing.Usb;
using Xunit;

namespace ExcelWriter.Tests
{
    public class AlgeTimyTests
    {
        [Fact]
        public void StartsStopsAndRestartsAsTheSettingsSay()
        {
            var settings = new TimyUsbSettings() { Enabled = true };
            var timy = new AlgeTimy(null, settings, true);
            Assert.True(timy.UsbEnabled);

            timy.Stop();
            Assert.False(timy.UsbEnabled);
            timy.Restart();
            Assert.True(timy.UsbEnabled);

            // Restart rereads Enabled, so clearing it stops the link, and a new instance built
            // with these settings starts disabled.
            settings.Enabled = false;
            timy.Restart();
            Assert.False(timy.UsbEnabled);
            Assert.False(new AlgeTimy(null, settings, true).UsbEnabled);
        }

        [Fact]
        public void LineFromTheDriverRaisesChannel()
        {
            var timy = new AlgeTimy(null, new TimyUsbSettings(), true);
            var raised = TimingRecorder.Record(timy.TimingEvents);

            // TimingEvents reads this line as bib 3, channel c1 and a Regular time.
            timy.driver.DeliverLine(" 0003 c1  10:00:01.2345 00");

            Assert.Equal("Channel 3 c1 10:00:01.2345 Regular", Loopback.Take(raised));
        }

        [Fact]
        public void CommandsAndRequestsReachTheDriver()
        {
            var timy = new AlgeTimy(null, new TimyUsbSettings(), true);
            timy.driver.AttachDevice();

            timy.SendCommand("PROG");
            timy.RequestClassementRun();
            timy.RequestClassementTotal();
            timy.RequestClassementMemory();
            timy.RequestChannelTimes();

            // The requests send the TimingEvents command strings, in the order they are called.
            Assert.Equal(new[] { "PROG", "CALRT", "CALTT", "CALMT", "CALC" }, timy.driver.Sent);
        }

        [Fact]
        public void DeviceThatAttachesOrLeavesIsCounted()
        {
            var timy = new AlgeTimy(null, new TimyUsbSettings(), true);
            var counts = new List<int>();
            // The count is read inside the handler, so each entry is the count after that change:
            // 1, 2, then 1.
            timy.DeviceConnectionStateChanged += (sender, e) => counts.Add(timy.CountConnectedDevices);

            timy.driver.AttachDevice();
            timy.driver.AttachDevice();
            timy.driver.DetachDevice();

            Assert.Equal(new[] { 1, 2, 1 }, counts);
        }

        [Fact]
        public void TestUiShowsLinesAndSendsATypedCommand()
        {
            var timy = new AlgeTimy(null, new TimyUsbSettings(), true);
            timy.driver.AttachDevice();
            using (var test = new TestUi(timy))
            {
                test.Show();
                Assert.Contains("1 Timy", test.stateLabel.Text);

                timy.driver.DeliverLine(" 0003 c1  10:00:01.2345 00");
                // The list shows the raw line exactly as delivered.
                Assert.Equal(new object[] { " 0003 c1  10:00:01.2345 00" }, test.linesList.Items.Cast<object>());

                test.sendBox.Text = "CALC";
                test.sendButton.PerformClick();
                // The typed text reaches the driver unchanged.
                Assert.Equal(new[] { "CALC" }, timy.driver.Sent);
            }
        }
    }
}
