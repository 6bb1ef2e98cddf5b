/*
 * Tests the application's startup, the round trip of its settings through a file, resource
 * localization, remembered form bounds and the settings editor. Each test builds the real types
 * directly and checks what the user would see or get back. The settings test covers both a full
 * save and load and the fallbacks when the file is broken or missing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Usb;
using evdaro.Localization;
using evdaro.Settings;
using evdaro.UserInterface;
using Xunit;

namespace ExcelWriter.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StartStopsAtTheFirstHiddenString()
        {
            // Invoking the entry point by reflection wraps whatever it throws in a
            // TargetInvocationException, so the assertions look at InnerException.
            var exc = Assert.Throws<TargetInvocationException>(() => typeof(Settings).Assembly.EntryPoint.Invoke(null, null));
            Assert.IsType<NotSupportedException>(exc.InnerException);
            Assert.Contains("StringResources.GetString(6084)", exc.InnerException.Message);
        }

        [Fact]
        public void SettingsSurviveASaveAndALoad()
        {
            // The folder named by a new Guid does not exist before Save, and each run writes to
            // its own file.
            var fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "Settings.xml");
            var settings = new Settings()
            {
                Mappings = new DataTable("Mappings"),
                Interaction = Settings.enumInteraction.FindRowByBib,
                IncrementColumnCount = 2,
                UseSystemTray = true,
            };
            settings.Mappings.Columns.Add("Channel", typeof(string));
            settings.Mappings.Columns.Add("Row", typeof(int));
            settings.Mappings.Rows.Add("c1", 5);
            settings.TimingSettings.SerialSettings.Port = "/dev/ttyUSB0";
            settings.TimingSettings.Device = Devices.Alge_Tdc_8000;
            settings.Timing2Settings.Mode = CommunicationModes.TcpServer;
            settings.TimyUsbSettings.Program = TimyDevices.Alge_Timy_Speed;
            settings.IDCamSettings.TcpClientSettings.RemoteHost = "camera";
            // The verbatim string holds a backslash, r, backslash, n as four characters; the
            // lineEndParsed assertion checks that loading turns them into the two real control
            // characters.
            settings.IDCamSettings.LineEnd = @"\r\n";
            settings.Save(fileName);

            var loaded = Settings.Load(fileName);
            Assert.Equal(5, loaded.Mappings.Rows[0]["Row"]);
            Assert.Equal("c1", loaded.Mappings.Rows[0]["Channel"]);
            Assert.Equal(Settings.enumInteraction.FindRowByBib, loaded.Interaction);
            Assert.Equal(2, loaded.IncrementColumnCount);
            Assert.True(loaded.UseSystemTray);
            Assert.Equal("/dev/ttyUSB0", loaded.TimingSettings.SerialSettings.Port);
            Assert.Equal(Devices.Alge_Tdc_8000, loaded.TimingSettings.Device);
            Assert.Equal(CommunicationModes.TcpServer, loaded.Timing2Settings.Mode);
            Assert.Equal(TimyDevices.Alge_Timy_Speed, loaded.TimyUsbSettings.Program);
            Assert.Equal("camera", loaded.IDCamSettings.TcpClientSettings.RemoteHost);
            Assert.Equal("\r\n", loaded.IDCamSettings.lineEndParsed);

            // Truncated XML must not make Load throw: it returns settings with Mappings left null.
            File.WriteAllText(fileName, "<Settings><broken");
            Assert.Null(Settings.Load(fileName).Mappings);
            // A file that does not exist also yields default settings; here the default for that
            // row count is 10.
            Assert.Equal(10, Settings.Load(fileName + ".missing").NumberRowsPassedEmptyBeforeAbortBibSearch);
        }

        [Fact]
        public void LocalizationFillsInArgumentsOrGivesTheKey()
        {
            var localization = new ResourceLocalization("ExcelWriter.Tests.TestStrings", typeof(ProgramTests).Assembly);

            // The arguments are 10 then 3 but the text reads "3 of 10", so the resource places its
            // arguments in its own order.
            Assert.Equal("3 of 10", localization["Placed", 10, 3]);
            // A key the resources lack comes back unchanged as the text.
            Assert.Equal("NotThere", localization.GetString("NotThere"));
        }

        [Fact]
        public void FormComesBackWhereItClosed()
        {
            // One FormPositionSettings shared by both forms carries the bounds from the first form
            // to the second.
            var position = new FormPositionSettings();
            using (var form = new Form())
            {
                // The FormPosition instance is not stored; the test relies only on what it does to
                // the form and the shared settings.
                new FormPosition(position, form);
                form.Show();
                // Bounds are set after Show, so what is recorded on Close is this rectangle and
                // not the initial placement.
                form.Bounds = new Rectangle(120, 80, 400, 300);
                form.Close();
            }

            using (var form = new Form())
            {
                new FormPosition(position, form);
                form.Show();
                Assert.Equal(new Rectangle(120, 80, 400, 300), form.Bounds);
            }
        }

        [Fact]
        public void EditSettingsShowsTheSettingsItself()
        {
            var settings = new Settings() { IncrementRowCount = 3 };
            using (var editor = new EditSettings(settings))
            {
                editor.Show();
                // SelectedGridItem can sit anywhere in the grid, so the loop climbs Parent to the
                // root and Items can then search every item, including category nodes.
                var root = editor.propertyGrid.SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                var item = Items(root).Single(i => i.Label == "IncrementRowCount");

                Assert.Equal(3, item.Value);
                // Setting the value through the descriptor and then reading the original settings
                // object proves the grid edits the very instance passed in.
                item.PropertyDescriptor.SetValue(editor.propertyGrid.SelectedObject, 4);
                Assert.Equal(4, settings.IncrementRowCount);
            }
        }

        /// <summary>
        /// Flattens the grid depth-first: each item comes before its descendants, gathered by
        /// recursing into GridItems.
        /// </summary>
        static IEnumerable<GridItem> Items(GridItem parent)
        {
            return parent.GridItems.Cast<GridItem>().SelectMany(item => new[] { item }.Concat(Items(item)));
        }
    }
}
