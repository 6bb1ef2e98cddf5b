/*
 * Subscribes to every event of a TimingEvents and turns each one into a line of text added to a
 * BlockingCollection. Tests can then compare events as plain strings and wait for them from the
 * test thread while the events are raised elsewhere.
 */
using System.Collections.Concurrent;
using evdaro.Communication.Timing;

namespace ExcelWriter.Tests
{
    /// <summary>
    /// Each event of a TimingEvents as one line of text, in the order they come.
    /// </summary>
    static class TimingRecorder
    {
        public static BlockingCollection<string> Record(TimingEvents events)
        {
            var raised = new BlockingCollection<string>();
            // Channel events print their time with ToString(true), which pads it to four decimals;
            // Passing and the bib-time events print the time as given.
            events.Channel += (sender, e) => raised.Add("Channel " + e.BibInteger + " " + e.Channel + " " + e.Time.ToString(true) + " " + e.ChannelType);
            events.Speed += (sender, e) => raised.Add("Speed " + e.BibInteger + " " + e.Channel + " " + e.Speed);
            // e.Type starts the line, so points and seconds share one handler but stay
            // distinguishable.
            events.SecondsOrPointsReceived += (sender, e) => raised.Add(e.Type + " " + e.BibInteger + " " + e.Channel + " " + e.ValueString + " " + e.Value + " " + e.ChannelType);
            events.Passing += (sender, e) => raised.Add("Passing " + e.BibInteger + " " + e.Channel + " " + e.Time);
            events.BibTimeFinished += (sender, bib, time) => raised.Add("BibTimeFinished " + bib + " " + time);
            events.BibTotaltimeFinished += (sender, bib, time) => raised.Add("BibTotaltimeFinished " + bib + " " + time);
            events.BibMemorytime += (sender, bib, time) => raised.Add("BibMemorytime " + bib + " " + time);
            events.BibSequentialTime += (sender, bib, time) => raised.Add("BibSequentialTime " + bib + " " + time);
            return raised;
        }
    }
}
