/*
 * End-to-end tests of Timing and IDCam over loopback TCP, plus the Time formats and the device
 * facade. StartServer makes a Timing that listens on a free port. A test client then connects as
 * the device and sends raw lines or frames, or reads the commands the Timing sends. Events are
 * collected by TimingRecorder or a BlockingCollection and awaited with Loopback.Take, so each test
 * subscribes before sending and calls Disconnect at the end.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Usb;
using evdaro.Competition;
using Xunit;

namespace ExcelWriter.Tests
{
    public class TimingTests
    {
        static Timing StartServer(StreamSerializationModes mode = StreamSerializationModes.None)
        {
            var settings = new TimingSettings() { Mode = CommunicationModes.TcpServer, SerializationMode = mode };
            settings.TcpServerSettings.LocalPort = Loopback.FreePort();
            var timing = new Timing(null, settings);
            // Reconnect starts the server listening, which must happen before a peer can connect.
            timing.Reconnect();
            return timing;
        }

        [Fact]
        public void ChannelLinesFromAPeer()
        {
            var timing = StartServer();
            // Subscribing before the peer sends means no event can be missed.
            var raised = TimingRecorder.Record(timing.TimingEvents);
            using (var peer = Loopback.Connect(timing.Settings))
            {
                // Three lines separated by CR with decimal commas: c1M gives Manually, and the
                // line starting with m on channel c0 gives Duplicated.
                Loopback.Send(peer, Encoding.ASCII.GetBytes(" 0001 c0  15:43:49,8863 00\r 0015 c1M 15:43:55,6200 00\rm 0009 c0 15:44:00,5499 00\r"));

                Assert.Equal("Channel 1 c0 15:43:49.8863 Regular", Loopback.Take(raised));
                Assert.Equal("Channel 15 c1M 15:43:55.6200 Manually", Loopback.Take(raised));
                Assert.Equal("Channel 9 c0 15:44:00.5499 Duplicated", Loopback.Take(raised));
            }
            timing.Disconnect();
        }

        [Fact]
        public void PassingObjectInJsonMode()
        {
            var timing = StartServer(StreamSerializationModes.Json);
            var passings = new BlockingCollection<PassingEventArgs>();
            // In Json mode the received object is raised directly as a Passing event, not parsed
            // from text.
            timing.TimingEvents.Passing += (sender, e) => passings.Add(e);
            Time time;
            Time.TryParse("10:00:01.2345", out time);
            // The frame is built by a processor with the server's own settings, so both sides
            // agree on the format.
            var frame = new JsonStreamSerializationProcessor(timing.Settings).GetSerializedObject(new PassingEventArgs() { BibInteger = 42, Channel = "c1", Time = time });
            using (var peer = Loopback.Connect(timing.Settings))
            {
                Loopback.Send(peer, frame);

                // Converting the received PassingEventArgs to ChannelEventArgs checks that bib,
                // channel and time are carried over.
                var channel = new ChannelEventArgs(Loopback.Take(passings));
                Assert.Equal(42, channel.BibInteger);
                Assert.Equal("c1", channel.Channel);
                Assert.Equal("10:00:01.2345", channel.Time.ToString(true));
            }
            timing.Disconnect();
        }

        [Fact]
        public void RequestsSendTheDeviceCommands()
        {
            var timing = StartServer();
            timing.Settings.Encoding = "utf-8";
            timing.Settings.LineBegin = "#";
            timing.Settings.LineEnd = @"\n";
            // ApplySerialDefaults overrides the values set just above: ASCII encoding, no line
            // begin and CR as the line end.
            timing.ApplySerialDefaults();
            Assert.Equal(Encoding.ASCII, timing.Settings.encodingParsed);
            Assert.Equal("", timing.Settings.lineBeginParsed);
            Assert.Equal("\r", timing.Settings.lineEndParsed);
            using (var peer = Loopback.Connect(timing.Settings))
            {
                // Run 0 sends plain CALRT, while run 2 appends the number; every command ends with
                // the CR line end.
                timing.RequestClassementRun(0);
                timing.RequestClassementRun(2);
                timing.RequestClassementTotal();
                timing.RequestClassementMemory();
                timing.RequestChannelTimes();

                var expected = "CALRT\rCALRT2\rCALTT\rCALMT\rCALC\r";
                // Read waits for the exact length, so all five commands must arrive and in this
                // order.
                Assert.Equal(expected, Encoding.ASCII.GetString(Loopback.Read(peer, expected.Length)));
            }
            timing.Disconnect();
        }

        [Fact]
        public void TimeReadsAndWritesTheDeviceFormats()
        {
            Time daytime, runtime, seconds;
            // TryParse accepts a decimal comma or point, and plain seconds.
            Assert.True(Time.TryParse("15:43:49,8863", out daytime));
            Assert.True(Time.TryParse("00:01:35.13", out runtime));
            Assert.True(Time.TryParse("95.13", out seconds));

            Assert.Equal("15:43:49.8863", daytime.GetExcelDaytime());
            // The runtime is given in total seconds: 00:01:35.13 is 60 plus 35.13, which is
            // 95.1300.
            Assert.Equal("95.1300", runtime.GetExcelRuntime());
            Assert.Equal("95.1300", seconds.GetExcelRuntime());
            // The daytime form shows the same 95.13 seconds as a clock time, 00:01:35.1300.
            Assert.Equal("00:01:35.1300", seconds.GetExcelDaytime());
            // FromExcel reads its argument as a fraction of a day, so 0.5 gives noon.
            Assert.Equal("12:00:00.0000", Time.FromExcel(0.5).ToString(true));
            Assert.Equal("00:01:35.13", runtime.GetTime(false));
            // ToString() keeps the parsed digits, while ToString(true) pads to four decimals.
            Assert.Equal("95.13", seconds.ToString());
            Assert.Equal("95.1300", seconds.ToString(true));
        }

        [Fact]
        public void FacadeListsTheSupportedDevices()
        {
            var supported = new List<Devices>() { Devices.Alge_Tdc_8000, Devices.Alge_Timy_PCTimer, Devices.Alge_Timy_Speed };

            // The USB device enters as a TimyDevices value cast to Devices; SupportedUsbDevices
            // keeps only the two USB entries of the supported list.
            var facade = new SupportedTimingDeviceFacade(Devices.Alge_Tdc_8000, (Devices)TimyDevices.Alge_Timy_Speed, supported);
            Assert.Equal(supported, facade.SupportedDevices.Select(d => d.Device));
            Assert.Equal(new[] { Devices.Alge_Timy_PCTimer, Devices.Alge_Timy_Speed }, facade.SupportedUsbDevices.Select(d => d.Device).ToArray());
            Assert.Same(facade.SupportedDevices[0], facade.SelectedDevice);
            Assert.Same(facade.SupportedUsbDevices[1], facade.SelectedUsbDevice);
            // ToString shows the enum name with its underscores turned into spaces.
            Assert.Equal("Alge Tdc 8000", facade.SelectedDevice.ToString());

            // When a device is not in the list, each selection falls back to the first entry of
            // its list.
            var notListed = new SupportedTimingDeviceFacade(Devices.Alge_Mt1, (Devices)TimyDevices.Alge_Timy_Backup, supported);
            Assert.Same(notListed.SupportedDevices[0], notListed.SelectedDevice);
            Assert.Same(notListed.SupportedUsbDevices[0], notListed.SelectedUsbDevice);
        }

        [Fact]
        public void IDCamConnectsToItsRemoteHost()
        {
            // The listener plays the camera on a free port, and IDCam connects to it as a client
            // through RemotePort.
            var camera = new TcpListener(IPAddress.Loopback, 0);
            camera.Start();
            var settings = new TimingSettings();
            settings.TcpClientSettings.RemotePort = ((IPEndPoint)camera.LocalEndpoint).Port;
            var idCam = new IDCam(null, settings);
            var raised = TimingRecorder.Record(idCam.TimingEvents);

            idCam.Reconnect();
            // AcceptSocket blocks until the connection started by Reconnect arrives.
            using (var connection = camera.AcceptSocket())
            {
                connection.Send(Encoding.ASCII.GetBytes(" 0007 c1  11:22:33.4455 00\r"));
                Assert.Equal("Channel 7 c1 11:22:33.4455 Regular", Loopback.Take(raised));
            }
            idCam.Disconnect();
            camera.Stop();
        }

        [Fact]
        public void TimingTestShowsLinesAndSendsATypedLine()
        {
            var timing = StartServer();
            using (var peer = Loopback.Connect(timing.Settings))
            using (var test = new TimingTest(timing))
            {
                test.Show();
                Assert.Contains("Connected", test.stateLabel.Text);

                // Lines handed to OnDebugLineReceived appear in linesList exactly as received.
                timing.OnDebugLineReceived(" 0001 c0  15:43:49.8863 00");
                Assert.Equal(new object[] { " 0001 c0  15:43:49.8863 00" }, test.linesList.Items.Cast<object>());

                test.sendBox.Text = "CALRT";
                test.sendButton.PerformClick();
                // The typed command is sent with the CR line end, which is six bytes in all.
                Assert.Equal("CALRT\r", Encoding.ASCII.GetString(Loopback.Read(peer, 6)));
            }
            timing.Disconnect();
        }
    }
}
