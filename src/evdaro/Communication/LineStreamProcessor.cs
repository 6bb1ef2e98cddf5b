using System;
using System.Collections.Generic;
using System.Text;

namespace evdaro.Communication
{
    /// <summary>
    /// Turns a stream of bytes into lines. A line that is not finished yet, and a character split
    /// between two reads, are kept for the next call.
    /// </summary>
    public class LineStreamProcessor
    {
        readonly CommunicationSettings settings;
        readonly Decoder decoder;
        readonly StringBuilder pending = new StringBuilder();

        public LineStreamProcessor(CommunicationSettings settings)
        {
            this.settings = settings;
            decoder = settings.encodingParsed.GetDecoder();
        }

        /// <summary>
        /// Decodes count bytes of buffer and returns each line that they finish, without its line
        /// end and without the line begin (and what stands before it).
        /// </summary>
        public IEnumerable<LineReceivedEventArgs> Process(byte[] buffer, int count)
        {
            var chars = new char[decoder.GetCharCount(buffer, 0, count)];
            decoder.GetChars(buffer, 0, count, chars, 0);
            pending.Append(chars);

            var lineBegin = settings.lineBeginParsed;
            var lineEnd = settings.lineEndParsed;
            var lines = new List<LineReceivedEventArgs>();
            int end;
            while (lineEnd.Length > 0 && (end = pending.ToString().IndexOf(lineEnd, StringComparison.Ordinal)) >= 0)
            {
                var line = pending.ToString(0, end);
                pending.Remove(0, end + lineEnd.Length);

                var begin = lineBegin.Length > 0 ? line.IndexOf(lineBegin, StringComparison.Ordinal) : -1;
                if (begin >= 0)
                    line = line.Substring(begin + lineBegin.Length);

                lines.Add(new LineReceivedEventArgs() { Line = line });
            }
            return lines;
        }
    }
}
