using System.Windows.Forms;

namespace ExcelWriter
{
    /// <summary>
    /// A value waiting for its bib to be found in Excel: Index is the bib, Key the channel, and
    /// Item the history line that shows it.
    /// </summary>
    public class ListViewEntry
    {
        public int Index { get; set; }
        public string Key { get; set; }
        public object Value { get; set; }
        public ListViewItem Item { get; set; }
    }
}
