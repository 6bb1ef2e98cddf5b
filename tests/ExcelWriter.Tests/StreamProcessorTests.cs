/*
 * Feeds bytes to the stream processors in chosen pieces to check that they keep partial data
 * between Process calls. It covers line splitting with an encoding and begin and end markers, and
 * framed JSON and binary objects. It also checks that the binary processor recovers after a broken
 * frame.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using evdaro.Communication;
using Xunit;

namespace ExcelWriter.Tests
{
    public class StreamProcessorTests
    {
        /// <summary>
        /// A single LineStreamProcessor handles every read so that its buffered remainder carries
        /// over; the result lists each event's Line in arrival order.
        /// </summary>
        static List<string> Lines(CommunicationSettings settings, params byte[][] reads)
        {
            var processor = new LineStreamProcessor(settings);
            return reads.SelectMany(read => processor.Process(read, read.Length)).Select(e => e.Line).ToList();
        }

        [Fact]
        public void LineEndAndCharactersSplitAcrossReads()
        {
            var settings = new CommunicationSettings() { Encoding = "utf-8", LineEnd = @"\r\n" };
            var bytes = Encoding.UTF8.GetBytes("a\r\nZürich\r\n");
            // Each byte becomes its own read, so CR and LF arrive apart and the two UTF-8 bytes of
            // ü arrive in separate reads; decoding must wait for the whole character.
            var split = bytes.Select(b => new[] { b }).ToArray();

            Assert.Equal(new[] { "a", "Zürich" }, Lines(settings, split));
        }

        [Fact]
        public void TextBeforeTheLineBeginIsDroppedAndALineWithoutItKept()
        {
            var settings = new CommunicationSettings() { LineBegin = @"\x02" };
            var bytes = Encoding.ASCII.GetBytes("noise\u0002one\rtwo\r\u0002three");

            // "noise" before the first marker is dropped, "two" is kept without a marker of its
            // own, and "three" is not returned because no line end follows it.
            Assert.Equal(new[] { "one", "two" }, Lines(settings, bytes));
        }

        [Fact]
        public void FramesJoinedAndSplitArriveInOrder()
        {
            var processor = new JsonStreamSerializationProcessor(new CommunicationSettings());
            var bytes = processor.GetSerializedObject("one").Concat(processor.GetSerializedObject(2L)).Concat(processor.GetSerializedObject("three")).ToArray();

            // The first call gets only the first 10 bytes, so part of the stream must wait in the
            // processor until the second call completes the frames.
            var objects = processor.Process(bytes, 10).ToList();
            objects.AddRange(processor.Process(bytes.Skip(10).ToArray(), bytes.Length - 10));

            Assert.Equal(new object[] { "one", 2L, "three" }, objects);
        }

        [Fact]
        public void BrokenLengthIsReportedAndDropsWhatWasPending()
        {
            var processor = new BinaryStreamSerializationProcessor(new CommunicationSettings());
            var errors = 0;
            processor.DeserializationException += (sender, e) => errors++;
            // Four 255 bytes sit where a frame starts, followed by stray bytes.
            var broken = new byte[] { 255, 255, 255, 255, 1, 2, 3 };

            // The broken input yields no object and raises DeserializationException once; the
            // pending bytes are dropped, so the next valid frame decodes on its own.
            Assert.Empty(processor.Process(broken, broken.Length));
            var frame = processor.GetSerializedObject("after");
            Assert.Equal(new object[] { "after" }, processor.Process(frame, frame.Length));
            Assert.Equal(1, errors);
        }
    }
}
