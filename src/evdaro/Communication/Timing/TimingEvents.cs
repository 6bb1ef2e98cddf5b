/*
 * Parses one line from a timing device and raises the event the line stands for, through the sync
 * object given to the constructor. ProcessLine checks the line against a fixed pattern and maps
 * the info character to a channel type. It then picks the event by channel name: run, total,
 * memory or sequential time, speed, seconds or points, or a plain channel time. A line that does
 * not fit, has an unknown info character or holds a value that does not parse raises nothing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using evdaro.Assorted;
using evdaro.Competition;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// The events of a timing device, and the parser that turns its lines into them:
    /// yNNNN CCC HH:MM:SS.zhtq [GG[RRRR]], y being the info character.
    /// </summary>
    public class TimingEvents
    {
        // The commands to the timers: the classements of run, total and memory times, and the
        // times of all channels.
        internal const string ClassementRunCommand = "CALRT";
        internal const string ClassementTotalCommand = "CALTT";
        internal const string ClassementMemoryCommand = "CALMT";
        internal const string ChannelTimesCommand = "CALC";

        /// <summary>
        /// An optional info character that is neither digit nor space, then a bib of one to four
        /// digits, then channel and value as words without whitespace; trailing text is ignored. A
        /// five-digit bib does not match, so int.Parse below cannot overflow.
        /// </summary>
        static readonly Regex lineFormat = new Regex(@"^(?<info>[^\d\s])?\s*(?<bib>\d{1,4})\s+(?<channel>\S+)\s+(?<value>\S+)");
        /// <summary>
        /// Channel-time names: c plus one digit with an optional M, or CD, or TO.
        /// </summary>
        static readonly Regex channelFormat = new Regex(@"^(c\dM?|CD|TO)$");

        readonly ISynchronizeInvoke syncroObject;

        public TimingEvents(ISynchronizeInvoke syncroObject)
        {
            this.syncroObject = syncroObject;
        }

        public event EventHandler<ChannelEventArgs> Channel;
        public event EventHandler<SpeedEventArgs> Speed;
        public event EventHandler<SecondsOrPointsEventArgs> SecondsOrPointsReceived;
        public event EventHandler<PassingEventArgs> Passing;
        public event BibTimeEventHandler BibTimeFinished;
        public event BibTimeEventHandler BibTotaltimeFinished;
        public event BibTimeEventHandler BibMemorytime;
        public event BibTimeEventHandler BibSequentialTime;

        internal void OnPassing(PassingEventArgs e)
        {
            Events.OnEvent(Passing, this, e, syncroObject);
        }

        /// <summary>
        /// Raises the one event that the line stands for. A line that does not fit raises nothing.
        /// </summary>
        internal void ProcessLine(string line)
        {
            var match = lineFormat.Match(line ?? "");
            if (!match.Success)
                return;

            // For " 0003 c1  10:00:01.2345 00" the info group is absent because a space cannot be
            // it, so info is ' ', bib is 3, channel is "c1" and value is "10:00:01.2345".
            var info = match.Groups["info"].Success ? match.Groups["info"].Value[0] : ' ';
            var bib = match.Groups["bib"].Value;
            var bibInteger = int.Parse(bib);
            var channel = match.Groups["channel"].Value;
            var value = match.Groups["value"].Value;

            ChannelTypes channelType;
            switch (info)
            {
                // A channel such as c1M counts as Manually, and any other as Regular; upper and
                // lower case C both mean Cleared.
                case ' ': channelType = channel.StartsWith("c", StringComparison.Ordinal) && channel.EndsWith("M", StringComparison.Ordinal) ? ChannelTypes.Manually : ChannelTypes.Regular; break;
                case 'm': channelType = ChannelTypes.Duplicated; break;
                case '?': channelType = ChannelTypes.InvalidBib; break;
                case 'c':
                case 'C': channelType = ChannelTypes.Cleared; break;
                case 'd': channelType = ChannelTypes.Disqualified; break;
                case 'i': channelType = ChannelTypes.TypedIn; break;
                case 'n': channelType = ChannelTypes.NewBib; break;
                // Any other info character drops the line.
                default: return;
            }

            decimal number;
            Time time;
            switch (channel)
            {
                case "RT":
                    // An m line on RT is a memory time, not a finish time.
                    RaiseBibTime(info == 'm' ? BibMemorytime : BibTimeFinished, bibInteger, value);
                    break;
                case "TT":
                case "RTT":
                    RaiseBibTime(BibTotaltimeFinished, bibInteger, value);
                    break;
                case "SQ":
                    RaiseBibTime(BibSequentialTime, bibInteger, value);
                    break;
                case "kmh":
                case "m/s":
                case "mph":
                    // The speed event carries the bib both as text with its leading zeros, such as
                    // "0003", and as the number 3.
                    if (TryParseNumber(value, out number))
                        Events.OnEvent(Speed, this, new SpeedEventArgs() { Bib = bib, BibInteger = bibInteger, Channel = channel, Speed = number }, syncroObject);
                    break;
                case "P":
                case "PTM":
                case "TP":
                case "PTO":
                    // Only PTO is in seconds; P, PTM and TP are points. ValueString keeps the
                    // received text, such as "12,5", next to the parsed 12.5.
                    if (TryParseNumber(value, out number))
                        Events.OnEvent(SecondsOrPointsReceived, this, new SecondsOrPointsEventArgs()
                        {
                            BibInteger = bibInteger,
                            Channel = channel,
                            ValueString = value,
                            Value = number,
                            ChannelType = channelType,
                            Type = channel == "PTO" ? SecondsOrPointsTypes.Seconds : SecondsOrPointsTypes.Points
                        }, syncroObject);
                    break;
                default:
                    // A channel time needs both a known channel name and a time that parses; c1
                    // with 10:00:01.2345 passes.
                    if (channelFormat.IsMatch(channel) && Time.TryParse(value, out time))
                        Events.OnEvent(Channel, this, new ChannelEventArgs() { BibInteger = bibInteger, Channel = channel, Time = time, ChannelType = channelType }, syncroObject);
                    break;
            }
        }

        void RaiseBibTime(BibTimeEventHandler handler, int bib, string value)
        {
            Time time;
            // Nothing is raised when the time does not parse.
            if (Time.TryParse(value, out time))
                Events.OnEvent(handler, syncroObject, this, bib, time);
        }

        static bool TryParseNumber(string value, out decimal number)
        {
            // Commas become dots, so both "87,3" and "87.3" parse to 87.3 under the invariant
            // culture.
            return decimal.TryParse(value.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out number);
        }
    }
}
