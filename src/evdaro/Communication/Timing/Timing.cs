using System.Windows.Forms;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// A timing device on a Communication: each line it sends is parsed into TimingEvents, and
    /// a PassingEventArgs object that it sends raises Passing.
    /// </summary>
    public class Timing : Communication
    {
        public Timing(Form syncroForm, TimingSettings settings) : base(syncroForm, settings)
        {
            TimingEvents = new TimingEvents(syncroForm);
        }

        public TimingSettings TimingSettings
        {
            get { return (TimingSettings)Settings; }
        }

        public TimingEvents TimingEvents { get; }

        /// <summary>
        /// The devices' line format: ASCII, no line begin, CR at the end.
        /// </summary>
        public void ApplySerialDefaults()
        {
            Settings.Encoding = System.Text.Encoding.ASCII.WebName;
            Settings.LineBegin = "";
            Settings.LineEnd = @"\r";
        }

        public void RequestChannelTimes()
        {
            SendEncapsulated(TimingEvents.ChannelTimesCommand);
        }

        public void RequestClassementMemory()
        {
            SendEncapsulated(TimingEvents.ClassementMemoryCommand);
        }

        /// <summary>
        /// The classement of the run times; of one run when run is above 0.
        /// </summary>
        public void RequestClassementRun(int run)
        {
            SendEncapsulated(TimingEvents.ClassementRunCommand + (run > 0 ? run.ToString() : ""));
        }

        public void RequestClassementTotal()
        {
            SendEncapsulated(TimingEvents.ClassementTotalCommand);
        }

        /// <summary>
        /// Handles line as if the device had sent it.
        /// </summary>
        public void OnDebugLineReceived(string line)
        {
            OnLineReceived(new LineReceivedEventArgs() { Line = line });
        }

        protected internal override void OnLineReceived(LineReceivedEventArgs e)
        {
            base.OnLineReceived(e);
            TimingEvents.ProcessLine(e.Line);
        }

        protected internal override void OnObjectReceived(ObjectReceivedEventArgs e)
        {
            base.OnObjectReceived(e);
            if (e.Object is PassingEventArgs)
                TimingEvents.OnPassing((PassingEventArgs)e.Object);
        }
    }
}
