using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SoftwareUpdate
{
    /// <summary>
    /// Looks for a newer version of the program than the one running, and offers its download.
    /// </summary>
    public class SoftwareUpdateService
    {
        readonly SoftwareUpdateServiceSettings settings;

        public SoftwareUpdateService(SoftwareUpdateServiceSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Checks and says what it found. True when the user takes the newer version, whose
        /// download is then opened.
        /// </summary>
        public bool CheckForUpdatesAndShowDialog()
        {
            string[] update;
            try
            {
                update = ReadUpdate();
            }
            catch (Exception exc)
            {
                ShowMessage("The update information could not be read: " + exc.Message, MessageBoxButtons.OK);
                return false;
            }

            if (!IsNewer(update))
            {
                ShowMessage("This is the newest version.", MessageBoxButtons.OK);
                return false;
            }
            return OfferDownload(update);
        }

        /// <summary>
        /// The same in the background; it asks only when there is a newer version and ignores
        /// any error.
        /// </summary>
        public Task AutomaticallyCheckForUpdates()
        {
            return Task.Run(() =>
            {
                try
                {
                    var update = ReadUpdate();
                    if (IsNewer(update))
                        OfferDownload(update);
                }
                catch (Exception)
                {
                }
            });
        }

        string[] ReadUpdate()
        {
            using (var client = new WebClient())
            {
                return client.DownloadString(settings.Url).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        bool IsNewer(string[] update)
        {
            return new Version(update[0].Trim()) > CurrentVersion;
        }

        bool OfferDownload(string[] update)
        {
            if (ShowMessage("Version " + update[0].Trim() + " is available. Download it now?", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return false;

            OpenDownload(update[1].Trim());
            return true;
        }

        /// <summary>
        /// The version of the program that runs.
        /// </summary>
        protected virtual Version CurrentVersion
        {
            get { return Assembly.GetEntryAssembly().GetName().Version; }
        }

        protected virtual DialogResult ShowMessage(string text, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, "Software update", buttons, MessageBoxIcon.Information);
        }

        protected virtual void OpenDownload(string address)
        {
            Process.Start(address);
        }
    }
}
