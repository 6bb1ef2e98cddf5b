using System;

namespace evdaro.Communication.Timing
{
    public class SpeedEventArgs : EventArgs
    {
        /// <summary>
        /// The start number as the device wrote it.
        /// </summary>
        public string Bib { get; set; }
        public int BibInteger { get; set; }
        public string Channel { get; set; }
        public decimal Speed { get; set; }
    }
}
