using System.Windows.Forms;

namespace ExcelWriter
{
    /// <summary>
    /// A value of a channel waiting for its bib to be found in Excel, and Item, the history line
    /// that shows it.
    /// </summary>
    public class ListViewEntry
    {
        public int Bib { get; set; }
        public string Channel { get; set; }
        public object Value { get; set; }
        public ListViewItem Item { get; set; }
    }
}
