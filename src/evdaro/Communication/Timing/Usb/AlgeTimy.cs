using System;
using System.Windows.Forms;
using evdaro.Assorted;

namespace evdaro.Communication.Timing.Usb
{
    /// <summary>
    /// The Timy on USB: each line that its driver delivers is parsed into TimingEvents, and
    /// commands go out through the driver.
    /// </summary>
    public class AlgeTimy
    {
        readonly Form syncroForm;
        readonly TimyUsbSettings settings;
        internal readonly TimyUsbDriver driver = new TimyUsbDriver();

        /// <summary>
        /// With start, USB handling starts at once when the settings enable it.
        /// </summary>
        public AlgeTimy(Form syncroForm, TimyUsbSettings settings, bool start)
        {
            this.syncroForm = syncroForm;
            this.settings = settings;
            TimingEvents = new TimingEvents(syncroForm);
            driver.LineReceived += Driver_LineReceived;
            driver.DeviceConnected += Driver_DeviceChanged;
            driver.DeviceDisconnected += Driver_DeviceChanged;

            if (start && settings.Enabled)
                Start();
        }

        public TimingEvents TimingEvents { get; }

        public event EventHandler<DeviceChangedEventArgs> DeviceConnectionStateChanged;
        public event EventHandler<LineReceivedEventArgs> LineReceived;

        /// <summary>
        /// True while USB handling runs.
        /// </summary>
        public bool UsbEnabled { get; private set; }

        public int CountConnectedDevices
        {
            get { return driver.CountConnectedDevices; }
        }

        public void Start()
        {
            driver.Start();
            UsbEnabled = true;
        }

        public void Stop()
        {
            driver.Stop();
            UsbEnabled = false;
        }

        /// <summary>
        /// Stops, then starts again when the settings enable USB.
        /// </summary>
        public void Restart()
        {
            Stop();
            if (settings.Enabled)
                Start();
        }

        public void SendCommand(string command)
        {
            driver.Send(command);
        }

        public void RequestChannelTimes()
        {
            SendCommand(TimingEvents.ChannelTimesCommand);
        }

        public void RequestClassementMemory()
        {
            SendCommand(TimingEvents.ClassementMemoryCommand);
        }

        public void RequestClassementRun()
        {
            SendCommand(TimingEvents.ClassementRunCommand);
        }

        public void RequestClassementTotal()
        {
            SendCommand(TimingEvents.ClassementTotalCommand);
        }

        void Driver_LineReceived(object sender, string line)
        {
            Events.OnEvent(LineReceived, this, new LineReceivedEventArgs() { Line = line }, syncroForm);
            TimingEvents.ProcessLine(line);
        }

        void Driver_DeviceChanged(object sender, EventArgs e)
        {
            Events.OnEvent(DeviceConnectionStateChanged, this, new DeviceChangedEventArgs(), syncroForm);
        }
    }
}
