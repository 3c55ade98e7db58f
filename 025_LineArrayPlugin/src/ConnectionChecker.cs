/*
 * Exported through MEF, this class answers two questions about an item selector's groups and the
 * lines in them. HasMultipleConnections returns true when more than one group exists, or when the
 * only group has a line with more than one option. HasAnyConnectionTarget looks only at the
 * selected group and returns true when any of its lines has at least one option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ConnectionChecker : IConnectionChecker
    {
        public bool HasMultipleConnections(IItemSelector arrayModel)
        {
            if (arrayModel.Items.Any(/* at least one group exists */))
            {
                bool multiple_sub_arrays_defined = 1 < arrayModel.Items.Count();
                if (multiple_sub_arrays_defined)
                {
                    return true;
                }

                IEnumerable<IMenuEntry> all_single_lines = arrayModel.Items.ElementAt(0).Children;
                // For example, a single group whose lines carry 1, 2 and 1 options gives true, and
                // one whose lines carry 1, 1 and 1 gives false.
                bool one_single_line_sub_array_has_multiple_lines = all_single_lines.Any(val => /* any line has multiple sources ? */1 < val.Options.Count());
                if (one_single_line_sub_array_has_multiple_lines)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasAnyConnectionTarget(IItemSelector arrayModel)
        {
            var lineArray = arrayModel.Selected;
            if (lineArray == null) return false;
            var allLines = lineArray.Children;
            var allSources = allLines.SelectMany(l => l.Options);
            bool anySource = allSources.Any();

            return anySource;
        }
    }
}
