/*
 * Tests the software update check against update files written to the temp folder and addressed by
 * file URIs. AnsweredUpdateService fixes the running version at 2.0, records every message and
 * answers each one with a preset DialogResult. It also captures the download address instead of
 * opening it. The tests compare the interactive CheckForUpdatesAndShowDialog with the silent
 * AutomaticallyCheckForUpdates for newer, equal, older and unreadable update files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using SoftwareUpdate;
using Xunit;

namespace ExcelWriter.Tests
{
    public class SoftwareUpdateTests
    {
        /// <summary>
        /// Version 2.0 running; the user gives answer to every question.
        /// </summary>
        class AnsweredUpdateService : SoftwareUpdateService
        {
            /// <summary>
            /// The same answer is returned for every question the service asks.
            /// </summary>
            readonly DialogResult answer;
            /// <summary>
            /// The message texts in the order they were shown, so a test can count the questions
            /// and inspect them.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// Stays null unless the service goes on to the download.
            /// </summary>
            public string Opened;

            public AnsweredUpdateService(string url, DialogResult answer) : base(new SoftwareUpdateServiceSettings(url))
            {
                this.answer = answer;
            }

            protected override Version CurrentVersion
            {
                // With 2.0 fixed, a file offering 2.1 counts as newer, while 2.0 and 1.9.5 do not.
                get { return new Version(2, 0); }
            }

            protected override DialogResult ShowMessage(string text, MessageBoxButtons buttons)
            {
                Messages.Add(text);
                return answer;
            }

            protected override void OpenDownload(string address)
            {
                Opened = address;
            }
        }

        static string UpdateFile(string version)
        {
            var fileName = Path.GetTempFileName();
            // The first line holds the version and the second the download address, which the
            // tests expect back in Opened.
            File.WriteAllText(fileName, version + "\nhttps://downloads.example/setup-" + version + ".exe\n");
            // The file URI lets the service read a local file through the same address setting it
            // uses for any other source.
            return new Uri(fileName).AbsoluteUri;
        }

        [Fact]
        public async Task NewerVersionIsOfferedAndOpenedWhenTaken()
        {
            var taken = new AnsweredUpdateService(UpdateFile("2.1"), DialogResult.Yes);
            Assert.True(taken.CheckForUpdatesAndShowDialog());
            Assert.Equal("https://downloads.example/setup-2.1.exe", taken.Opened);

            var declined = new AnsweredUpdateService(UpdateFile("2.1"), DialogResult.No);
            // Even the automatic check asks once when a newer version exists, but answering No
            // leaves Opened null.
            await declined.AutomaticallyCheckForUpdates();
            Assert.Single(declined.Messages);
            Assert.Null(declined.Opened);
        }

        [Theory]
        [InlineData("2.0")]
        [InlineData("1.9.5")]
        public async Task SameOrOlderVersionIsNotOffered(string version)
        {
            var automatic = new AnsweredUpdateService(UpdateFile(version), DialogResult.Yes);
            // The automatic check stays silent when nothing newer is offered.
            await automatic.AutomaticallyCheckForUpdates();
            Assert.Empty(automatic.Messages);

            var asked = new AnsweredUpdateService(UpdateFile(version), DialogResult.Yes);
            // The interactive check returns false and opens nothing for a version that is the same
            // or older.
            Assert.False(asked.CheckForUpdatesAndShowDialog());
            Assert.Null(asked.Opened);
        }

        [Fact]
        public async Task UnreadableAddressIsReportedOnlyWhenAsked()
        {
            // A Guid path under the temp folder that is never created, so reading it must fail.
            var missing = new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).AbsoluteUri;

            var asked = new AnsweredUpdateService(missing, DialogResult.OK);
            Assert.False(asked.CheckForUpdatesAndShowDialog());
            // Only the interactive check reports the failure, with exactly one message containing
            // that phrase.
            Assert.Contains("could not be read", Assert.Single(asked.Messages));

            var automatic = new AnsweredUpdateService(missing, DialogResult.OK);
            await automatic.AutomaticallyCheckForUpdates();
            Assert.Empty(automatic.Messages);
        }
    }
}
