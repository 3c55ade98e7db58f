/*
 * Copies a StringCollection into a new list and makes strings usable as file names.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace LineArrayPlugin
{
    public static class StringExtensions
    {
        public static IList<string> ToStringList(this StringCollection collection)
        {
            return collection.Cast<string>().ToList();
        }

        public static string SanitizeFileName(this string fileName)
        {
            // Each invalid character becomes one underscore, so a::b gives a__b; the invalid set
            // comes from the current platform.
            return string.Join("_", fileName.Split(Path.GetInvalidFileNameChars()));
        }
    }
}
