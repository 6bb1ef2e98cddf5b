/*
 * Table-driven tests of the timing line parser. Each case passes one line to OnDebugLineReceived
 * on a Timing that is never connected. The single event it raises, written as text by
 * TimingRecorder, must equal the expected string. The cases cover the leading character that
 * chooses the channel type, bib times, speeds, points and seconds, and lines that must raise
 * nothing.
 */
using evdaro.Communication.Timing;
using Xunit;

namespace ExcelWriter.Tests
{
    /// <summary>
    /// The line parser's cases, each line handled as if the device had sent it.
    /// </summary>
    public class TimingEventsTests
    {
        static string Parse(string line)
        {
            // No connection is made; the parser is driven directly through OnDebugLineReceived.
            var timing = new Timing(null, new TimingSettings());
            var raised = TimingRecorder.Record(timing.TimingEvents);
            timing.OnDebugLineReceived(line);
            string result;
            // TryTake returns at once, so the test relies on the event being recorded during the
            // call; result stays null when nothing was raised.
            raised.TryTake(out result);
            // Fails if the line raised more than one event.
            Assert.Empty(raised);
            return result;
        }

        /// <summary>
        /// The leading character selects the type: ? gives InvalidBib, c or C Cleared, d
        /// Disqualified, i TypedIn, n NewBib and a space Regular. Bibs without leading zeros and
        /// lines without the trailing 00 are accepted, and times are padded to four decimals, e.g.
        /// 00:00:10.00 becomes 00:00:10.0000.
        /// </summary>
        [Theory]
        [InlineData("?0023 c1  15:44:15.7847 00", "Channel 23 c1 15:44:15.7847 InvalidBib")]
        [InlineData("c0024 c1  15:44:16.0000 00", "Channel 24 c1 15:44:16.0000 Cleared")]
        [InlineData("C0024 c1  15:44:16.0000 00", "Channel 24 c1 15:44:16.0000 Cleared")]
        [InlineData("d0025 c0  15:44:17.1000 00", "Channel 25 c0 15:44:17.1000 Disqualified")]
        [InlineData("i0026 c1M 15:44:18.2000 00", "Channel 26 c1M 15:44:18.2000 TypedIn")]
        [InlineData("n0027 c0  15:44:19.3000", "Channel 27 c0 15:44:19.3000 NewBib")]
        [InlineData("   28 CD  00:00:10.00 00", "Channel 28 CD 00:00:10.0000 Regular")]
        [InlineData(" 0029 TO  00:01:00.00", "Channel 29 TO 00:01:00.0000 Regular")]
        public void ChannelTypesFromTheInfoCharacter(string line, string raised)
        {
            Assert.Equal(raised, Parse(line));
        }

        /// <summary>
        /// The channel name picks the event: RT gives BibTimeFinished, or BibMemorytime with a
        /// leading m; TT and RTT give BibTotaltimeFinished, and SQ gives BibSequentialTime. Times
        /// keep their digits, and only a decimal comma becomes a point.
        /// </summary>
        [Theory]
        [InlineData(" 0012 RT     00:01:35.13 00", "BibTimeFinished 12 00:01:35.13")]
        [InlineData(" 0003 RT      95.13 00", "BibTimeFinished 3 95.13")]
        [InlineData("m0012 RT     00:01:35.13 00", "BibMemorytime 12 00:01:35.13")]
        [InlineData(" 0012 TT     00:03:10.20 00", "BibTotaltimeFinished 12 00:03:10.20")]
        [InlineData(" 0012 RTT    00:01:39.13 00", "BibTotaltimeFinished 12 00:01:39.13")]
        [InlineData(" 0012 SQ     00:00:31,05 00", "BibSequentialTime 12 00:00:31.05")]
        public void BibTimes(string line, string raised)
        {
            Assert.Equal(raised, Parse(line));
        }

        /// <summary>
        /// kmh and m/s give Speed, with a comma read as a point. P, PTM and TP give Points and PTO
        /// gives Seconds, each carrying the raw text and the parsed value, e.g. +04.00 and 4.00.
        /// </summary>
        [Theory]
        [InlineData(" 0004 kmh        45.27", "Speed 4 kmh 45.27")]
        [InlineData(" 0004 m/s        12,5", "Speed 4 m/s 12.5")]
        [InlineData(" 0004 P          +04.00", "Points 4 P +04.00 4.00 Regular")]
        [InlineData(" 0004 PTM        +01.00", "Points 4 PTM +01.00 1.00 Regular")]
        [InlineData(" 0004 TP          08.00", "Points 4 TP 08.00 8.00 Regular")]
        [InlineData(" 0004 PTO        +05.00", "Seconds 4 PTO +05.00 5.00 Regular")]
        public void SpeedsPointsAndSeconds(string line, string raised)
        {
            Assert.Equal(raised, Parse(line));
        }

        /// <summary>
        /// Rejected lines: empty or null, a missing or non-numeric value, unknown channels such as
        /// c10 or XY, the unknown leading character x, and a time with too many fields.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData(null)]
        [InlineData("n0014")]
        [InlineData("Timy ready")]
        [InlineData(" 0001 c0")]
        [InlineData(" 0001 c0  no time")]
        [InlineData(" 0001 c10 15:43:49.8863")]
        [InlineData(" 0001 XY  15:43:49.8863")]
        [InlineData("x0001 c0  15:43:49.8863")]
        [InlineData(" 0001 RT  1:2:3:4.5")]
        [InlineData(" 0001 kmh fast")]
        public void LinesThatDoNotFitRaiseNothing(string line)
        {
            Assert.Null(Parse(line));
        }
    }
}
