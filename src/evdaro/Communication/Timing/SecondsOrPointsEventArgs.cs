using System;

namespace evdaro.Communication.Timing
{
    public class SecondsOrPointsEventArgs : EventArgs
    {
        public int BibInteger { get; set; }
        public string Channel { get; set; }
        /// <summary>
        /// The value as the device wrote it, such as +04.00.
        /// </summary>
        public string ValueString { get; set; }
        public decimal Value { get; set; }
        public ChannelTypes ChannelType { get; set; }
        public SecondsOrPointsTypes Type { get; set; }
    }
}
