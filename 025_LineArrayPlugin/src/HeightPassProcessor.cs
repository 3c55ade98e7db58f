using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    // The paths are the boxes of the splayable system (IBoxView); 023 names its circuits IPath.
    using IPath = IBoxView;

    /// <summary>
    /// Sets the selected values of chained paths.
    /// </summary>
    internal class HeightPassProcessor
    {
        /// <summary>
        /// Selects the first value of every path.
        /// </summary>
        internal void ResetSelections(IPathCollection collection)
        {
            foreach (IPath path in collection.Paths)
            {
                ResetChain(path);
            }
            // Refresh runs once, after every chain has been set.
            collection.Refresh();
        }

        private static void ResetChain(IPath path)
        {
            // Each path in the collection heads a chain linked by Next, and the head must not be
            // null.
            do
            {
                path.SelectedIndex = 0;
                path = path.Next;
            } while (path != null);
        }

        /// <summary>
        /// Selects the value nearest to half the range of every path.
        /// </summary>
        internal void CenterSelections(IPathCollection collection)
        {
            foreach (IPath path in collection.Paths)
            {
                CenterChain(path);
            }
            collection.Refresh();
        }

        private void CenterChain(IPath path)
        {
            do
            {
                // The target is half the span of the values plus 0.001, not the midpoint of first
                // and last. For values 0, 1, 2, 3 the target is 1.501, so 2 is chosen over 1.
                double target = 0.5 * (path.Values.Last() - path.Values.First()) + 0.001;
                path.SelectedIndex = FindNearest(path.Values, target);
                path = path.Next;
            } while (path != null);
        }

        /// <summary>
        /// Selects the value nearest to zero for the first half of every chain and
        /// the value nearest to half the range for the rest.
        /// </summary>
        internal void SplitSelections(IPathCollection collection)
        {
            foreach (IPath path in collection.Paths)
            {
                SplitChain(path);
            }
            collection.Refresh();
        }

        private void SplitChain(IPath path)
        {
            int count = CountChain(path);
            int index = 0;
            do
            {
                double target;
                // The first floor(count / 2) paths target zero. In a chain of 5, paths 0 and 1 go
                // near zero and paths 2 to 4 go near half the span.
                if (index < (int)Math.Floor(0.5 * count))
                {
                    target = 0d;
                }
                else
                {
                    target = 0.5 * (path.Values.Last() - path.Values.First()) + 0.001;
                }
                path.SelectedIndex = FindNearest(path.Values, target);
                index++;
                path = path.Next;
            } while (path != null);
        }

        private int CountChain(IPath path)
        {
            // The head is counted, so a chain always has at least 1 path.
            int count = 0;
            do
            {
                count++;
                path = path.Next;
            } while (path != null);
            return count;
        }

        private int FindNearest(IList<double> values, double target)
        {
            double smallestDistance = double.MaxValue;
            // An empty list yields -1. Strict < keeps the first of equally near values.
            int nearest = -1;
            for (int i = 0; i < values.Count; i++)
            {
                double distance = Math.Abs(values[i] - target);
                if (distance < smallestDistance)
                {
                    smallestDistance = distance;
                    nearest = i;
                }
            }
            return nearest;
        }
    }
}
