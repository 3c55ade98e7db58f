using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Holds one ElementGroup per crossing of the matrix, with inputs as rows and outputs as
    /// columns, and reports each change to that set through ItemsAdded and ItemsRemoved.
    /// </summary>
    internal class MatrixGrid : IItemMirror
    {
        FrameInfo IItemMirror.Surface => Canvas;

        FrameInfo IItemMirror.Key => Canvas;

        ParentPosition IItemMirror.ifsj => ItemIndex;

        System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Nodes;

        event System.Action<IItemMirror> IItemMirror.qekf
        {
            add { Refreshed += value; }
            remove { Refreshed -= value; }
        }

        // The matrix this 'FocusObject' represents
        private readonly SoundSourceInputMatrix matrix;
        // The manager for all connection properties
        private readonly MatrixSelection selection;
        // The set of all data to be displayed to the user
        private readonly ElementOptions options;

        // Collections that store the 'FocusObjects' needing a matrix display
        private readonly FrameInfo canvas = new FrameInfo();
        private readonly ParentPosition itemIndex = new ParentPosition();
        private readonly List<IItemMirror> nodes = new List<IItemMirror>();
        /// <summary>
        /// rows[y][x] is the element for input y and output x. After CalculateItems there are
        /// InputCount rows, each OutputCount long.
        /// </summary>
        private readonly List<List<ElementGroup>> rows = new List<List<ElementGroup>>();

        public MatrixGrid(SoundSourceInputMatrix matrix, MatrixSelection selection, ElementOptions options)
        {
            this.options = options;
            this.selection = selection;

            // Initialize the matrix
            this.matrix = matrix;
            // Only changes to the input or output count rebuild the crossings. The handler filters
            // out every other flag.
            this.matrix.Changed += OnMatrixChanged;

            // Call this method for initialization
            UpdateItems();
        }

        // Interface members

        // A collection of all 'FocusObjects' needing a matrix display
        public ICollection<IItemMirror> Nodes => nodes;

        // A local coordinate system for 'FocusObjects' in the matrix display
        public ParentPosition ItemIndex => itemIndex;

        // A collection of all subcanvasses
        public ICollection<ITool> Tools => emptyTools;

        public bool IsEditable => true;

        public FrameInfo Canvas => canvas;

        public int Priority => 1;

        // EventHandlers regarding 'FocusObject' modifications
        public event Action<IItemMirror, ICollection<IItemMirror>> ItemsAdded;
        public event Action<IItemMirror, ICollection<IItemMirror>> ItemsRemoved;
        public event Action<IItemMirror> Refreshed;
        public event Action<IItemMirror> Clicked;
        public event Action<IItemMirror> Pressed;
        public event Action<IItemMirror> Released;
        public event Action<IItemMirror> Dragged;

        // This method is invoked when the matrix is changed
        private void OnMatrixChanged(SoundSourceInputMatrix.ChangeFlags flags)
        {
            // Other flags leave the number of crossings unchanged, so there is nothing to add or
            // remove.
            if (flags.HasFlag(SoundSourceInputMatrix.ChangeFlags.InputsChanged) || flags.HasFlag(SoundSourceInputMatrix.ChangeFlags.OutputsChanged))
            {
                UpdateItems();
            }
        }

        // This method adds or removes 'FocusObjects' which are necessary or unnecessary
        private void UpdateItems()
        {
            // Calculate which 'FocusObjects' should be added or removed
            List<IItemMirror> added = new List<IItemMirror>();
            List<IItemMirror> removed = new List<IItemMirror>();
            CalculateItems(added, removed);

            // notify about all items to be removed
            if (removed.Count > 0)
            {
                // Removal is announced while the items are still in Nodes, and additions only
                // after they are in Nodes, so listeners always see them in the collection.
                NotifyItemsRemoved(removed);
            }

            // remove all removable items
            foreach (IItemMirror item in removed)
            {
                nodes.Remove(item);
            }

            // adds all remaining items
            foreach (IItemMirror item in added)
            {
                nodes.Add(item);
            }

            // notify about all items to be added
            if (added.Count > 0)
            {
                NotifyItemsAdded(added);
            }
        }

        // This method calculates the list of 'FocusObjects' which are necessary
        private void CalculateItems(List<IItemMirror> added, List<IItemMirror> removed)
        {
            int height = matrix.InputCount;
            int width = matrix.OutputCount;

            // Rows are dropped from the end so the surviving elements keep their indexes. Every
            // element of a dropped row is reported as removed, and a height of zero empties the
            // grid.
            while (rows.Count > height)
            {
                foreach (IItemMirror delatable in rows.Last())
                {
                    removed.Add(delatable);
                }
                rows.RemoveAt(rows.Count - 1);
            }

            // New rows start empty. The loop below fills them to full width.
            while (rows.Count < height)
            {
                rows.Add(new List<ElementGroup>());
            }

            int y = 0;

            foreach (List<ElementGroup> line in rows)
            {
                // Extra columns are trimmed from the end of each row, again keeping the remaining
                // indexes.
                while (line.Count > width)
                {
                    removed.Add(line.Last());
                    line.RemoveAt(line.Count - 1);
                }

                while (line.Count < width)
                {
                    // line.Count is the index the new element will take. Growing the width from 2
                    // to 4 creates columns 2 and 3 in every row, while new rows get columns 0 to
                    // 3.
                    ElementGroup tmp = new ElementGroup(matrix, y, line.Count, selection, options);
                    added.Add(tmp);
                    line.Add(tmp);
                }

                y++;
            }
        }

        private void NotifyItemsAdded(ICollection<IItemMirror> items)
        {
            if (ItemsAdded != null)
            {
                ItemsAdded(this, items);
            }
        }

        private void NotifyItemsRemoved(ICollection<IItemMirror> items)
        {
            if (ItemsRemoved != null)
            {
                ItemsRemoved(this, items);
            }
        }

        // Fields

        // An empty collection of all subcanvasses
        private static readonly List<ITool> emptyTools = new List<ITool>();
    }
}
