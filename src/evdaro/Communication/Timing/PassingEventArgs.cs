using System;
using evdaro.Competition;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// A passing that a device sends as an object.
    /// </summary>
    [Serializable]
    public class PassingEventArgs : EventArgs
    {
        public int BibInteger { get; set; }
        public string Channel { get; set; }
        public Time Time { get; set; }
    }
}
