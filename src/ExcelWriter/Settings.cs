/*
 * Keeps the program's settings in memory and moves them to and from an XML file with
 * XmlSerializer. Load reads a file, and on any exception it falls back to a new instance that
 * holds the initializer defaults. Save creates the folder and then overwrites the file.
 * DefaultFileName gives the usual path for both. The nested timing, USB and form position objects
 * are serialized along with it, so their types must also be serializable by XmlSerializer.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Usb;
using evdaro.Settings;

namespace ExcelWriter
{
    /// <summary>
    /// The program's settings, kept as an XML file in the user's application data folder.
    /// </summary>
    [Serializable]
    public class Settings
    {
        /// <summary>
        /// How impulses reach Excel.
        /// </summary>
        public enum enumInteraction
        {
            AdvanceRows,
            ChannelToCurrentSelection,
            RuntimeToCurrentSelection,
            SpeedToCurrentSelection,
            FindRowByBib
        }

        public static string DefaultFileName
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ExcelWriter", "Settings.xml"); }
        }

        /// <summary>
        /// The mapping of channels to columns; null until FormMain builds it.
        /// </summary>
        public DataTable Mappings { get; set; }

        /// <summary>
        /// These initializers supply the values for a new instance. They also supply the value of
        /// any property whose element the XML file lacks, because XmlSerializer sets only the
        /// elements it finds.
        /// </summary>
        public enumInteraction Interaction { get; set; } = enumInteraction.AdvanceRows;
        public bool IncrementAllRows { get; set; }
        public bool UseSystemTray { get; set; }
        public bool ShowNotificationOnEveryImpulse { get; set; }
        public bool OverwriteExistingTimesInFindCellByBibMode { get; set; }
        public int NumberRowsPassedEmptyBeforeAbortBibSearch { get; set; } = 10;
        public int IncrementRowCount { get; set; } = 1;
        public int IncrementColumnCount { get; set; }

        public TimingSettings TimingSettings { get; set; } = new TimingSettings();
        /// <summary>
        /// The nested initializer sets Port on the SerialSettings that the new TimingSettings
        /// already holds, so the second device starts on COM2 rather than on the COM1 default.
        /// </summary>
        public TimingSettings Timing2Settings { get; set; } = new TimingSettings() { SerialSettings = { Port = "COM2" } };
        public TimyUsbSettings TimyUsbSettings { get; set; } = new TimyUsbSettings();
        public TimingSettings IDCamSettings { get; set; } = new TimingSettings();
        public FormPositionSettings FormsPosition { get; set; } = new FormPositionSettings();

        /// <summary>
        /// The settings stored in fileName; the defaults when it is missing or cannot be read.
        /// </summary>
        public static Settings Load(string fileName)
        {
            // A missing file, unreadable XML or a wrong root element all end in the catch below,
            // which gives the defaults.
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return new Settings();
            }
        }

        public void Save(string fileName)
        {
            // File.Create throws when the folder is missing, so the folder is created first;
            // nothing happens if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            // File.Create truncates an existing file before the new XML is written.
            using (var stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(Settings)).Serialize(stream, this);
            }
        }
    }
}
