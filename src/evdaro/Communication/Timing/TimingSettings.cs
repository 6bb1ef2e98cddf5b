/*
 * Adds the chosen timing device to the communication settings; new instances start at None.
 */
using System;
using evdaro.Communication.Wpf;

namespace evdaro.Communication.Timing
{
    [Serializable]
    public class TimingSettings : CommunicationSettings
    {
        [LocalizedDisplayName("Device")]
        public Devices Device { get; set; }
    }
}
