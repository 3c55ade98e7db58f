using System;
using System.Collections.Generic;
using System.Text;

namespace LineArrayPlugin
{
    /// <summary>
    /// Lists items one per line for a message: each item on a new line, written by the given
    /// format or, without one, by ToString (null items as empty lines).
    /// </summary>
    internal static class StringJoiner
    {
        public static string jgde<T>(IEnumerable<T> items, Func<T, string> format)
        {
            StringBuilder text = new StringBuilder();
            foreach (T item in items)
            {
                text.Append("\r\n");
                text.Append(format != null ? format(item) : (item == null ? string.Empty : item.ToString()));
            }
            return text.ToString();
        }
    }
}
