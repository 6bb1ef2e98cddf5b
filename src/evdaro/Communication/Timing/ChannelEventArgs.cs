/*
 * Holds one channel time: bib, channel name, time and how the time was taken.
 */
using System;
using evdaro.Competition;

namespace evdaro.Communication.Timing
{
    public class ChannelEventArgs : EventArgs
    {
        public int BibInteger { get; set; }
        public string Channel { get; set; }
        public Time Time { get; set; }
        public ChannelTypes ChannelType { get; set; }

        public ChannelEventArgs()
        {
        }

        /// <summary>
        /// Copies bib, channel and time from a passing; ChannelType keeps its default.
        /// </summary>
        public ChannelEventArgs(PassingEventArgs passing)
        {
            BibInteger = passing.BibInteger;
            Channel = passing.Channel;
            Time = passing.Time;
        }
    }
}
