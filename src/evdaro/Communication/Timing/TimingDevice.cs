namespace evdaro.Communication.Timing
{
    /// <summary>
    /// A device as a list shows it.
    /// </summary>
    public class TimingDevice
    {
        public TimingDevice(Devices device)
        {
            Device = device;
        }

        public Devices Device { get; }

        public string Name
        {
            get { return Device.ToString().Replace('_', ' '); }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
