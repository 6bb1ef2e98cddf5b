// STAND-IN: the program's hidden string table. By this project's rules its strings are not
// decoded and not replaced anywhere; every id throws NotSupportedException naming it, so the
// main window stops at the first string it asks for.
using System;

namespace ExcelWriter
{
    internal static class StringResources
    {
        public static string GetString(int id)
        {
            throw new NotSupportedException("StringResources.GetString(" + id + ") is a stand-in: the program's hidden strings are not available.");
        }
    }
}
