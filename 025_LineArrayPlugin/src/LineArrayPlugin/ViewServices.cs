using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// A projection plane that follows an item (a tilted or shifted plane of a source) and is
    /// released with it.
    /// </summary>
    internal interface IProjectionBinding : PlaneBase
    {
    }

    /// <summary>The presenter of one input filter's settings: its view, released with it.</summary>
    public interface IFilterSelectionPresenter : IDisposable
    {
        object View { get; }
    }

    /// <summary>The undo of edits to an audience area's profile.</summary>
    internal interface IHistory
    {
        void Undo(IEditableItem item);
    }

    /// <summary>Gives the list of content items (the crossing areas) a container shows.</summary>
    internal interface IConnector2
    {
        IItemCollection Connect(IItemContainer container);
    }

    /// <summary>A list of content items that tells when items join or leave it.</summary>
    internal interface IItemCollection : IDisposable
    {
        IEnumerable<IContentItem> Items { get; }

        event Action<IEnumerable<IContentItem>> Added;

        event Action<IEnumerable<IContentItem>> Removed;
    }

    /// <summary>
    /// Turns pointer moves of a drag into moves in space: SetAnchor notes where the drag started,
    /// and each GetOffsetFromAnchor gives the move in space since the last call (the pointer is
    /// taken from the dragged node's frame into the view, and from the view's plane into space).
    /// </summary>
    internal class PointOffsetCalculator
    {
        private readonly ParentPosition position;
        private readonly IExtentSource plane;
        private Point2D anchor;

        public PointOffsetCalculator(ParentPosition position, IExtentSource plane)
        {
            this.position = position;
            this.plane = plane;
        }

        public void SetAnchor(Point2D location)
        {
            anchor = position.ToParent(location);
        }

        public IPosition GetOffsetFromAnchor(Point2D location)
        {
            Point2D current = position.ToParent(location);
            IPosition offset = plane.Extent.ToWorld(current) - plane.Extent.ToWorld(anchor);
            anchor = current;
            return offset;
        }
    }

    /// <summary>
    /// Which coordinate guides of an audience area are shown (the area's presenter sets them, its
    /// reference-point measurement draws them); each flag raises its own event when it changes.
    /// </summary>
    internal interface IFlagSet2
    {
        bool IsVisible { get; set; }

        bool IsEnabled { get; set; }

        bool IsSelected { get; set; }

        bool IsLocked { get; set; }

        bool IsHidden { get; set; }

        bool IsGrouped { get; set; }

        bool IsReadOnly { get; set; }

        bool IsDirty { get; set; }

        bool IsPinned { get; set; }

        bool IsExpanded { get; set; }

        event Action Shown;

        event Action Hidden;

        event Action Locked;

        event Action Unlocked;

        event Action Selected;

        event Action Deselected;

        event Action Grouped;

        event Action Ungrouped;

        event Action Cleaned;

        event Action Dirtied;
    }

    /// <summary>Gives the guide flags of an audience area: the same set for the same area.</summary>
    internal interface IFlagSetFactory
    {
        IFlagSet2 Create(IEditableItem area);
    }

    [Export]
    internal class FlagSetFactory : IFlagSetFactory
    {
        private readonly Dictionary<IEditableItem, IFlagSet2> sets = new Dictionary<IEditableItem, IFlagSet2>();

        public IFlagSet2 Create(IEditableItem area)
        {
            IFlagSet2 set;
            if (!sets.TryGetValue(area, out set))
            {
                set = new FlagSet();
                sets.Add(area, set);
            }

            return set;
        }

        private class FlagSet : IFlagSet2
        {
            private readonly bool[] flags = new bool[10];

            public event Action Shown;

            public event Action Hidden;

            public event Action Locked;

            public event Action Unlocked;

            public event Action Selected;

            public event Action Deselected;

            public event Action Grouped;

            public event Action Ungrouped;

            public event Action Cleaned;

            public event Action Dirtied;

            public bool IsVisible { get => flags[0]; set => Set(0, value, Shown); }

            public bool IsHidden { get => flags[1]; set => Set(1, value, Hidden); }

            public bool IsLocked { get => flags[2]; set => Set(2, value, Locked); }

            public bool IsEnabled { get => flags[3]; set => Set(3, value, Unlocked); }

            public bool IsSelected { get => flags[4]; set => Set(4, value, Selected); }

            public bool IsReadOnly { get => flags[5]; set => Set(5, value, Deselected); }

            public bool IsGrouped { get => flags[6]; set => Set(6, value, Grouped); }

            public bool IsPinned { get => flags[7]; set => Set(7, value, Ungrouped); }

            public bool IsExpanded { get => flags[8]; set => Set(8, value, Cleaned); }

            public bool IsDirty { get => flags[9]; set => Set(9, value, Dirtied); }

            private void Set(int index, bool value, Action changed)
            {
                if (flags[index] == value)
                {
                    return;
                }

                flags[index] = value;
                EventHelper.Raise(changed);
            }
        }
    }
}
