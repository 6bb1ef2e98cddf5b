/*
 * Checks that column letters map to zero-based indexes, where each letter counts A=1 to Z=26, so
 * AZ is 1×26+26−1=51.
 */
using Xunit;

namespace ExcelWriter.Tests
{
    public class ColumnNameTests
    {
        [Fact]
        public void ColumnIndexFromName()
        {
            Assert.Equal(0, FormMain.GetColumnIndexFromName("A"));
            Assert.Equal(25, FormMain.GetColumnIndexFromName("Z"));
            Assert.Equal(26, FormMain.GetColumnIndexFromName("AA"));
            Assert.Equal(51, FormMain.GetColumnIndexFromName("AZ"));
        }
    }
}
