/*
 * Loads the settings from their default file before the main form opens and saves them back after
 * it closes.
 */
using System;
using System.Windows.Forms;

namespace ExcelWriter
{
    static class Program
    {
        public static Settings CurrentSettings { get; private set; }

        [STAThread]
        static void Main()
        {
            CurrentSettings = Settings.Load(Settings.DefaultFileName);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
            // This runs only after Application.Run returns, so the saved settings include changes
            // made while the form was open.
            CurrentSettings.Save(Settings.DefaultFileName);
        }
    }
}
