/*
 * Acts as a one-cell node for the matrix chart: each instance wraps one MatrixCellInput for a
 * given row and column and exposes a layout, parent position and child collection through
 * IItemMirror. The explicit interface members forward to the public properties, with Surface and
 * Key both returning the same layout object and qekf adding to or removing from Updated.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class ElementGroup : IItemMirror
    {
        FrameInfo IItemMirror.Surface => Layout;

        FrameInfo IItemMirror.Key => Layout;

        ParentPosition IItemMirror.ifsj => Metrics;

        System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Children;

        event System.Action<IItemMirror> IItemMirror.qekf
        {
            add { Updated += value; }
            remove { Updated -= value; }
        }

        /// <summary>
        /// The children list is static, so every ElementGroup returns the same list from Children
        /// and ifsk; this class itself never adds to it.
        /// </summary>
        private static readonly List<IItemMirror> children = new List<IItemMirror>();
        private readonly FrameInfo layout = new FrameInfo();
        private readonly ParentPosition metrics = new ParentPosition();
        private readonly List<ITool> items = new List<ITool>();

        public ElementGroup(SoundSourceInputMatrix matrix, int row, int column, MatrixSelection selection, ElementOptions options)
        {
            // Each group holds exactly one tool, the input cell for its row and column, sharing
            // the selection and options passed in.
            ITool item = new MatrixCellInput(matrix, row, column, selection, options);
            items.Add(item);
        }

        public ICollection<IItemMirror> Children
        {
            get
            {
                return children;
            }
        }

        public ParentPosition Metrics
        {
            get
            {
                return metrics;
            }
        }

        public ICollection<ITool> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// IsEnabled always reads true and assignments to it are ignored.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return true;
            }

            set
            {
            }
        }

        public FrameInfo Layout
        {
            get
            {
                return layout;
            }
        }

        /// <summary>
        /// Depth always reads 1 and assignments to it are ignored.
        /// </summary>
        public int Depth
        {
            get
            {
                return 1;
            }

            set
            {
            }
        }

        public event System.Action<IItemMirror, ICollection<IItemMirror>> CollectionChanging;

        public event System.Action<IItemMirror, ICollection<IItemMirror>> CollectionChanged;

        public event System.Action<IItemMirror> Updated;

        public event System.Action<IItemMirror> Refreshed;

        public event System.Action<IItemMirror> Validated;

        public event System.Action<IItemMirror> Invalidated;

        public event System.Action<IItemMirror> Reset;
    }
}
