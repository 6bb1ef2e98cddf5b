namespace ExcelWriter
{
    /// <summary>
    /// A value waiting to be written into Excel. Column holds the column letters, null for the
    /// current selection; Row is one-based.
    /// </summary>
    public class ExcelCell
    {
        public object Value { get; set; }
        public string Column { get; set; }
        public int Row { get; set; }
        public string NumberFormat { get; set; }
    }
}
