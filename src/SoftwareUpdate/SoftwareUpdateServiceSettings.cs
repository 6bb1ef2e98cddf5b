namespace SoftwareUpdate
{
    public class SoftwareUpdateServiceSettings
    {
        /// <summary>
        /// url: where the update information is read, a text whose first line is the newest
        /// version and whose second line is the address of its download.
        /// </summary>
        public SoftwareUpdateServiceSettings(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
