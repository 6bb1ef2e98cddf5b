/*
 * Collects timing impulses from four sources and logs each one in the history list: two serial
 * Timing objects, a USB device object and a networked IDCam object. When a workbook is open, each
 * impulse is also turned into spreadsheet writes according to the interaction mode chosen with the
 * radio buttons. Handlers never touch the workbook themselves. They enqueue ExcelCell items or bib
 * lookups into two concurrent queues, and a background thread started in Load drains them, cells
 * before lookups, retrying any item whose late-bound call throws. The settings mapping table
 * drives placement by column position: 0 channel key, 1 bib column, 2 channel column, 3 value
 * column, 4 start row, 5 column step. Load must run InitializeFromSettings and InitializeTimings
 * before it clears the initializing flag, because the connection-control handlers ignore changes
 * until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Data;
using System.Drawing;
using System.Text;
using System.Linq;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using evdaro.Settings;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Usb;
using evdaro.Competition;

namespace ExcelWriter
{
    public class FormMain : Form
    {
        /// <summary>
        /// Same object as Program.CurrentSettings, assigned in Load. The radio and checkbox
        /// handlers and the bound mapping grid write into it directly, and ApplySettings copies the
        /// connection controls into it.
        /// </summary>
        private Settings settings;
        /// <summary>
        /// Primary serial source. Besides impulses, it supplies the state-label text, receives
        /// typed commands and channel-time or classement requests, and is fed by the debug replay.
        /// </summary>
        private Timing timing;
        /// <summary>
        /// Second serial source with the same handlers as timing, except Passing. Its state changes
        /// repaint the timing label, which always shows timing's settings text.
        /// </summary>
        private Timing timing2;
        /// <summary>
        /// USB source. TimyEnabled_CheckedChanged starts or stops it, and every ApplySettings call
        /// restarts it.
        /// </summary>
        private AlgeTimy timyUsb;
        /// <summary>
        /// Network source whose remote host comes from idCamHostBox. It feeds the same impulse
        /// handlers as the serial sources but has its own state label.
        /// </summary>
        private IDCam idCam;
        /// <summary>
        /// Stays true until Load has filled the connection controls. Filling them raises
        /// SelectedIndexChanged and CheckedChanged, and those handlers return early while this is
        /// set, so loading does not apply settings or reconnect.
        /// </summary>
        private bool initializing = true;
        /// <summary>
        /// Bib lookups for FindRowByBib mode. Handlers on the UI thread add to it, and only
        /// ExcelWorker removes from it.
        /// </summary>
        private ConcurrentQueue<ListViewEntry> pendingLookups = new ConcurrentQueue<ListViewEntry>();
        /// <summary>
        /// Cell writes, including those queued by WriteByBib on the worker thread. ExcelWorker
        /// empties this queue before taking the next lookup, so a lookup's writes land before the
        /// following lookup runs.
        /// </summary>
        private ConcurrentQueue<ExcelCell> pendingCells = new ConcurrentQueue<ExcelCell>();
        /// <summary>
        /// Set only at the end of a StartExcel call that got past its error returns, so
        /// OpenWorkbook creates the application object at most once after a success.
        /// </summary>
        private bool excelStarted;
        /// <summary>
        /// Late-bound COM objects, reached only through InvokeMember with member names taken from
        /// resources. excelApplication stays null until StartExcel succeeds, and the impulse
        /// handlers test it to decide whether to write anything.
        /// </summary>
        private object excelApplication;
        private object workbooks;
        private object workbook;
        /// <summary>
        /// Sheet used for every write with an explicit column letter.
        /// SheetSelector_SelectedIndexChanged replaces it, and the worker thread reads it in
        /// GetCell and ScrollToCell.
        /// </summary>
        private object worksheet;
        private object worksheets;
        private evdaro.Localization.ResourceLocalization localization;
        /// <summary>
        /// Built in InitializeDeviceLists. Their SelectedDevice and SelectedUsbDevice values pick
        /// the initial combo selections.
        /// </summary>
        private SupportedTimingDeviceFacade timingDevices;
        private SupportedTimingDeviceFacade idCamDevices;
        /// <summary>
        /// Background thread at lowest priority running ExcelWorker's endless loop. Being a
        /// background thread, it does not keep the process alive after the form closes.
        /// </summary>
        private Thread excelThread;
        private string decimalSeparator;

        private IContainer components;
        private GroupBox excelGroup;
        private PictureBox excelPicture;
        internal ComboBox sheetSelector;
        internal Label excelLabel;
        internal Label sheetLabel;
        internal Button browseButton;
        internal TextBox filePathBox;
        private GroupBox historyGroup;
        private ListView historyList;
        private ColumnHeader bibColumnHeader;
        private ColumnHeader channelColumnHeader;
        private ColumnHeader timeColumnHeader;
        private ColumnHeader typeColumnHeader;
        private OpenFileDialog openFileDialog;
        private DataGridView mappingGrid;
        private GroupBox mappingGroup;
        private MenuStrip mainMenu;
        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem helpMenu;
        private TabControl mainTabs;
        private TabPage excelTab;
        private TabPage optionsTab;
        private GroupBox presetGroup;
        private Button defaultMappingButton;
        private GroupBox interactionGroup;
        private ToolTip toolTip;
        private RadioButton channelToSelectionRadio;
        private RadioButton findRowByBibRadio;
        private RadioButton advanceRowsRadio;
        private Button presetMappingButton;
        private NotifyIcon trayIcon;
        private CheckBox systemTrayCheck;
        private Button resetButton;
        private ContextMenuStrip trayMenu;
        private ToolStripMenuItem restoreMenuItem;
        private ToolStripSeparator trayMenuSeparator;
        private ToolStripMenuItem trayExitMenuItem;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel versionLabel;
        private CheckBox incrementAllRowsCheck;
        private ContextMenuStrip commandMenu;
        private ToolStripMenuItem sendCommandMenuItem;
        private TabPage connectionTab;
        private GroupBox timingGroup;
        private PictureBox timingPicture;
        private ComboBox baudrateBox;
        private ComboBox timingDeviceBox;
        private ComboBox portBox;
        private GroupBox timyGroup;
        private PictureBox timyPicture;
        private ComboBox timyProgramBox;
        private Label timyProgramLabel;
        private Label deviceLabel;
        private Label baudrateLabel;
        private Label portLabel;
        private ImageList tabImages;
        private Button timingTestButton;
        private Button timyTestButton;
        private Label timyStateLabel;
        private Label timingStateLabel;
        private RadioButton runtimeToSelectionRadio;
        private TextBox emptyRowsBox;
        private Label emptyRowsLabel;
        private CheckBox timyEnabledCheck;
        private Button requestChannelTimesButton;
        private RadioButton speedToSelectionRadio;
        private LinkLabel settingsLink;
        private Button classementMemoryButton;
        private GroupBox idCamGroup;
        private Label idCamStateLabel;
        private Button idCamTestButton;
        private Label idCamDeviceLabel;
        private PictureBox idCamPicture;
        private ComboBox idCamDeviceBox;
        private TextBox idCamHostBox;
        private Label idCamHostLabel;
        private LinkLabel advancedSettingsLink;
        private Button classementTotalButton;
        private Button classementRunButton;
        private Button debugReplayButton;
        private ToolStripMenuItem checkUpdatesMenuItem;
        private ToolStripMenuItem aboutMenuItem;

        public FormMain()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the system default font replaces the font the
            // resource-driven layout assigned.
            Font = SystemFonts.DefaultFont;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            new FormPosition(Program.CurrentSettings.FormsPosition, this);

            settings = Program.CurrentSettings;
            // Created before InitializeFromSettings and the timing setup, because
            // UpdateMappingColumns and the state handlers read localized strings from it.
            localization = new evdaro.Localization.ResourceLocalization(StringResources.GetString(26094));
            versionLabel.Text = localization[StringResources.GetString(25371), Application.ProductVersion];

            // Also checks the stored interaction radio, which raises its CheckedChanged handler.
            // That handler writes the same mode back and relabels the grid columns.
            InitializeFromSettings();

            decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            //Thread-Object for sending to Excel
            excelThread = new Thread(new ThreadStart(ExcelWorker));
            excelThread.Name = StringResources.GetString(25347);
            excelThread.IsBackground = true;
            excelThread.Priority = ThreadPriority.Lowest;
            excelThread.Start();

            // Creates the sources, attaches the handlers and fills the connection controls. Every
            // SelectedIndexChanged raised during this returns early because initializing is still
            // true.
            InitializeTimings();

            // Cleared before reconnecting so that control changes from here on apply settings and
            // reconnect.
            initializing = false;
            timing.Reconnect();
            timing2.Reconnect();
            idCam.Reconnect();

            // Subscribed only now, after the designer-wired TimyEnabledCheck_CheckedChanged. On
            // each toggle that handler runs ApplySettings, restarting the USB device, and then
            // this one starts or stops it.
            timyEnabledCheck.CheckedChanged += new EventHandler(TimyEnabled_CheckedChanged);
            // The replay button feeds a file into timing and is shown only when a debugger is
            // attached.
            debugReplayButton.Visible = Debugger.IsAttached;

            // Any exception from the automatic update check is swallowed so that startup finishes
            // regardless.
            try
            {
                var updater = new SoftwareUpdate.SoftwareUpdateService(new SoftwareUpdate.SoftwareUpdateServiceSettings(StringResources.GetString(25410)));
                updater.AutomaticallyCheckForUpdates();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs after ApplySettings has restarted the USB object. Unchecking therefore ends with
        /// the device stopped even though the restart came first.
        /// </summary>
        private void TimyEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (timyEnabledCheck.Checked)
            {
                timyUsb.Start();
            }
            else
            {
                timyUsb.Stop();
            }
        }

        /// <summary>
        /// Copies the control values into settings when the form closes. Exceptions are discarded
        /// so that closing always proceeds, for example when the baud-rate text is not a number and
        /// int.Parse throws.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                ApplySettings();
            }
            catch (Exception)
            {
            }
        }

        private void ExitMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void HelpMenu_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Verschiedene Dinge des Formulars auf Grundlage der Settings initialisieren.
        /// </summary>
        private void InitializeFromSettings()
        {
            // The six columns are read by position everywhere else: four letter or name columns as
            // strings, then start row and step as ints. DefaultMappingButton_Click then fills nine
            // default rows.
            if (settings.Mappings == null)
            {
                settings.Mappings = new DataTable(StringResources.GetString(27971));
                settings.Mappings.Columns.Add(StringResources.GetString(28029), typeof(string));
                settings.Mappings.Columns.Add(StringResources.GetString(27894), typeof(string));
                settings.Mappings.Columns.Add(StringResources.GetString(28482), typeof(string));
                settings.Mappings.Columns.Add(StringResources.GetString(28542), typeof(string));
                settings.Mappings.Columns.Add(StringResources.GetString(28301), typeof(int));
                settings.Mappings.Columns.Add(StringResources.GetString(28338), typeof(int));
                DefaultMappingButton_Click(null, null);
            }
            //Add new column to existing mappings config
            else if (!settings.Mappings.Columns.Contains(StringResources.GetString(28338)))
            {
                settings.Mappings.Columns.Add(StringResources.GetString(28338), typeof(int));
            }

            // Binding the DataTable means edits in the grid change settings.Mappings directly, and
            // row[4] increments made by WriteToMappedCells show up in the grid.
            mappingGrid.DataSource = settings.Mappings;

            //Interaktionseinstellungen anzeigen
            switch (settings.Interaction)
            {
                case Settings.enumInteraction.AdvanceRows:
                    advanceRowsRadio.Checked = true;
                    break;
                case Settings.enumInteraction.ChannelToCurrentSelection:
                    channelToSelectionRadio.Checked = true;
                    break;
                case Settings.enumInteraction.RuntimeToCurrentSelection:
                    runtimeToSelectionRadio.Checked = true;
                    break;
                case Settings.enumInteraction.SpeedToCurrentSelection:
                    speedToSelectionRadio.Checked = true;
                    break;
                case Settings.enumInteraction.FindRowByBib:
                    findRowByBibRadio.Checked = true;
                    break;
            }

            incrementAllRowsCheck.Checked = settings.IncrementAllRows;

            UpdateMappingColumns();

            // Runs after the binding has generated the grid columns, so every mapping column gets
            // centered cells and a width of 70.
            foreach (DataGridViewColumn column in mappingGrid.Columns)
            {
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                column.Width = 70;
            }

            systemTrayCheck.Checked = settings.UseSystemTray;
            emptyRowsBox.Text = settings.NumberRowsPassedEmptyBeforeAbortBibSearch.ToString();

            //Initialize system tray icon
            trayIcon.BalloonTipIcon = ToolTipIcon.Info;
            trayIcon.BalloonTipTitle = StringResources.GetString(29705);
            trayIcon.BalloonTipText = StringResources.GetString(30693) + Application.ProductVersion;
        }

        /// <summary>
        /// Assumes the grid has at least six columns, because columns 4 and 5 change meaning by
        /// mode. In AdvanceRows, column 4 is the next row to write and column 5 is unused. In
        /// FindRowByBib, column 4 is the first row of the bib search and column 5 is the column
        /// step. The three selection modes ignore the table, so the whole mapping group is
        /// disabled.
        /// </summary>
        private void UpdateMappingColumns()
        {
            mappingGrid.Columns[0].HeaderText = localization.GetString(StringResources.GetString(30475));
            // Column 0 holds the channel key that impulses are matched against, and the grey back
            // color sets it apart from the cell-letter columns.
            mappingGrid.Columns[0].DefaultCellStyle.BackColor = Color.WhiteSmoke;
            mappingGrid.Columns[0].ToolTipText = localization.GetString(StringResources.GetString(30501));

            mappingGrid.Columns[1].HeaderText = localization.GetString(StringResources.GetString(30556));
            mappingGrid.Columns[1].ToolTipText = localization.GetString(StringResources.GetString(30555));

            mappingGrid.Columns[2].HeaderText = localization.GetString(StringResources.GetString(30537));
            mappingGrid.Columns[2].ToolTipText = localization.GetString(StringResources.GetString(29229));

            mappingGrid.Columns[3].HeaderText = localization.GetString(StringResources.GetString(29249));
            mappingGrid.Columns[3].ToolTipText = localization.GetString(StringResources.GetString(29302));

            // A mode matching no case leaves columns 4 and 5 and the group's enabled state as the
            // previous call left them.
            switch (settings.Interaction)
            {
                case Settings.enumInteraction.AdvanceRows:
                    mappingGrid.Columns[4].HeaderText = localization.GetString(StringResources.GetString(32151));
                    mappingGrid.Columns[4].ToolTipText = localization.GetString(StringResources.GetString(32305));
                    mappingGrid.Columns[4].ReadOnly = false;
                    mappingGrid.Columns[5].HeaderText = "";
                    mappingGrid.Columns[5].ToolTipText = "";
                    mappingGrid.Columns[5].ReadOnly = true;
                    mappingGroup.Enabled = true;
                    break;
                case Settings.enumInteraction.ChannelToCurrentSelection:
                case Settings.enumInteraction.RuntimeToCurrentSelection:
                case Settings.enumInteraction.SpeedToCurrentSelection:
                    mappingGrid.Columns[4].HeaderText = "";
                    mappingGrid.Columns[4].ToolTipText = "";
                    mappingGrid.Columns[4].ReadOnly = true;
                    mappingGrid.Columns[5].HeaderText = "";
                    mappingGrid.Columns[5].ToolTipText = "";
                    mappingGrid.Columns[5].ReadOnly = true;
                    mappingGroup.Enabled = false;
                    break;
                case Settings.enumInteraction.FindRowByBib:
                    mappingGrid.Columns[4].HeaderText = localization.GetString(StringResources.GetString(32341));
                    mappingGrid.Columns[4].ToolTipText = "";
                    mappingGrid.Columns[4].ReadOnly = false;
                    mappingGrid.Columns[5].HeaderText = localization.GetString(StringResources.GetString(32345));
                    mappingGrid.Columns[5].ToolTipText = localization.GetString(StringResources.GetString(32379));
                    mappingGrid.Columns[5].ReadOnly = false;
                    mappingGroup.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Timings und verschiedene Serial-Port Objekte instanzieren.
        /// </summary>
        private void InitializeTimings()
        {
            if (timing == null)
            {
                timing = new Timing(this, settings.TimingSettings);
                timing2 = new Timing(this, settings.Timing2Settings);
                timyUsb = new AlgeTimy(this, settings.TimyUsbSettings, true);
                idCam = new IDCam(this, settings.IDCamSettings);
            }

            InitializeDeviceLists();
            AttachTimingEvents();

            // Calls the state handlers directly with the current state so the labels are colored
            // before the first real event. The USB handler reads timyUsb itself and ignores its
            // null arguments.
            Timing_ConnectionStateChanged(null, new PortConnectionStateChangedEventArgs() { ConnectionState = timing.ConnectionState });
            Timy_DeviceConnectionStateChanged(null, null);
            IdCam_ConnectionStateChanged(null, new PortConnectionStateChangedEventArgs() { ConnectionState = idCam.ConnectionState });

            //Verbindungseinstellungen anzeigen
            portBox.Text = settings.TimingSettings.SerialSettings.Port;
            baudrateBox.Text = settings.TimingSettings.SerialSettings.Baudrate.ToString();
            timingDeviceBox.SelectedItem = timingDevices.SelectedDevice;
            timyProgramBox.SelectedItem = timingDevices.SelectedUsbDevice;
            timyEnabledCheck.Checked = settings.TimyUsbSettings.Enabled;
            TimyEnabledCheck_CheckedChanged(null, null);

            idCamHostBox.Text = settings.IDCamSettings.TcpClientSettings.RemoteHost;
            idCamDeviceBox.SelectedItem = idCamDevices.SelectedDevice;
        }

        /// <summary>
        /// Both facades share the USB program value but start from different selected devices. The
        /// ID camera list is the timing list minus one parallel-mode entry.
        /// </summary>
        private void InitializeDeviceLists()
        {
            timingDevices = new SupportedTimingDeviceFacade(settings.TimingSettings.Device, (Devices)settings.TimyUsbSettings.Program,
                new List<Devices>()
                {
                    Devices.Alge_Comet_Memotimer,
                    Devices.Alge_Comet_Stopwatch,
                    Devices.Alge_S3,
                    Devices.Alge_S4_Channel,
                    Devices.Alge_S4_Sequential,
                    Devices.Alge_Tdc_4000,
                    Devices.Alge_Tdc_8000,
                    Devices.Alge_Tdc_8000_ShowJumping,
                    Devices.Alge_Timy_Speed,
                    Devices.Alge_Timy_TrackTimer,
                    Devices.Alge_Tdc_8000_Speed,
                    Devices.Alge_Timy_Backup,
                    Devices.Alge_Timy_PCTimer,
                    Devices.Alge_Timy_Stopwatch,
                    Devices.Alge_Timy_LapTimer,
                    Devices.Alge_Timy_ParallelDiff,
                    Devices.Alge_Tdc_8000_Parallel,
                    Devices.Alge_Mt1,
                    Devices.Alge_Ted2,
                    Devices.Alge_Asc3,
                    Devices.Microgate_Rei2
                });
            idCamDevices = new SupportedTimingDeviceFacade(settings.IDCamSettings.Device, (Devices)settings.TimyUsbSettings.Program,
                new List<Devices>()
                {
                    Devices.Alge_Comet_Memotimer,
                    Devices.Alge_Comet_Stopwatch,
                    Devices.Alge_S3,
                    Devices.Alge_S4_Channel,
                    Devices.Alge_S4_Sequential,
                    Devices.Alge_Tdc_4000,
                    Devices.Alge_Tdc_8000,
                    Devices.Alge_Tdc_8000_ShowJumping,
                    Devices.Alge_Timy_Speed,
                    Devices.Alge_Timy_TrackTimer,
                    Devices.Alge_Tdc_8000_Speed,
                    Devices.Alge_Timy_Backup,
                    Devices.Alge_Timy_PCTimer,
                    Devices.Alge_Timy_Stopwatch,
                    Devices.Alge_Timy_LapTimer,
                    Devices.Alge_Timy_ParallelDiff,
                    Devices.Alge_Mt1,
                    Devices.Alge_Ted2,
                    Devices.Alge_Asc3,
                    Devices.Microgate_Rei2
                });

            // The DisplayMember resource string names the TimingDevice property shown in each
            // combo. Setting DataSource selects the first item and raises SelectedIndexChanged,
            // which the initializing flag stops.
            timingDeviceBox.DataSource = timingDevices.SupportedDevices;
            timingDeviceBox.DisplayMember = StringResources.GetString(30852);
            timyProgramBox.DataSource = timingDevices.SupportedUsbDevices;
            timyProgramBox.DisplayMember = StringResources.GetString(30852);
            idCamDeviceBox.DataSource = idCamDevices.SupportedDevices;
            idCamDeviceBox.DisplayMember = StringResources.GetString(30852);

            //evtl. noch nicht verfügbare Com-Ports hinzufügen
            portBox.Items.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// Used by the port and baud-rate combos. Device and program changes call ApplySettings
        /// alone and do not reconnect the serial sources.
        /// </summary>
        private void ApplySettingsAndReconnect()
        {
            ApplySettings();
            timing.Reconnect();
            timing2.Reconnect();
        }

        /// <summary>
        /// Einstellungen aus den Control übernehmen und Ports neu verbinden.
        /// </summary>
        private void ApplySettings()
        {
            settings.TimingSettings.SerialSettings.Port = portBox.Text;
            settings.TimingSettings.SerialSettings.Baudrate = int.Parse(baudrateBox.Text);
            settings.TimingSettings.Device = (timingDeviceBox.SelectedItem as TimingDevice).Device;
            settings.TimyUsbSettings.Program = (TimyDevices)(timyProgramBox.SelectedItem as TimingDevice).Device;
            settings.TimyUsbSettings.Enabled = timyEnabledCheck.Checked;
            settings.IDCamSettings.TcpClientSettings.RemoteHost = idCamHostBox.Text;
            settings.IDCamSettings.Device = (idCamDeviceBox.SelectedItem as TimingDevice).Device;
            // The program combo and its label stay enabled only while USB input is switched on.
            timyProgramLabel.Enabled = settings.TimyUsbSettings.Enabled;
            timyProgramBox.Enabled = settings.TimyUsbSettings.Enabled;

            timing.ApplySerialDefaults();

            // Restarted on every call, including from the closing handler and from each program or
            // enabled-checkbox change.
            timyUsb.Restart();

            idCam.ApplySerialDefaults();
        }

        /// <summary>
        /// Ein- und Ausgabeverarbeitende Eventmethoden der Timings verbinden.
        /// </summary>
        private void AttachTimingEvents()
        {
            timing.PortConnectionStateChanged += new EventHandler<PortConnectionStateChangedEventArgs>(Timing_ConnectionStateChanged);
            timing.TimingEvents.Channel += new EventHandler<ChannelEventArgs>(Timing_Channel);
            timing.TimingEvents.Speed += new EventHandler<SpeedEventArgs>(Timing_Speed);
            timing.TimingEvents.BibTimeFinished += new BibTimeEventHandler(Timing_BibTimeFinished);
            timing.TimingEvents.BibTotaltimeFinished += new BibTimeEventHandler(Timing_BibTotaltimeFinished);
            timing.TimingEvents.BibMemorytime += new BibTimeEventHandler(Timing_BibMemorytime);
            timing.TimingEvents.SecondsOrPointsReceived += new EventHandler<SecondsOrPointsEventArgs>(Timing_SecondsOrPointsReceived);
            timing.TimingEvents.BibSequentialTime += new BibTimeEventHandler(Timing_BibSequentialTime);
            timing.TimingEvents.Passing += new EventHandler<PassingEventArgs>(Timing_Passing);

            // timing2 uses the same state handler as timing, so its state changes recolor the
            // shared label.
            timing2.PortConnectionStateChanged += new EventHandler<PortConnectionStateChangedEventArgs>(Timing_ConnectionStateChanged);
            timing2.TimingEvents.Channel += new EventHandler<ChannelEventArgs>(Timing_Channel);
            timing2.TimingEvents.Speed += new EventHandler<SpeedEventArgs>(Timing_Speed);
            timing2.TimingEvents.BibTimeFinished += new BibTimeEventHandler(Timing_BibTimeFinished);
            timing2.TimingEvents.BibTotaltimeFinished += new BibTimeEventHandler(Timing_BibTotaltimeFinished);
            timing2.TimingEvents.BibMemorytime += new BibTimeEventHandler(Timing_BibMemorytime);
            timing2.TimingEvents.SecondsOrPointsReceived += new EventHandler<SecondsOrPointsEventArgs>(Timing_SecondsOrPointsReceived);
            timing2.TimingEvents.BibSequentialTime += new BibTimeEventHandler(Timing_BibSequentialTime);

            timyUsb.DeviceConnectionStateChanged += new EventHandler<DeviceChangedEventArgs>(Timy_DeviceConnectionStateChanged);
            timyUsb.TimingEvents.Channel += new EventHandler<ChannelEventArgs>(Timing_Channel);
            timyUsb.TimingEvents.Speed += new EventHandler<SpeedEventArgs>(Timing_Speed);
            timyUsb.TimingEvents.BibTimeFinished += new BibTimeEventHandler(Timing_BibTimeFinished);
            timyUsb.TimingEvents.BibTotaltimeFinished += new BibTimeEventHandler(Timing_BibTotaltimeFinished);
            timyUsb.TimingEvents.BibMemorytime += new BibTimeEventHandler(Timing_BibMemorytime);
            timyUsb.TimingEvents.BibSequentialTime += new BibTimeEventHandler(Timing_BibSequentialTime);

            idCam.PortConnectionStateChanged += new EventHandler<PortConnectionStateChangedEventArgs>(IdCam_ConnectionStateChanged);
            idCam.TimingEvents.Channel += new EventHandler<ChannelEventArgs>(Timing_Channel);
            idCam.TimingEvents.Speed += new EventHandler<SpeedEventArgs>(Timing_Speed);
            idCam.TimingEvents.BibTimeFinished += new BibTimeEventHandler(Timing_BibTimeFinished);
            idCam.TimingEvents.BibTotaltimeFinished += new BibTimeEventHandler(Timing_BibTotaltimeFinished);
            idCam.TimingEvents.BibMemorytime += new BibTimeEventHandler(Timing_BibMemorytime);
            idCam.TimingEvents.SecondsOrPointsReceived += new EventHandler<SecondsOrPointsEventArgs>(Timing_SecondsOrPointsReceived);
            idCam.TimingEvents.BibSequentialTime += new BibTimeEventHandler(Timing_BibSequentialTime);
        }

        /// <summary>
        /// Wraps the passing in ChannelEventArgs so passings follow the same logging and writing
        /// path as channel impulses.
        /// </summary>
        private void Timing_Passing(object sender, PassingEventArgs e)
        {
            Timing_Channel(sender, new ChannelEventArgs(e));
        }

        private void IdCam_ConnectionStateChanged(object sender, PortConnectionStateChangedEventArgs e)
        {
            // States other than these three leave the previous color in place.
            switch (e.ConnectionState)
            {
                case enumConnectionState.Connected:
                    idCamStateLabel.BackColor = Color.LightGreen;
                    break;
                case enumConnectionState.Connecting:
                    idCamStateLabel.BackColor = Color.Yellow;
                    break;
                case enumConnectionState.Disconnected:
                    idCamStateLabel.BackColor = Color.Salmon;
                    break;
            }
            idCamStateLabel.Text = idCam.Settings.ToString();
        }

        /// <summary>
        /// Verarbeitet die Änderung des Verbindungsstatus und zeigt diese über die Statusleiste an.
        /// </summary>
        private void Timing_ConnectionStateChanged(object sender, PortConnectionStateChangedEventArgs e)
        {
            switch (e.ConnectionState)
            {
                case enumConnectionState.Connected:
                    timingStateLabel.BackColor = Color.LightGreen;
                    break;
                case enumConnectionState.Connecting:
                    timingStateLabel.BackColor = Color.Yellow;
                    break;
                case enumConnectionState.Disconnected:
                    timingStateLabel.BackColor = Color.Salmon;
                    break;
            }
            timingStateLabel.Text = timing.Settings.ToString();
        }

        /// <summary>
        /// Ignores its arguments and reads timyUsb directly, which lets InitializeTimings call it
        /// with nulls. The color depends only on the device count, so a disabled USB input with
        /// zero devices still shows as not connected.
        /// </summary>
        private void Timy_DeviceConnectionStateChanged(object sender, DeviceChangedEventArgs e)
        {
            if (timyUsb.UsbEnabled)
            {
                timyStateLabel.Text = timyUsb.CountConnectedDevices == 0 ? localization[StringResources.GetString(30889)] : localization[StringResources.GetString(30860), timyUsb.CountConnectedDevices];
            }
            else
            {
                timyStateLabel.Text = localization[StringResources.GetString(31562)];
            }
            if (timyUsb.CountConnectedDevices == 0)
            {
                timyStateLabel.BackColor = Color.Salmon;
            }
            else
            {
                timyStateLabel.BackColor = Color.LightGreen;
            }
        }

        /// <summary>
        /// Logs the reading, optionally shows a balloon, then writes it only if a workbook
        /// application exists. AdvanceRows writes into mapped cells, ChannelToCurrentSelection
        /// writes at the selection, and FindRowByBib queues a lookup. The runtime and speed
        /// selection modes ignore these readings.
        /// </summary>
        private void Timing_SecondsOrPointsReceived(object sender, SecondsOrPointsEventArgs e)
        {
            var item = new ListViewItem(e.BibInteger.ToString());
            item.UseItemStyleForSubItems = true;
            item.SubItems.Add(e.Channel);
            item.SubItems.Add(e.ValueString);
            item.SubItems.Add(e.ChannelType.ToString());
            // The item is added before the write is queued so that a failed lookup can later color
            // this history row and set its tooltip.
            historyList.Items.Add(item);
            item.EnsureVisible();

            historyList.Refresh();

            if (Program.CurrentSettings.ShowNotificationOnEveryImpulse)
            {
                var title = e.ChannelType + StringResources.GetString(31445) + e.Type;
                var text = StringResources.GetString(31428) + e.BibInteger + StringResources.GetString(17803) + e.Channel + StringResources.GetString(17803) + e.ValueString;
                trayIcon.ShowBalloonTip(1000, title, text, ToolTipIcon.Info);
            }

            if (excelApplication == null)
                return;

            // Only enqueueing happens between the two cursor changes, so the wait cursor shows for
            // a very short time.
            Cursor = Cursors.WaitCursor;

            if (advanceRowsRadio.Checked)
            {
                WriteToMappedCells(e.Channel, e.BibInteger, e.Value);
            }
            else if (channelToSelectionRadio.Checked)
            {
                WriteDecimal(e.Value);
            }
            else if (findRowByBibRadio.Checked)
            {
                EnqueueBibLookup(e.Channel, e.BibInteger, e.Value, item);
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Speeds skip the workbook check that the other handlers make, so they are queued even
        /// when no workbook is open. The lookup gets no history item, so a failed speed lookup
        /// leaves its row uncolored.
        /// </summary>
        private void Timing_Speed(object sender, SpeedEventArgs e)
        {
            var item = new ListViewItem(e.Bib);
            item.SubItems.Add(e.Channel);
            // The format string comes from resources and sets the speed's text in the history
            // column that double-click copies.
            item.SubItems.Add(e.Speed.ToString(StringResources.GetString(17870)));
            item.SubItems.Add(localization.GetString(StringResources.GetString(17346)));
            historyList.Items.Add(item);
            item.EnsureVisible();

            if (advanceRowsRadio.Checked)
            {
                WriteToMappedCells(e.Channel, e.BibInteger, e.Speed);
            }
            else if (findRowByBibRadio.Checked)
            {
                EnqueueBibLookup(e.Channel, e.BibInteger, e.Speed);
            }
            else if (speedToSelectionRadio.Checked)
            {
                WriteDecimal(e.Speed);
            }
        }

        /// <summary>
        /// Verarbeitet Channel-Events in Form von Gruppen-Events von allen Timings
        /// </summary>
        private void Timing_Channel(object sender, ChannelEventArgs e)
        {
            var startNo = e.BibInteger;
            var channel = e.Channel;
            var time = e.Time;
            var channelType = e.ChannelType;

            //Eintrag in der History erstellen
            var item = new ListViewItem(startNo.ToString());
            item.UseItemStyleForSubItems = true;
            item.SubItems.Add(channel);
            item.SubItems.Add(time.ToString(true));
            item.SubItems.Add(channelType.ToString());
            historyList.Items.Add(item);
            item.EnsureVisible();

            historyList.Refresh();

            if (Program.CurrentSettings.ShowNotificationOnEveryImpulse)
            {
                var title = channelType.ToString() + StringResources.GetString(17394);
                var text = StringResources.GetString(17180) + startNo.ToString() + StringResources.GetString(17177) + channel + StringResources.GetString(17177) + time.ToString(true);
                trayIcon.ShowBalloonTip(1000, title, text, ToolTipIcon.Info);
            }

            if (excelApplication == null)
                return;

            Cursor = Cursors.WaitCursor;

            switch (channelType)
            {
                case ChannelTypes.Regular:
                case ChannelTypes.Manually:
                case ChannelTypes.Duplicated:
                {
                    // In FindRowByBib mode a duplicate would be looked up again for the same bib,
                    // so it is only logged. The test reads settings.Interaction, which the radio
                    // handlers keep in step with the checked radio.
                    if (channelType == ChannelTypes.Duplicated && settings.Interaction == Settings.enumInteraction.FindRowByBib)
                        break;

                    if (advanceRowsRadio.Checked)
                    {
                        WriteToMappedCells(channel, startNo, time);
                    }
                    else if (channelToSelectionRadio.Checked)
                    {
                    // Writes the time of day at the current selection. Runtime mode ignores
                    // channel impulses; bib runtimes go through OnTimeReceived.
                    WriteTime(time.GetExcelDaytime());
                    }
                    else if (findRowByBibRadio.Checked)
                    {
                        EnqueueBibLookup(channel, startNo, time, item);
                    }
                    break;
                }
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The four bib-time events differ only in the TimeKind passed to OnTimeReceived, and each
        /// passes ChannelTypes.Regular.
        /// </summary>
        private void Timing_BibMemorytime(object sender, int bib, Time time)
        {
            OnTimeReceived(bib, time, TimeKind.MemoryTime, ChannelTypes.Regular);
        }

        private void Timing_BibTotaltimeFinished(object sender, int bib, Time time)
        {
            OnTimeReceived(bib, time, TimeKind.TotalFinish, ChannelTypes.Regular);
        }

        private void Timing_BibSequentialTime(object sender, int bib, Time time)
        {
            OnTimeReceived(bib, time, TimeKind.SequentialTime, ChannelTypes.Regular);
        }

        private void Timing_BibTimeFinished(object sender, int bib, Time time)
        {
            OnTimeReceived(bib, time, TimeKind.BibFinish, ChannelTypes.Regular);
        }

        /// <summary>
        /// The channel string chosen for each kind works as a mapping key: a bib time is written
        /// only through mapping rows whose column 0 equals that resource string. A kind outside the
        /// four cases throws NotSupportedException.
        /// </summary>
        private void OnTimeReceived(int bib, Time time, TimeKind kind, ChannelTypes channelType)
        {
            var channel = "";
            var title = "";
            switch (kind)
            {
                case TimeKind.BibFinish:
                    channel = StringResources.GetString(17201);
                    title = StringResources.GetString(17212);
                    break;
                case TimeKind.TotalFinish:
                    channel = StringResources.GetString(20444);
                    title = StringResources.GetString(20441);
                    break;
                case TimeKind.MemoryTime:
                    channel = StringResources.GetString(20419);
                    title = StringResources.GetString(20244);
                    break;
                case TimeKind.SequentialTime:
                    channel = StringResources.GetString(18517);
                    title = StringResources.GetString(18524);
                    break;
                default:
                    throw new NotSupportedException();
            }

            var item = new ListViewItem(bib.ToString());
            item.SubItems.Add(channel);
            // GetTime(false) gives the history text. The workbook receives GetExcelDaytime or
            // GetExcelRuntime instead, depending on the mode.
            item.SubItems.Add(time.GetTime(false));
            item.SubItems.Add(title);
            historyList.Items.Add(item);
            item.EnsureVisible();

            if (Program.CurrentSettings.ShowNotificationOnEveryImpulse)
            {
                trayIcon.ShowBalloonTip(1000, title, StringResources.GetString(19424) + bib.ToString() + StringResources.GetString(19226) + time.GetTime(false), ToolTipIcon.Info);
            }

            if (excelApplication == null)
                return;

            if (advanceRowsRadio.Checked)
            {
                WriteToMappedCells(channel, bib, time);
            }
            else if (findRowByBibRadio.Checked)
            {
                EnqueueBibLookup(channel, bib, time, item);
            }
            else if (runtimeToSelectionRadio.Checked)
            {
                // Only in this mode is the bib time written as a runtime at the current selection.
                WriteTime(time.GetExcelRuntime());
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The dialog does not require an existing file, so a typed new name leads to a new
        /// workbook saved under that name.
        /// </summary>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            OpenWorkbook(openFileDialog.FileName, !File.Exists(openFileDialog.FileName));
        }

        /// <summary>
        /// Switches the UI thread to a fixed culture named in resources while the late-bound calls
        /// run, and restores the previous culture at the end. The catch path also restores it
        /// before showing the error.
        /// </summary>
        private void OpenWorkbook(string fileName, bool createNew)
        {
            // Activate my local settings
            var current = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(StringResources.GetString(19202));
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            // If StartExcel fails, excelApplication stays null and the first InvokeMember below
            // throws inside the try, which leads to the error box.
            if (excelStarted == false)
                StartExcel();

            //ExcelInvocation
            try
            {
                //Open Workbook
                workbooks = excelApplication.GetType().InvokeMember(StringResources.GetString(19281), BindingFlags.GetProperty, null, excelApplication, null);

                if (createNew == false)
                {
                    // An existing file is opened. Otherwise a new workbook is created and saved
                    // under the chosen name, and that save also fails inside the try if the path
                    // cannot be written.
                    workbook = workbooks.GetType().InvokeMember(StringResources.GetString(22537), BindingFlags.InvokeMethod, null, workbooks, new object[] { fileName });
                }
                else
                {
                    workbook = workbooks.GetType().InvokeMember(StringResources.GetString(22582), BindingFlags.InvokeMethod, null, workbooks, null);
                    workbook.GetType().InvokeMember(StringResources.GetString(8676), BindingFlags.InvokeMethod, null, workbook, new object[] { fileName });
                }
            }
            catch (Exception ex)
            {
                Thread.CurrentThread.CurrentCulture = current;
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

                MessageBox.Show(localization.GetString(StringResources.GetString(8675), ex.Message), localization.GetString(StringResources.GetString(8476)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            filePathBox.Text = Path.GetFileName(fileName);

            //Get collection of worksheets and fill the control
            worksheets = workbook.GetType().InvokeMember(StringResources.GetString(8453), BindingFlags.GetProperty, null, workbook, null);

            sheetSelector.Items.Clear();
            // COM collections are 1-based, hence i + 1. At the end of the loop worksheet holds the
            // last sheet.
            var count = (int)worksheets.GetType().InvokeMember(StringResources.GetString(8456), BindingFlags.GetProperty, null, worksheets, null);
            for (int i = 0; i < count; i++)
            {
                worksheet = worksheets.GetType().InvokeMember(StringResources.GetString(8502), BindingFlags.GetProperty, null, worksheets, new object[] { i + 1 });
                sheetSelector.Items.Add(worksheet.GetType().InvokeMember(StringResources.GetString(8717), BindingFlags.GetProperty, null, worksheet, null));
            }
            // Setting the index raises SheetSelector_SelectedIndexChanged, which points worksheet
            // at the first sheet.
            sheetSelector.SelectedIndex = 0;

            sheetSelector.Enabled = true;
            sheetLabel.Enabled = true;

            // Reset their settings again
            Thread.CurrentThread.CurrentCulture = current;
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Creates the application object from a resource ProgID. A creation failure or null
        /// instance shows a message and returns with excelStarted still false.
        /// </summary>
        private void StartExcel()
        {
            try
            {
                excelApplication = Activator.CreateInstance(Type.GetTypeFromProgID(StringResources.GetString(8757)));
            }
            catch (Exception ex)
            {
                MessageBox.Show(localization.GetString(StringResources.GetString(8750), ex.Message), localization.GetString(StringResources.GetString(13748)), MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return;
            }

            if (excelApplication == null)
            {
                MessageBox.Show(localization.GetString(StringResources.GetString(13752)), localization.GetString(StringResources.GetString(13748)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            try
            {
                // Puts the version reported by the application into the group caption. If that
                // read fails, the method throws after the message, so excelStarted stays false.
                excelGroup.Text = StringResources.GetString(13782) + excelApplication.GetType().InvokeMember(StringResources.GetString(13452), BindingFlags.GetProperty, null, excelApplication, null).ToString() + StringResources.GetString(12317);
            }
            catch (Exception)
            {
                MessageBox.Show(StringResources.GetString(12294), localization.GetString(StringResources.GetString(13748)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                throw new Exception();
            }

            try
            {
                // A failure to set this boolean property only shows a message. excelStarted is
                // still set, so the application is not created again.
                excelApplication.GetType().InvokeMember(StringResources.GetString(12325), BindingFlags.SetProperty, null, excelApplication, new object[] { true });
            }
            catch (Exception)
            {
                MessageBox.Show(localization.GetString(StringResources.GetString(12382)), localization.GetString(StringResources.GetString(13748)), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            excelStarted = true;
        }

        /// <summary>
        /// Add standard values to the DataTable, which contains the manual mappings of row and column
        /// </summary>
        private void DefaultMappingButton_Click(object sender, EventArgs e)
        {
            settings.Mappings.Clear();

            var column = 'A';
            for (int row = 0; row < 9; row++)
            {
                DataRow mapping = settings.Mappings.NewRow();
                mapping[0] = StringResources.GetString(13189) + row.ToString();
                mapping[1] = GetColumnName(column++);
                mapping[2] = GetColumnName(column++);
                mapping[3] = GetColumnName(column++);
                mapping[4] = 1;
                settings.Mappings.Rows.Add(mapping);
            }
        }

        /// <summary>
        /// For chars after 'Z' it returns a fixed prefix string followed by a letter, with '['
        /// mapped to 'A'. Only chars up to '[' are produced by the default mapping.
        /// </summary>
        private string GetColumnName(char column)
        {
            // Example: 'C' returns "C"; '[' returns the resource prefix followed by "A".
            if (column <= 'Z')
                return column.ToString();

            return StringResources.GetString(13194) + ((char)(column - '[' + 'A')).ToString();
        }

        /// <summary>
        /// Every radio fires CheckedChanged when it is unchecked as well, so only the newly checked
        /// radio stores the mode. The increment-all checkbox is enabled only in AdvanceRows mode.
        /// </summary>
        private void AdvanceRowsRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (advanceRowsRadio.Checked)
            {
                settings.Interaction = Settings.enumInteraction.AdvanceRows;
                UpdateMappingColumns();
            }
            incrementAllRowsCheck.Enabled = advanceRowsRadio.Checked;
        }

        private void FindRowByBibRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (findRowByBibRadio.Checked)
            {
                settings.Interaction = Settings.enumInteraction.FindRowByBib;
                UpdateMappingColumns();
            }
        }

        private void ChannelToSelectionRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (channelToSelectionRadio.Checked)
            {
                settings.Interaction = Settings.enumInteraction.ChannelToCurrentSelection;
                UpdateMappingColumns();
            }
        }

        private void RuntimeToSelectionRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (runtimeToSelectionRadio.Checked)
            {
                settings.Interaction = Settings.enumInteraction.RuntimeToCurrentSelection;
                UpdateMappingColumns();
            }
        }

        private void SpeedToSelectionRadio_CheckedChanged(object sender, EventArgs e)
        {
            if (speedToSelectionRadio.Checked)
            {
                settings.Interaction = Settings.enumInteraction.SpeedToCurrentSelection;
                UpdateMappingColumns();
            }
        }

        /// <summary>
        /// Switches to FindRowByBib first, so the grid headers match before the three rows are
        /// added. Each row shares one bib column, leaves the channel column empty, uses its own
        /// value column and starts the search at row 1. The step stays DBNull, which means a fixed
        /// value column with the overwrite check.
        /// </summary>
        private void PresetMappingButton_Click(object sender, EventArgs e)
        {
            settings.Mappings.Clear();

            findRowByBibRadio.Checked = true;

            // Zeitenzuordnung setzen
            DataRow mapping = settings.Mappings.NewRow();
            mapping[0] = StringResources.GetString(13236);
            mapping[1] = StringResources.GetString(13239);
            mapping[2] = "";
            mapping[3] = StringResources.GetString(15857);
            mapping[4] = 1;
            settings.Mappings.Rows.Add(mapping);

            mapping = settings.Mappings.NewRow();
            mapping[0] = StringResources.GetString(15076);
            mapping[1] = StringResources.GetString(13239);
            mapping[2] = "";
            mapping[3] = StringResources.GetString(14916);
            mapping[4] = 1;
            settings.Mappings.Rows.Add(mapping);

            mapping = settings.Mappings.NewRow();
            mapping[0] = StringResources.GetString(14918);
            mapping[1] = StringResources.GetString(13239);
            mapping[2] = "";
            mapping[3] = StringResources.GetString(14913);
            mapping[4] = 1;
            settings.Mappings.Rows.Add(mapping);
        }

        /// <summary>
        /// Resize can fire before Load has assigned settings, hence the null guard. With tray mode
        /// on, minimizing removes the taskbar button. Restoring through the tray calls back here
        /// and brings it back.
        /// </summary>
        private void FormMain_Resize(object sender, EventArgs e)
        {
            if (settings == null)
                return;

            if (!settings.UseSystemTray)
                return;

            if (WindowState == FormWindowState.Minimized)
            {
                ShowInTaskbar = false;
                trayIcon.ShowBalloonTip(2000, localization.GetString(StringResources.GetString(14915)), localization.GetString(StringResources.GetString(1430)), ToolTipIcon.Info);
            }
            else
            {
                ShowInTaskbar = true;
            }
        }

        /// <summary>
        /// InitializeFromSettings finds the table already present, so it only rebinds and re-checks
        /// the AdvanceRows radio. The increment-all flag and the empty-row limit keep their values.
        /// </summary>
        private void ResetButton_Click(object sender, EventArgs e)
        {
            settings.Interaction = Settings.enumInteraction.AdvanceRows; //Default
            DefaultMappingButton_Click(null, null);
            settings.UseSystemTray = false;
            InitializeFromSettings();
            MessageBox.Show(localization.GetString(StringResources.GetString(1534)), localization.GetString(StringResources.GetString(1635)), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Einstellungen im Control übernehmen.
        /// </summary>
        private void SystemTrayCheck_CheckedChanged(object sender, EventArgs e)
        {
            settings.UseSystemTray = systemTrayCheck.Checked;
        }

        private void PortBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing == true)
                return;

            ApplySettingsAndReconnect();
        }

        private void BaudrateBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing == true)
                return;

            ApplySettingsAndReconnect();
        }

        private void TimingDeviceBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing == true)
                return;

            ApplySettings();
        }

        private void TimyProgramBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing == true)
                return;

            ApplySettings();
        }

        private void TimyTestButton_Click(object sender, EventArgs e)
        {
            var testUi = new evdaro.Communication.Timing.Usb.TestUi(timyUsb);
            testUi.ShowDialog();
        }

        /// <summary>
        /// Empty, non-numeric or sub-1 text becomes 1 and is written back: "0" gives 1, "abc" gives
        /// 1, "5" stays 5. WriteByBib needs at least one empty row before it stops a search.
        /// </summary>
        private void EmptyRowsBox_Leave(object sender, EventArgs e)
        {
            int count = 0;
            int.TryParse(emptyRowsBox.Text, out count);
            if (count < 1)
                count = 1;

            settings.NumberRowsPassedEmptyBeforeAbortBibSearch = count;
            emptyRowsBox.Text = count.ToString();
        }

        /// <summary>
        /// Designer-wired and always raised before the handler Load adds. It applies the settings,
        /// which toggles the program controls and restarts the USB object.
        /// </summary>
        private void TimyEnabledCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing == true)
                return;

            ApplySettings();
        }

        private void TrayExitMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Restoring raises Resize, which shows the taskbar button again when tray mode is on.
        /// </summary>
        private void TrayIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        private void RestoreMenuItem_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Normal;
            BringToFront();
        }

        /// <summary>
        /// Asks the serial source first, which may prompt with dialogs, then sends the USB request.
        /// </summary>
        private void RequestChannelTimesButton_Click(object sender, EventArgs e)
        {
            RequestChannelTimes();
            timyUsb.RequestChannelTimes();
        }

        /// <summary>
        /// Zeigt einen Dialog um den Benutzer dazu aufzufordern, auf die
        /// in Excel angezeigten Disziplinen zwischen den Läufen zu komplementieren.
        /// </summary>
        private void RequestChannelTimes()
        {
            // With the default device value, the request is built from the mapping table. Channel
            // names are lowercased and de-duplicated, so "C1" and "c1" give a single prompt.
            // Cancel ends the whole loop and No skips that name.
            if (timing.TimingSettings.Device == default(Devices))
            {
                var names = new List<string>();

                foreach (DataRow row in settings.Mappings.Rows)
                {
                    // The column is chosen by a resource name rather than by position, unlike the
                    // rest of the class.
                    var name = ((string)row[StringResources.GetString(483)]).ToLower();
                    if (names.Any(n => n == name))
                        continue;

                    names.Add(name);
                }

                foreach (var name in names)
                {
                    var answer = MessageBox.Show(localization.GetString(StringResources.GetString(261), name.ToUpper()), name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (answer == DialogResult.Cancel)
                        return;

                    if (answer != DialogResult.Yes)
                        continue;

                    // Only two-character names whose second character is a digit reach a command,
                    // and only if the name equals the resource string checked for that digit.
                    // Digits 0 and 1 send fixed commands; 2 to 9 send a shared prefix plus the
                    // uppercased name.
                    switch (name.Length)
                    {
                        case 2:
                            switch (name[1])
                            {
                                case '0':
                                    if (name == StringResources.GetString(3096))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2341));
                                    }
                                    break;
                                case '1':
                                    if (name == StringResources.GetString(3078))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2382));
                                    }
                                    break;
                                case '2':
                                    if (name == StringResources.GetString(3073))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2416) + name.ToUpper());
                                    }
                                    break;
                                case '3':
                                    if (name == StringResources.GetString(3081))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2416) + name.ToUpper());
                                    }
                                    break;
                                case '4':
                                    if (name == StringResources.GetString(3124))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2416) + name.ToUpper());
                                    }
                                    break;
                                case '5':
                                    if (name == StringResources.GetString(2540))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2416) + name.ToUpper());
                                    }
                                    break;
                                case '6':
                                    if (name == StringResources.GetString(2543))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2416) + name.ToUpper());
                                    }
                                    break;
                                case '7':
                                    if (name == StringResources.GetString(2327))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2416) + name.ToUpper());
                                    }
                                    break;
                                case '8':
                                    if (name == StringResources.GetString(2309))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2416) + name.ToUpper());
                                    }
                                    break;
                                case '9':
                                    if (name == StringResources.GetString(2362))
                                    {
                                        timing.SendEncapsulated(StringResources.GetString(2416) + name.ToUpper());
                                    }
                                    break;
                            }
                            break;
                    }
                }
            }
            else
            {
                // Any non-default device handles the request inside the timing object.
                timing.RequestChannelTimes();
            }
        }

        /// <summary>
        /// InputBox returns an empty string on Cancel, so nothing is sent then. Otherwise the same
        /// text goes to the serial source and the USB device.
        /// </summary>
        private void SendCommandMenuItem_Click(object sender, EventArgs e)
        {
            var command = Microsoft.VisualBasic.Interaction.InputBox(StringResources.GetString(2133), StringResources.GetString(5397));
            if (command == "")
                return;

            timing.SendEncapsulated(command);
            timyUsb.SendCommand(command);
        }

        private void HistoryList_DoubleClick(object sender, EventArgs e)
        {
            if (historyList.SelectedItems.Count == 0)
                return;

            // Sub-item 2 is the time or value column, so a double-click copies the reading as
            // displayed.
            Clipboard.SetText(historyList.SelectedItems[0].SubItems[2].Text);
        }

        private void SheetSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // COM sheet indexes are 1-based, so combo index 0 selects sheet 1.
            worksheet = worksheets.GetType().InvokeMember(StringResources.GetString(5402), BindingFlags.GetProperty, null, worksheets, new object[] { sheetSelector.SelectedIndex + 1 });
        }

        private void TimingTestButton_Click(object sender, EventArgs e)
        {
            var test = new evdaro.Communication.Timing.TimingTest(timing);
            test.ShowDialog();
        }

        /// <summary>
        /// The history item is optional and used only to color the row and set its tooltip when
        /// WriteByBib rejects the entry.
        /// </summary>
        private void EnqueueBibLookup(string channel, int bib, object value, ListViewItem item = null)
        {
            var entry = new ListViewEntry()
            {
                Bib = bib,
                Channel = channel,
                Value = value,
                Item = item
            };
            pendingLookups.Enqueue(entry);
        }

        /// <summary>
        /// Write to the Excel
        /// </summary>
        private void WriteToMappedCells(string channel, int bib, object value)
        {
            foreach (DataRow row in settings.Mappings.Rows)
            {
                //Deleted rows can't be read
                if (row.RowState == DataRowState.Deleted)
                    continue;

                if (row[0] == DBNull.Value || (string)row[0] != channel)
                    continue;

                // A matching row without a start row ends the whole method, so later rows and the
                // increment-all pass are skipped.
                if (row[4] == DBNull.Value)
                    return;

                var rowIndex = (int)(row[4] == null ? 1 : row[4]);
                if (row[2] != null && row[2] != DBNull.Value && ((string)row[2]).Trim() != "")
                {
                    WriteText(channel, (string)row[2], rowIndex);
                }
                if (row[1] != null && row[1] != DBNull.Value && ((string)row[1]).Trim() != "")
                {
                    WriteText(bib.ToString(), (string)row[1], rowIndex);
                }
                if (row[3] != null && row[3] != DBNull.Value && ((string)row[3]).Trim() != "")
                {
                    // Times go in as time-of-day strings and decimals as numbers. A value of any
                    // other type writes nothing here, but the row still advances.
                    if (value is Time)
                        WriteTime((value as Time).GetExcelDaytime(), (string)row[3], rowIndex);
                    else if (value is decimal)
                        WriteDecimal((decimal)value, (string)row[3], rowIndex);
                }

                if (incrementAllRowsCheck.Checked)
                    continue;

                //Advance this start for the next value
                row[4] = rowIndex = rowIndex + 1;
            }

            //Advance the start for all next values
            if (incrementAllRowsCheck.Checked)
            {
                foreach (DataRow row in settings.Mappings.Rows)
                {
                    if (row.RowState == DataRowState.Deleted || row[4] == DBNull.Value)
                        continue;
                    // Every non-deleted mapping with a start row moves on one row, including
                    // mappings for channels that received nothing this time.
                    row[4] = ((int)row[4]) + 1;
                }
            }
        }

        /// <summary>
        /// Get cell object
        /// </summary>
        private object GetCell(string column = null, int row = 0)
        {
            if (column == null)
                return excelApplication.GetType().InvokeMember(StringResources.GetString(5383), BindingFlags.GetProperty, null, excelApplication, null);

            return worksheet.GetType().InvokeMember(StringResources.GetString(5386), BindingFlags.GetProperty, null, worksheet, new object[] { column + row.ToString() });
        }

        /// <summary>
        /// Make the row visible on the screen and scrolls into that row
        /// </summary>
        private void ScrollToCell(int column, int row)
        {
            var columnName = GetColumnNameFromIndex(column - 1);
            var range = worksheet.GetType().InvokeMember(StringResources.GetString(5424), BindingFlags.GetProperty, null, worksheet, new object[] { columnName + row.ToString(), columnName + row.ToString() });
            range.GetType().InvokeMember(StringResources.GetString(5438), BindingFlags.InvokeMethod, null, range, null);
        }

        /// <summary>
        /// Get cell value as a string
        /// </summary>
        private string GetCellText(string column = null, int row = 0)
        {
            // A null value becomes "", so callers receive an empty string rather than null for
            // empty cells. Numbers are turned into text with the current thread's culture.
            var cell = GetCell(column, row);
            var value = cell.GetType().InvokeMember(StringResources.GetString(5413), BindingFlags.GetProperty, null, cell, null);
            if (value == null)
                return "";
            return value.ToString();
        }

        /// <summary>
        /// Get cell value as a double
        /// </summary>
        private double GetCellNumber(string column = null, int row = 0)
        {
            // Anything that is not a double, such as text or an empty cell, reads as 0, which
            // WriteByBib treats as a free cell.
            var cell = GetCell(column, row);
            var value = cell.GetType().InvokeMember(StringResources.GetString(5411), BindingFlags.GetProperty, null, cell, null);
            if (value == null)
                return 0;
            if (!(value is double))
                return 0;
            return (double)value;
        }

        /// <summary>
        /// All three write helpers only enqueue, and the worker thread performs the write. A null
        /// column means the current selection.
        /// </summary>
        private void WriteDecimal(decimal value, string column = null, int row = 0)
        {
            var cell = new ExcelCell()
            {
                Value = value,
                Column = column,
                Row = row,
                NumberFormat = StringResources.GetString(5489)
            };
            pendingCells.Enqueue(cell);
        }

        /// <summary>
        /// Write a text into an excel cell
        /// </summary>
        private void WriteText(string value, string column = null, int row = 0)
        {
            var cell = new ExcelCell()
            {
                Value = value,
                Column = column,
                Row = row
            };
            pendingCells.Enqueue(cell);
        }

        /// <summary>
        /// Write a datetime into an excel cell
        /// </summary>
        private void WriteTime(string value, string column = null, int row = 0)
        {
            // Picks one of two number formats depending on whether the time string contains the
            // resource substring tested here. The string itself is written as the value either
            // way.
            if (value.Contains(StringResources.GetString(5311)))
            {
                var cell = new ExcelCell()
                {
                    Value = value,
                    Column = column,
                    Row = row,
                    NumberFormat = StringResources.GetString(5305)
                };
                pendingCells.Enqueue(cell);
            }
            else
            {
                var cell = new ExcelCell()
                {
                    Value = value,
                    Column = column,
                    Row = row,
                    NumberFormat = StringResources.GetString(5330)
                };
                pendingCells.Enqueue(cell);
            }
        }

        /// <summary>
        /// Worker thread to send the queued cells and bib lookups to Excel.
        /// </summary>
        private void ExcelWorker()
        {
            // Fixes this thread's culture from a resource name, so culture-dependent conversions
            // on this thread, such as the ToString calls in GetCellText, follow it rather than the
            // user's culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(StringResources.GetString(5365));
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            while (true)
            {
                if (pendingCells.Any())
                {
                    // An item is removed only after it is written. If the write throws, it stays
                    // first in the queue and is tried again after a 500 ms pause.
                    pendingCells.TryPeek(out var cell);
                    try
                    {
                        WriteCell(cell);
                        pendingCells.TryDequeue(out cell);
                    }
                    catch (Exception)
                    {
                        //Pause wegen Race-Conditions der Excel-Objekte
                        Thread.Sleep(500);
                    }
                }
                else if (pendingLookups.Any())
                {
                    // Cells are handled before lookups, so a lookup runs only after every queued
                    // cell, including the cells queued by the previous lookup, has been written.
                    pendingLookups.TryPeek(out var entry);
                    try
                    {
                        WriteByBib(entry);
                        pendingLookups.TryDequeue(out entry);
                    }
                    catch (Exception)
                    {
                        //Pause wegen Race-Conditions der Excel-Objekte
                        Thread.Sleep(500);
                    }
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Column holds the column letters. Null means "the current Excel selection", with no
        /// fixed cell.
        /// </summary>
        private void WriteCell(ExcelCell cell)
        {
            var target = GetCell(cell.Column, cell.Row);
            target.GetType().InvokeMember(StringResources.GetString(5363), BindingFlags.SetProperty, null, target, new object[] { cell.Value });
            if (!string.IsNullOrEmpty(cell.NumberFormat))
                target.GetType().InvokeMember(StringResources.GetString(5369), BindingFlags.SetProperty, null, target, new object[] { cell.NumberFormat });

            if (cell.Column == null)
            {
                var column = (int)target.GetType().InvokeMember(StringResources.GetString(5136), BindingFlags.GetProperty, null, target, null);
                if (settings.IncrementColumnCount > 0)
                    column += settings.IncrementColumnCount;

                var row = (int)target.GetType().InvokeMember(StringResources.GetString(5151), BindingFlags.GetProperty, null, target, null);
                if (settings.IncrementRowCount > 0)
                    row += settings.IncrementRowCount;

                if (settings.IncrementRowCount > 0 || settings.IncrementColumnCount > 0)
                {
                    ScrollToCell(column, row);
                }
            }
        }

        /// <summary>
        /// Runs on the Excel worker thread. It finds the worksheet row whose bib cell equals
        /// entry.Bib, then queues the channel and value writes for that row. Only the first
        /// mapping row whose channel matches entry.Channel is handled, because every path inside
        /// the loop ends with return.
        /// </summary>
        private void WriteByBib(ListViewEntry entry)
        {
            foreach (DataRow row in settings.Mappings.Rows)
            {
                //Deleted rows can't be read
                if (row.RowState == DataRowState.Deleted)
                    continue;

                if (row[0] == DBNull.Value || (string)row[0] != entry.Channel)
                    continue;

                var rowIndex = 1;
                if (row[4] != null && row[4] != DBNull.Value)
                {
                    rowIndex = (int)row[4];
                }
                var startRow = rowIndex;

                // Without a bib column the entry is dropped silently, and the caller still
                // dequeues it as handled.
                if (row[1] == null || row[1] == DBNull.Value || ((string)row[1]).Trim() == "")
                    return;

                //Token: Bib
                //Search the bib in Excel row
                var bibColumn = (string)row[1];
                var emptyRows = 0;
                while (true)
                {
                    var cellText = GetCellText(bibColumn, rowIndex);

                    //Check if bib available and stop if it equals the searched bib
                    if (cellText != null && cellText != "")
                    {
                        // Only consecutive empty cells count toward the limit. Filled cells with
                        // other bibs reset the counter, so the search walks past any number of
                        // filled rows.
                        emptyRows = 0;
                        // Bibs are compared as text. A cell that Excel reads as a number must
                        // format to the same digits as entry.Bib.ToString() to match.
                        if (cellText == entry.Bib.ToString())
                        {
                            break;
                        }
                    }
                    //Check if abort condition reached (no bib found in target rows)
                    else if (++emptyRows >= settings.NumberRowsPassedEmptyBeforeAbortBibSearch)
                    {
                        if (entry.Item != null)
                        {
                            Invoke(new Action(() =>
                            {
                                entry.Item.BackColor = Color.Salmon;
                                entry.Item.ToolTipText = localization[StringResources.GetString(5128), new string[3] { entry.Bib.ToString(), startRow.ToString(), rowIndex.ToString() }];
                                trayIcon.ShowBalloonTip(1000, localization[StringResources.GetString(5166)], localization[StringResources.GetString(5128), new string[3] { entry.Bib.ToString(), startRow.ToString(), rowIndex.ToString() }], ToolTipIcon.Warning);
                            }));
                        }

                        return;
                    }

                    rowIndex++;
                }

                //Write channel
                if (row[2] != null && row[2] != DBNull.Value && ((string)row[2]).Trim() != "")
                {
                    // Queued before the value column is checked, so the channel can be written
                    // even when the value is later rejected.
                    WriteText(entry.Channel, (string)row[2], rowIndex);
                }

                //Token: Column
                //Only write into cell if dest cell is empty or overwritte is enabled
                string column;
                if (row[3] != null && row[3] != DBNull.Value && ((string)row[3]).Trim() != "")
                {
                    column = (string)row[3];

                    //Find next cell
                    var step = ToInt(row[5]);
                    if (step != 0)
                    {
                        for (int index = GetColumnIndexFromName(column); ; index += step)
                        {
                            column = GetColumnNameFromIndex(index);

                            var text = GetCellText(column, rowIndex);

                            if (text == null)
                                break;
                            if (text == "")
                                break;
                        }
                    }
                    else
                    {
                        // With a fixed column, a numeric value above 0 counts as occupied. Text or
                        // empty cells read as 0 and are overwritten. An occupied cell is rejected
                        // unless the overwrite setting allows it, and the tooltip shows the old
                        // value through Time.FromExcel.
                        var existing = GetCellNumber((string)row[3], rowIndex); //get existing value in cell

                        if (existing > 0 && Program.CurrentSettings.OverwriteExistingTimesInFindCellByBibMode == false)
                        {
                            //Reject cell if it contains a value
                            var newValue = "";
                            if (entry.Value is Time)
                                newValue = (entry.Value as Time).ToString();
                            else if (entry.Value is decimal)
                                newValue = ((decimal)entry.Value).ToString();

                            if (entry.Item != null)
                            {
                                Invoke(new Action(() =>
                                {
                                    entry.Item.BackColor = Color.Salmon;
                                    entry.Item.ToolTipText = localization[StringResources.GetString(5212),
                                        new string[4] { entry.Bib.ToString(), Time.FromExcel(existing).ToString(), newValue, entry.Channel }];
                                    trayIcon.ShowBalloonTip(1000, localization[StringResources.GetString(5233)], entry.Item.ToolTipText, ToolTipIcon.Warning);
                                }));
                            }

                            return;
                        }
                    }
                }
                else
                {
                    // A mapping without a value column stops here, after the channel write may
                    // already have been queued.
                    return;
                }

                //Write time
                if (entry.Value is Time)
                {
                    WriteTime((entry.Value as Time).GetExcelDaytime(), column, rowIndex);
                }
                else if (entry.Value is decimal)
                {
                    WriteDecimal((decimal)entry.Value, column, rowIndex);
                }

                // Returns after the first matching mapping row, so the value is never written
                // twice for one entry.
                return;
            }
        }

        /// <summary>
        /// Ints pass through, doubles are truncated toward zero (2.9 gives 2, -1.5 gives -1), and
        /// other values are parsed from their text with 0 on failure. DBNull gives "" and so 0, as
        /// does null.
        /// </summary>
        private int ToInt(object value)
        {
            if (value is int)
                return (int)value;
            if (value is double)
                return (int)((double)value);
            if (value != null)
            {
                var result = 0;
                int.TryParse(value.ToString(), out result);
                return result;
            }

            return 0;
        }


        /// <summary>
        /// Berechnung des aktuellen Index für die Spalte im Excelblatt anhand der übergebenen Benennung
        /// (Bsp: A => 0)
        /// </summary>
        public static int GetColumnIndexFromName(string name)
        {
            int result = 0;
            var weight = 1;
            for (int i = name.Length - 1; i >= 0; i--)
            {
                // Each character adds (letter - 'A' + 1) times the weight of its position. The
                // weight grows by 26 for each position, moving from right to left.
                result += (name[i] - 'A' + 1) * weight;
                weight *= 26;
            }

            return result - 1;
        }

        /// <summary>
        /// Erstellen des entsprechenden Namens für die Spalte anhand des Index-Wertes
        /// (Bsp: 0 => A)
        /// </summary>
        private static string GetColumnNameFromIndex(int index)
        {
            index++;
            var remaining = index;
            var name = string.Empty;
            var digit = 0;
            while (remaining > 0)
            {
                digit = (remaining - 1)%26;
                name = ((char)('A' + digit)).ToString() + name;
                remaining = ((remaining - digit)/26);
            }
            return name;
        }

        /// <summary>
        /// Opens the settings editor modally on the same settings object that both settings links
        /// use.
        /// </summary>
        private void SettingsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var editor = new evdaro.UserInterface.EditSettings(settings);
            editor.ShowDialog();
        }

        private void IncrementAllRowsCheck_CheckedChanged(object sender, EventArgs e)
        {
            settings.IncrementAllRows = incrementAllRowsCheck.Checked;
        }

        /// <summary>
        /// Each classement button sends the same request to the serial source and to the USB
        /// device. The run request passes 0 to the serial source.
        /// </summary>
        private void ClassementMemoryButton_Click(object sender, EventArgs e)
        {
            timing.RequestClassementMemory();
            timyUsb.RequestClassementMemory();
        }

        private void IdCamTestButton_Click(object sender, EventArgs e)
        {
            var test = new evdaro.Communication.Timing.TimingTest(idCam);
            test.ShowDialog();
        }

        private void ClassementRunButton_Click(object sender, EventArgs e)
        {
            timing.RequestClassementRun(0);
            timyUsb.RequestClassementRun();
        }

        private void ClassementTotalButton_Click(object sender, EventArgs e)
        {
            timing.RequestClassementTotal();
            timyUsb.RequestClassementTotal();
        }

        /// <summary>
        /// Feeds each line of a file named in resources into timing as if it had been received,
        /// driving the normal impulse handlers without a device.
        /// </summary>
        private void DebugReplayButton_Click(object sender, EventArgs e)
        {
            foreach (var line in File.ReadAllLines(StringResources.GetString(5226)))
                timing.OnDebugLineReceived(line);
        }

        private void CheckUpdatesMenuItem_Click(object sender, EventArgs e)
        {
            var updater = new SoftwareUpdate.SoftwareUpdateService(new SoftwareUpdate.SoftwareUpdateServiceSettings(StringResources.GetString(6024)));
            var result = updater.CheckForUpdatesAndShowDialog();
            // A true result closes the form, which runs FormMain_FormClosing and so ApplySettings.
            if (result == true)
            {
                Close();
            }
        }

        private void AboutMenuItem_Click(object sender, EventArgs e)
        {
            var dialog = new evdaro.Wpf.AboutDialogAlge(StringResources.GetString(6076), StringResources.GetString(6061));
            dialog.ShowDialog();
        }

        private void AdvancedSettingsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var editor = new evdaro.UserInterface.EditSettings(settings);
            editor.ShowDialog();
        }

        /// <summary>
        /// components owns the context menus, image list, tooltip and tray icon created with it, so
        /// disposing it also removes the tray icon.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the controls, with names and texts applied from resources.
        /// advanceRowsRadio is checked before its handler is attached, so that default raises no
        /// event. The open dialog is set not to require an existing file.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMain));
            commandMenu = new ContextMenuStrip(components);
            sendCommandMenuItem = new ToolStripMenuItem();
            excelGroup = new GroupBox();
            sheetSelector = new ComboBox();
            excelPicture = new PictureBox();
            excelLabel = new Label();
            sheetLabel = new Label();
            browseButton = new Button();
            filePathBox = new TextBox();
            historyGroup = new GroupBox();
            historyList = new ListView();
            bibColumnHeader = new ColumnHeader();
            channelColumnHeader = new ColumnHeader();
            timeColumnHeader = new ColumnHeader();
            typeColumnHeader = new ColumnHeader();
            openFileDialog = new OpenFileDialog();
            mappingGrid = new DataGridView();
            mappingGroup = new GroupBox();
            mainMenu = new MenuStrip();
            fileMenu = new ToolStripMenuItem();
            exitMenuItem = new ToolStripMenuItem();
            helpMenu = new ToolStripMenuItem();
            checkUpdatesMenuItem = new ToolStripMenuItem();
            aboutMenuItem = new ToolStripMenuItem();
            mainTabs = new TabControl();
            excelTab = new TabPage();
            connectionTab = new TabPage();
            debugReplayButton = new Button();
            classementTotalButton = new Button();
            classementRunButton = new Button();
            idCamGroup = new GroupBox();
            idCamHostBox = new TextBox();
            idCamHostLabel = new Label();
            idCamStateLabel = new Label();
            idCamTestButton = new Button();
            idCamDeviceLabel = new Label();
            idCamPicture = new PictureBox();
            idCamDeviceBox = new ComboBox();
            classementMemoryButton = new Button();
            requestChannelTimesButton = new Button();
            timyGroup = new GroupBox();
            timyEnabledCheck = new CheckBox();
            timyStateLabel = new Label();
            timyTestButton = new Button();
            timyProgramLabel = new Label();
            timyPicture = new PictureBox();
            timyProgramBox = new ComboBox();
            timingGroup = new GroupBox();
            timingDeviceBox = new ComboBox();
            timingStateLabel = new Label();
            timingTestButton = new Button();
            deviceLabel = new Label();
            baudrateLabel = new Label();
            portLabel = new Label();
            timingPicture = new PictureBox();
            baudrateBox = new ComboBox();
            portBox = new ComboBox();
            optionsTab = new TabPage();
            advancedSettingsLink = new LinkLabel();
            settingsLink = new LinkLabel();
            resetButton = new Button();
            systemTrayCheck = new CheckBox();
            interactionGroup = new GroupBox();
            speedToSelectionRadio = new RadioButton();
            emptyRowsBox = new TextBox();
            emptyRowsLabel = new Label();
            runtimeToSelectionRadio = new RadioButton();
            incrementAllRowsCheck = new CheckBox();
            channelToSelectionRadio = new RadioButton();
            findRowByBibRadio = new RadioButton();
            advanceRowsRadio = new RadioButton();
            presetGroup = new GroupBox();
            presetMappingButton = new Button();
            defaultMappingButton = new Button();
            tabImages = new ImageList(components);
            toolTip = new ToolTip(components);
            trayMenu = new ContextMenuStrip(components);
            restoreMenuItem = new ToolStripMenuItem();
            trayMenuSeparator = new ToolStripSeparator();
            trayExitMenuItem = new ToolStripMenuItem();
            statusStrip = new StatusStrip();
            versionLabel = new ToolStripStatusLabel();
            trayIcon = new NotifyIcon(components);
            commandMenu.SuspendLayout();
            excelGroup.SuspendLayout();
            ((ISupportInitialize)excelPicture).BeginInit();
            historyGroup.SuspendLayout();
            ((ISupportInitialize)mappingGrid).BeginInit();
            mappingGroup.SuspendLayout();
            mainMenu.SuspendLayout();
            mainTabs.SuspendLayout();
            excelTab.SuspendLayout();
            connectionTab.SuspendLayout();
            idCamGroup.SuspendLayout();
            ((ISupportInitialize)idCamPicture).BeginInit();
            timyGroup.SuspendLayout();
            ((ISupportInitialize)timyPicture).BeginInit();
            timingGroup.SuspendLayout();
            ((ISupportInitialize)timingPicture).BeginInit();
            optionsTab.SuspendLayout();
            interactionGroup.SuspendLayout();
            presetGroup.SuspendLayout();
            trayMenu.SuspendLayout();
            statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // commandMenu
            // 
            commandMenu.ImageScalingSize = new Size(32, 32);
            commandMenu.Items.AddRange(new ToolStripItem[] { sendCommandMenuItem });
            commandMenu.Name = StringResources.GetString(6084);
            resources.ApplyResources(commandMenu, StringResources.GetString(6084));
            // 
            // sendCommandMenuItem
            // 
            sendCommandMenuItem.Name = StringResources.GetString(6093);
            resources.ApplyResources(sendCommandMenuItem, StringResources.GetString(6093));
            sendCommandMenuItem.Click += new EventHandler(SendCommandMenuItem_Click);
            // 
            // excelGroup
            // 
            excelGroup.Controls.Add(sheetSelector);
            excelGroup.Controls.Add(excelPicture);
            excelGroup.Controls.Add(excelLabel);
            excelGroup.Controls.Add(sheetLabel);
            excelGroup.Controls.Add(browseButton);
            excelGroup.Controls.Add(filePathBox);
            resources.ApplyResources(excelGroup, StringResources.GetString(6114));
            excelGroup.Name = StringResources.GetString(6114);
            excelGroup.TabStop = false;
            // 
            // sheetSelector
            // 
            sheetSelector.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(sheetSelector, StringResources.GetString(6122));
            sheetSelector.Items.AddRange(new object[] { resources.GetString(StringResources.GetString(5918)) });
            sheetSelector.Name = StringResources.GetString(6122);
            sheetSelector.SelectedIndexChanged += new EventHandler(SheetSelector_SelectedIndexChanged);
            // 
            // excelPicture
            // 
            resources.ApplyResources(excelPicture, StringResources.GetString(5942));
            excelPicture.Name = StringResources.GetString(5942);
            excelPicture.TabStop = false;
            // 
            // excelLabel
            // 
            resources.ApplyResources(excelLabel, StringResources.GetString(5946));
            excelLabel.Name = StringResources.GetString(5946);
            // 
            // sheetLabel
            // 
            resources.ApplyResources(sheetLabel, StringResources.GetString(5921));
            sheetLabel.Name = StringResources.GetString(5921);
            // 
            // browseButton
            // 
            resources.ApplyResources(browseButton, StringResources.GetString(5928));
            browseButton.Name = StringResources.GetString(5928);
            toolTip.SetToolTip(browseButton, resources.GetString(StringResources.GetString(5981)));
            browseButton.Click += new EventHandler(BrowseButton_Click);
            // 
            // filePathBox
            // 
            resources.ApplyResources(filePathBox, StringResources.GetString(5962));
            filePathBox.Name = StringResources.GetString(5962);
            toolTip.SetToolTip(filePathBox, resources.GetString(StringResources.GetString(6014)));
            // 
            // historyGroup
            // 
            resources.ApplyResources(historyGroup, StringResources.GetString(5994));
            historyGroup.Controls.Add(historyList);
            historyGroup.Name = StringResources.GetString(5994);
            historyGroup.TabStop = false;
            // 
            // historyList
            // 
            resources.ApplyResources(historyList, StringResources.GetString(5776));
            historyList.Columns.AddRange(new ColumnHeader[] { bibColumnHeader, channelColumnHeader, timeColumnHeader, typeColumnHeader });
            historyList.FullRowSelect = true;
            historyList.GridLines = true;
            historyList.HideSelection = false;
            historyList.Name = StringResources.GetString(5776);
            historyList.ShowGroups = false;
            historyList.ShowItemToolTips = true;
            historyList.UseCompatibleStateImageBehavior = false;
            historyList.View = View.Details;
            historyList.DoubleClick += new EventHandler(HistoryList_DoubleClick);
            // 
            // column headers
            // 
            resources.ApplyResources(bibColumnHeader, StringResources.GetString(5790));
            resources.ApplyResources(channelColumnHeader, StringResources.GetString(5772));
            resources.ApplyResources(timeColumnHeader, StringResources.GetString(5810));
            resources.ApplyResources(typeColumnHeader, StringResources.GetString(5792));
            // 
            // openFileDialog
            // 
            openFileDialog.CheckFileExists = false;
            openFileDialog.FileName = StringResources.GetString(5846);
            resources.ApplyResources(openFileDialog, StringResources.GetString(5834));
            // 
            // mappingGrid
            // 
            resources.ApplyResources(mappingGrid, StringResources.GetString(5874));
            mappingGrid.BorderStyle = BorderStyle.Fixed3D;
            mappingGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            mappingGrid.Name = StringResources.GetString(5874);
            toolTip.SetToolTip(mappingGrid, resources.GetString(StringResources.GetString(5882)));
            // 
            // mappingGroup
            // 
            resources.ApplyResources(mappingGroup, StringResources.GetString(5866));
            mappingGroup.Controls.Add(mappingGrid);
            mappingGroup.Name = StringResources.GetString(5866);
            mappingGroup.TabStop = false;
            // 
            // mainMenu
            // 
            mainMenu.ImageScalingSize = new Size(32, 32);
            mainMenu.Items.AddRange(new ToolStripItem[] { fileMenu, helpMenu });
            resources.ApplyResources(mainMenu, StringResources.GetString(5658));
            mainMenu.Name = StringResources.GetString(5658);
            // 
            // fileMenu
            // 
            fileMenu.DropDownItems.AddRange(new ToolStripItem[] { exitMenuItem });
            fileMenu.Name = StringResources.GetString(5645);
            resources.ApplyResources(fileMenu, StringResources.GetString(5645));
            // 
            // exitMenuItem
            // 
            exitMenuItem.Name = StringResources.GetString(5691);
            resources.ApplyResources(exitMenuItem, StringResources.GetString(5691));
            exitMenuItem.Click += new EventHandler(ExitMenuItem_Click);
            // 
            // helpMenu
            // 
            helpMenu.DropDownItems.AddRange(new ToolStripItem[] { checkUpdatesMenuItem, aboutMenuItem });
            helpMenu.Name = StringResources.GetString(5713);
            resources.ApplyResources(helpMenu, StringResources.GetString(5713));
            helpMenu.Click += new EventHandler(HelpMenu_Click);
            // 
            // checkUpdatesMenuItem
            // 
            checkUpdatesMenuItem.Name = StringResources.GetString(5705);
            resources.ApplyResources(checkUpdatesMenuItem, StringResources.GetString(5705));
            checkUpdatesMenuItem.Click += new EventHandler(CheckUpdatesMenuItem_Click);
            // 
            // aboutMenuItem
            // 
            aboutMenuItem.Name = StringResources.GetString(4496);
            resources.ApplyResources(aboutMenuItem, StringResources.GetString(4496));
            aboutMenuItem.Click += new EventHandler(AboutMenuItem_Click);
            // 
            // mainTabs
            // 
            resources.ApplyResources(mainTabs, StringResources.GetString(4489));
            mainTabs.Controls.Add(excelTab);
            mainTabs.Controls.Add(connectionTab);
            mainTabs.Controls.Add(optionsTab);
            mainTabs.ImageList = tabImages;
            mainTabs.Name = StringResources.GetString(4489);
            mainTabs.SelectedIndex = 0;
            // 
            // excelTab
            // 
            excelTab.Controls.Add(mappingGroup);
            excelTab.Controls.Add(excelGroup);
            excelTab.Controls.Add(historyGroup);
            resources.ApplyResources(excelTab, StringResources.GetString(4537));
            excelTab.Name = StringResources.GetString(4537);
            excelTab.UseVisualStyleBackColor = true;
            // 
            // connectionTab
            // 
            connectionTab.Controls.Add(debugReplayButton);
            connectionTab.Controls.Add(classementTotalButton);
            connectionTab.Controls.Add(classementRunButton);
            connectionTab.Controls.Add(idCamGroup);
            connectionTab.Controls.Add(classementMemoryButton);
            connectionTab.Controls.Add(requestChannelTimesButton);
            connectionTab.Controls.Add(timyGroup);
            connectionTab.Controls.Add(timingGroup);
            connectionTab.ContextMenuStrip = commandMenu;
            resources.ApplyResources(connectionTab, StringResources.GetString(4524));
            connectionTab.Name = StringResources.GetString(4524);
            connectionTab.UseVisualStyleBackColor = true;
            // 
            // debugReplayButton
            // 
            resources.ApplyResources(debugReplayButton, StringResources.GetString(4561));
            debugReplayButton.Name = StringResources.GetString(4561);
            debugReplayButton.UseVisualStyleBackColor = true;
            debugReplayButton.Click += new EventHandler(DebugReplayButton_Click);
            // 
            // classementTotalButton
            // 
            resources.ApplyResources(classementTotalButton, StringResources.GetString(4550));
            classementTotalButton.Name = StringResources.GetString(4550);
            classementTotalButton.UseVisualStyleBackColor = true;
            classementTotalButton.Click += new EventHandler(ClassementTotalButton_Click);
            // 
            // classementRunButton
            // 
            resources.ApplyResources(classementRunButton, StringResources.GetString(4552));
            classementRunButton.Name = StringResources.GetString(4552);
            classementRunButton.UseVisualStyleBackColor = true;
            classementRunButton.Click += new EventHandler(ClassementRunButton_Click);
            // 
            // idCamGroup
            // 
            idCamGroup.Controls.Add(idCamHostBox);
            idCamGroup.Controls.Add(idCamHostLabel);
            idCamGroup.Controls.Add(idCamStateLabel);
            idCamGroup.Controls.Add(idCamTestButton);
            idCamGroup.Controls.Add(idCamDeviceLabel);
            idCamGroup.Controls.Add(idCamPicture);
            idCamGroup.Controls.Add(idCamDeviceBox);
            resources.ApplyResources(idCamGroup, StringResources.GetString(4580));
            idCamGroup.Name = StringResources.GetString(4580);
            idCamGroup.TabStop = false;
            // 
            // idCamHostBox
            // 
            resources.ApplyResources(idCamHostBox, StringResources.GetString(4587));
            idCamHostBox.Name = StringResources.GetString(4587);
            // 
            // idCamHostLabel
            // 
            resources.ApplyResources(idCamHostLabel, StringResources.GetString(4357));
            idCamHostLabel.Name = StringResources.GetString(4357);
            // 
            // idCamStateLabel
            // 
            resources.ApplyResources(idCamStateLabel, StringResources.GetString(4361));
            idCamStateLabel.Name = StringResources.GetString(4361);
            // 
            // idCamTestButton
            // 
            resources.ApplyResources(idCamTestButton, StringResources.GetString(4385));
            idCamTestButton.Name = StringResources.GetString(4385);
            idCamTestButton.UseVisualStyleBackColor = true;
            idCamTestButton.Click += new EventHandler(IdCamTestButton_Click);
            // 
            // idCamDeviceLabel
            // 
            resources.ApplyResources(idCamDeviceLabel, StringResources.GetString(4435));
            idCamDeviceLabel.Name = StringResources.GetString(4435);
            // 
            // idCamPicture
            // 
            resources.ApplyResources(idCamPicture, StringResources.GetString(4425));
            idCamPicture.Name = StringResources.GetString(4425);
            idCamPicture.TabStop = false;
            // 
            // idCamDeviceBox
            // 
            idCamDeviceBox.DropDownStyle = ComboBoxStyle.DropDownList;
            idCamDeviceBox.FormattingEnabled = true;
            resources.ApplyResources(idCamDeviceBox, StringResources.GetString(4477));
            idCamDeviceBox.Name = StringResources.GetString(4477);
            toolTip.SetToolTip(idCamDeviceBox, resources.GetString(StringResources.GetString(4460)));
            // 
            // classementMemoryButton
            // 
            resources.ApplyResources(classementMemoryButton, StringResources.GetString(4251));
            classementMemoryButton.Name = StringResources.GetString(4251);
            classementMemoryButton.UseVisualStyleBackColor = true;
            classementMemoryButton.Click += new EventHandler(ClassementMemoryButton_Click);
            // 
            // requestChannelTimesButton
            // 
            resources.ApplyResources(requestChannelTimesButton, StringResources.GetString(4276));
            requestChannelTimesButton.Name = StringResources.GetString(4276);
            requestChannelTimesButton.UseVisualStyleBackColor = true;
            requestChannelTimesButton.Click += new EventHandler(RequestChannelTimesButton_Click);
            // 
            // timyGroup
            // 
            timyGroup.Controls.Add(timyEnabledCheck);
            timyGroup.Controls.Add(timyStateLabel);
            timyGroup.Controls.Add(timyTestButton);
            timyGroup.Controls.Add(timyProgramLabel);
            timyGroup.Controls.Add(timyPicture);
            timyGroup.Controls.Add(timyProgramBox);
            resources.ApplyResources(timyGroup, StringResources.GetString(4259));
            timyGroup.Name = StringResources.GetString(4259);
            timyGroup.TabStop = false;
            // 
            // timyEnabledCheck
            // 
            resources.ApplyResources(timyEnabledCheck, StringResources.GetString(4309));
            timyEnabledCheck.Name = StringResources.GetString(4309);
            timyEnabledCheck.UseVisualStyleBackColor = true;
            timyEnabledCheck.CheckedChanged += new EventHandler(TimyEnabledCheck_CheckedChanged);
            // 
            // timyStateLabel
            // 
            resources.ApplyResources(timyStateLabel, StringResources.GetString(4295));
            timyStateLabel.Name = StringResources.GetString(4295);
            // 
            // timyTestButton
            // 
            resources.ApplyResources(timyTestButton, StringResources.GetString(4348));
            timyTestButton.Name = StringResources.GetString(4348);
            timyTestButton.UseVisualStyleBackColor = true;
            timyTestButton.Click += new EventHandler(TimyTestButton_Click);
            // 
            // timyProgramLabel
            // 
            resources.ApplyResources(timyProgramLabel, StringResources.GetString(4322));
            timyProgramLabel.Name = StringResources.GetString(4322);
            // 
            // timyPicture
            // 
            resources.ApplyResources(timyPicture, StringResources.GetString(4329));
            timyPicture.Name = StringResources.GetString(4329);
            timyPicture.TabStop = false;
            // 
            // timyProgramBox
            // 
            timyProgramBox.DropDownStyle = ComboBoxStyle.DropDownList;
            timyProgramBox.FormattingEnabled = true;
            resources.ApplyResources(timyProgramBox, StringResources.GetString(4125));
            timyProgramBox.Name = StringResources.GetString(4125);
            toolTip.SetToolTip(timyProgramBox, resources.GetString(StringResources.GetString(4110)));
            timyProgramBox.SelectedIndexChanged += new EventHandler(TimyProgramBox_SelectedIndexChanged);
            // 
            // timingGroup
            // 
            timingGroup.Controls.Add(timingDeviceBox);
            timingGroup.Controls.Add(timingStateLabel);
            timingGroup.Controls.Add(timingTestButton);
            timingGroup.Controls.Add(deviceLabel);
            timingGroup.Controls.Add(baudrateLabel);
            timingGroup.Controls.Add(portLabel);
            timingGroup.Controls.Add(timingPicture);
            timingGroup.Controls.Add(baudrateBox);
            timingGroup.Controls.Add(portBox);
            resources.ApplyResources(timingGroup, StringResources.GetString(4135));
            timingGroup.Name = StringResources.GetString(4135);
            timingGroup.TabStop = false;
            // 
            // timingDeviceBox
            // 
            timingDeviceBox.DropDownStyle = ComboBoxStyle.DropDownList;
            timingDeviceBox.FormattingEnabled = true;
            resources.ApplyResources(timingDeviceBox, StringResources.GetString(4139));
            timingDeviceBox.Name = StringResources.GetString(4139);
            toolTip.SetToolTip(timingDeviceBox, resources.GetString(StringResources.GetString(4165)));
            timingDeviceBox.SelectedIndexChanged += new EventHandler(TimingDeviceBox_SelectedIndexChanged);
            // 
            // timingStateLabel
            // 
            resources.ApplyResources(timingStateLabel, StringResources.GetString(4223));
            timingStateLabel.Name = StringResources.GetString(4223);
            // 
            // timingTestButton
            // 
            resources.ApplyResources(timingTestButton, StringResources.GetString(4203));
            timingTestButton.Name = StringResources.GetString(4203);
            timingTestButton.UseVisualStyleBackColor = true;
            timingTestButton.Click += new EventHandler(TimingTestButton_Click);
            // 
            // deviceLabel
            // 
            resources.ApplyResources(deviceLabel, StringResources.GetString(5017));
            deviceLabel.Name = StringResources.GetString(5017);
            // 
            // baudrateLabel
            // 
            resources.ApplyResources(baudrateLabel, StringResources.GetString(4782));
            baudrateLabel.Name = StringResources.GetString(4782);
            // 
            // portLabel
            // 
            resources.ApplyResources(portLabel, StringResources.GetString(4821));
            portLabel.Name = StringResources.GetString(4821);
            // 
            // timingPicture
            // 
            resources.ApplyResources(timingPicture, StringResources.GetString(4828));
            timingPicture.Name = StringResources.GetString(4828);
            timingPicture.TabStop = false;
            // 
            // baudrateBox
            // 
            baudrateBox.FormattingEnabled = true;
            baudrateBox.Items.AddRange(new object[] {
                resources.GetString(StringResources.GetString(4800)),
                resources.GetString(StringResources.GetString(4863)),
                resources.GetString(StringResources.GetString(4631)),
                resources.GetString(StringResources.GetString(4623)),
                resources.GetString(StringResources.GetString(4647)),
                resources.GetString(StringResources.GetString(4703))});
            resources.ApplyResources(baudrateBox, StringResources.GetString(4727));
            baudrateBox.Name = StringResources.GetString(4727);
            toolTip.SetToolTip(baudrateBox, resources.GetString(StringResources.GetString(4704)));
            baudrateBox.SelectedIndexChanged += new EventHandler(BaudrateBox_SelectedIndexChanged);
            // 
            // portBox
            // 
            portBox.FormattingEnabled = true;
            resources.ApplyResources(portBox, StringResources.GetString(7577));
            portBox.Name = StringResources.GetString(7577);
            toolTip.SetToolTip(portBox, resources.GetString(StringResources.GetString(7566)));
            portBox.SelectedIndexChanged += new EventHandler(PortBox_SelectedIndexChanged);
            // 
            // optionsTab
            // 
            optionsTab.Controls.Add(advancedSettingsLink);
            optionsTab.Controls.Add(settingsLink);
            optionsTab.Controls.Add(resetButton);
            optionsTab.Controls.Add(systemTrayCheck);
            optionsTab.Controls.Add(interactionGroup);
            optionsTab.Controls.Add(presetGroup);
            resources.ApplyResources(optionsTab, StringResources.GetString(7611));
            optionsTab.Name = StringResources.GetString(7611);
            optionsTab.UseVisualStyleBackColor = true;
            // 
            // advancedSettingsLink
            // 
            resources.ApplyResources(advancedSettingsLink, StringResources.GetString(7596));
            advancedSettingsLink.Name = StringResources.GetString(7596);
            advancedSettingsLink.TabStop = true;
            advancedSettingsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(AdvancedSettingsLink_LinkClicked);
            // 
            // settingsLink
            // 
            resources.ApplyResources(settingsLink, StringResources.GetString(7639));
            settingsLink.Name = StringResources.GetString(7639);
            settingsLink.TabStop = true;
            settingsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(SettingsLink_LinkClicked);
            // 
            // resetButton
            // 
            resources.ApplyResources(resetButton, StringResources.GetString(7642));
            resetButton.Name = StringResources.GetString(7642);
            resetButton.UseVisualStyleBackColor = true;
            resetButton.Click += new EventHandler(ResetButton_Click);
            // 
            // systemTrayCheck
            // 
            resources.ApplyResources(systemTrayCheck, StringResources.GetString(7665));
            systemTrayCheck.Name = StringResources.GetString(7665);
            systemTrayCheck.UseVisualStyleBackColor = true;
            systemTrayCheck.CheckedChanged += new EventHandler(SystemTrayCheck_CheckedChanged);
            // 
            // interactionGroup
            // 
            interactionGroup.Controls.Add(speedToSelectionRadio);
            interactionGroup.Controls.Add(emptyRowsBox);
            interactionGroup.Controls.Add(emptyRowsLabel);
            interactionGroup.Controls.Add(runtimeToSelectionRadio);
            interactionGroup.Controls.Add(incrementAllRowsCheck);
            interactionGroup.Controls.Add(channelToSelectionRadio);
            interactionGroup.Controls.Add(findRowByBibRadio);
            interactionGroup.Controls.Add(advanceRowsRadio);
            resources.ApplyResources(interactionGroup, StringResources.GetString(7650));
            interactionGroup.Name = StringResources.GetString(7650);
            interactionGroup.TabStop = false;
            // 
            // speedToSelectionRadio
            // 
            resources.ApplyResources(speedToSelectionRadio, StringResources.GetString(7452));
            speedToSelectionRadio.Name = StringResources.GetString(7452);
            speedToSelectionRadio.UseVisualStyleBackColor = true;
            speedToSelectionRadio.CheckedChanged += new EventHandler(SpeedToSelectionRadio_CheckedChanged);
            // 
            // emptyRowsBox
            // 
            resources.ApplyResources(emptyRowsBox, StringResources.GetString(7474));
            emptyRowsBox.Name = StringResources.GetString(7474);
            emptyRowsBox.Leave += new EventHandler(EmptyRowsBox_Leave);
            // 
            // emptyRowsLabel
            // 
            resources.ApplyResources(emptyRowsLabel, StringResources.GetString(7514));
            emptyRowsLabel.Name = StringResources.GetString(7514);
            // 
            // runtimeToSelectionRadio
            // 
            resources.ApplyResources(runtimeToSelectionRadio, StringResources.GetString(7489));
            runtimeToSelectionRadio.Name = StringResources.GetString(7489);
            runtimeToSelectionRadio.UseVisualStyleBackColor = true;
            runtimeToSelectionRadio.CheckedChanged += new EventHandler(RuntimeToSelectionRadio_CheckedChanged);
            // 
            // incrementAllRowsCheck
            // 
            resources.ApplyResources(incrementAllRowsCheck, StringResources.GetString(7521));
            incrementAllRowsCheck.Name = StringResources.GetString(7521);
            incrementAllRowsCheck.UseVisualStyleBackColor = true;
            incrementAllRowsCheck.CheckedChanged += new EventHandler(IncrementAllRowsCheck_CheckedChanged);
            // 
            // channelToSelectionRadio
            // 
            resources.ApplyResources(channelToSelectionRadio, StringResources.GetString(7312));
            channelToSelectionRadio.Name = StringResources.GetString(7312);
            channelToSelectionRadio.UseVisualStyleBackColor = true;
            channelToSelectionRadio.CheckedChanged += new EventHandler(ChannelToSelectionRadio_CheckedChanged);
            // 
            // findRowByBibRadio
            // 
            resources.ApplyResources(findRowByBibRadio, StringResources.GetString(7298));
            findRowByBibRadio.Name = StringResources.GetString(7298);
            findRowByBibRadio.UseVisualStyleBackColor = true;
            findRowByBibRadio.CheckedChanged += new EventHandler(FindRowByBibRadio_CheckedChanged);
            // 
            // advanceRowsRadio
            // 
            resources.ApplyResources(advanceRowsRadio, StringResources.GetString(7348));
            advanceRowsRadio.Checked = true;
            advanceRowsRadio.Name = StringResources.GetString(7348);
            advanceRowsRadio.TabStop = true;
            advanceRowsRadio.UseVisualStyleBackColor = true;
            advanceRowsRadio.CheckedChanged += new EventHandler(AdvanceRowsRadio_CheckedChanged);
            // 
            // presetGroup
            // 
            presetGroup.Controls.Add(presetMappingButton);
            presetGroup.Controls.Add(defaultMappingButton);
            resources.ApplyResources(presetGroup, StringResources.GetString(7354));
            presetGroup.Name = StringResources.GetString(7354);
            presetGroup.TabStop = false;
            // 
            // presetMappingButton
            // 
            resources.ApplyResources(presetMappingButton, StringResources.GetString(7379));
            presetMappingButton.Name = StringResources.GetString(7379);
            presetMappingButton.UseVisualStyleBackColor = true;
            presetMappingButton.Click += new EventHandler(PresetMappingButton_Click);
            // 
            // defaultMappingButton
            // 
            resources.ApplyResources(defaultMappingButton, StringResources.GetString(7371));
            defaultMappingButton.Name = StringResources.GetString(7371);
            defaultMappingButton.UseVisualStyleBackColor = true;
            defaultMappingButton.Click += new EventHandler(DefaultMappingButton_Click);
            // 
            // tabImages
            // 
            tabImages.ImageStream = (ImageListStreamer)resources.GetObject(StringResources.GetString(7392));
            tabImages.TransparentColor = Color.Transparent;
            tabImages.Images.SetKeyName(0, StringResources.GetString(7199));
            tabImages.Images.SetKeyName(1, StringResources.GetString(7182));
            tabImages.Images.SetKeyName(2, StringResources.GetString(7207));
            // 
            // toolTip
            // 
            toolTip.IsBalloon = true;
            // 
            // trayMenu
            // 
            trayMenu.ImageScalingSize = new Size(32, 32);
            trayMenu.Items.AddRange(new ToolStripItem[] { restoreMenuItem, trayMenuSeparator, trayExitMenuItem });
            trayMenu.Name = StringResources.GetString(7253);
            resources.ApplyResources(trayMenu, StringResources.GetString(7253));
            // 
            // restoreMenuItem
            // 
            restoreMenuItem.Name = StringResources.GetString(7236);
            resources.ApplyResources(restoreMenuItem, StringResources.GetString(7236));
            restoreMenuItem.Click += new EventHandler(RestoreMenuItem_Click);
            // 
            // trayMenuSeparator
            // 
            trayMenuSeparator.Name = StringResources.GetString(7282);
            resources.ApplyResources(trayMenuSeparator, StringResources.GetString(7282));
            // 
            // trayExitMenuItem
            // 
            trayExitMenuItem.Name = StringResources.GetString(7277);
            resources.ApplyResources(trayExitMenuItem, StringResources.GetString(7277));
            trayExitMenuItem.Click += new EventHandler(TrayExitMenuItem_Click);
            // 
            // statusStrip
            // 
            statusStrip.ImageScalingSize = new Size(32, 32);
            statusStrip.Items.AddRange(new ToolStripItem[] { versionLabel });
            resources.ApplyResources(statusStrip, StringResources.GetString(8068));
            statusStrip.Name = StringResources.GetString(8068);
            statusStrip.RenderMode = ToolStripRenderMode.Professional;
            // 
            // versionLabel
            // 
            versionLabel.Name = StringResources.GetString(8073);
            resources.ApplyResources(versionLabel, StringResources.GetString(8073));
            // 
            // trayIcon
            // 
            trayIcon.ContextMenuStrip = trayMenu;
            resources.ApplyResources(trayIcon, StringResources.GetString(8124));
            trayIcon.MouseDoubleClick += new MouseEventHandler(TrayIcon_MouseDoubleClick);
            // 
            // FormMain
            // 
            resources.ApplyResources(this, StringResources.GetString(8096));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(statusStrip);
            Controls.Add(mainTabs);
            Controls.Add(mainMenu);
            MainMenuStrip = mainMenu;
            Name = StringResources.GetString(8110);
            FormClosing += new FormClosingEventHandler(FormMain_FormClosing);
            Load += new EventHandler(FormMain_Load);
            Resize += new EventHandler(FormMain_Resize);
            commandMenu.ResumeLayout(false);
            excelGroup.ResumeLayout(false);
            excelGroup.PerformLayout();
            ((ISupportInitialize)excelPicture).EndInit();
            historyGroup.ResumeLayout(false);
            ((ISupportInitialize)mappingGrid).EndInit();
            mappingGroup.ResumeLayout(false);
            mainMenu.ResumeLayout(false);
            mainMenu.PerformLayout();
            mainTabs.ResumeLayout(false);
            excelTab.ResumeLayout(false);
            connectionTab.ResumeLayout(false);
            idCamGroup.ResumeLayout(false);
            idCamGroup.PerformLayout();
            ((ISupportInitialize)idCamPicture).EndInit();
            timyGroup.ResumeLayout(false);
            timyGroup.PerformLayout();
            ((ISupportInitialize)timyPicture).EndInit();
            timingGroup.ResumeLayout(false);
            timingGroup.PerformLayout();
            ((ISupportInitialize)timingPicture).EndInit();
            optionsTab.ResumeLayout(false);
            optionsTab.PerformLayout();
            interactionGroup.ResumeLayout(false);
            interactionGroup.PerformLayout();
            presetGroup.ResumeLayout(false);
            trayMenu.ResumeLayout(false);
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Chooses the channel key and title in OnTimeReceived. Each of the four values has a case
        /// there, and any other value makes it throw.
        /// </summary>
        private enum TimeKind
        {
            BibFinish = 0,
            TotalFinish = 1,
            MemoryTime = 2,
            SequentialTime = 3,
        }
    }
}
