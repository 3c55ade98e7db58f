using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A sound source's child edit node in the side view: it sits at the source's origin as the
    /// view shows it (following the source's moves and the view's resizes) on the given layer,
    /// and holds the rotate tools the edit session extends it with.
    /// </summary>
    internal class ChildEditBranch : IBranch
    {
        FrameInfo IItemMirror.Surface => Origin;

        FrameInfo IItemMirror.Key => Origin;

        ParentPosition IItemMirror.ifsj => Handles;

        ICollection<IItemMirror> IItemMirror.ifsk => Children;

        event Action<IItemMirror> IItemMirror.qekf
        {
            add { PositionChanged += value; }
            remove { PositionChanged -= value; }
        }

        private readonly IPathContext context;
        private readonly IExtentSource focus;
        private readonly ParentPosition handles = new ParentPosition();
        private readonly List<ITool> tools = new List<ITool>();
        private readonly FrameInfo origin = new FrameInfo();

        public ChildEditBranch(IPathContext context, int depth, IExtentSource focus)
        {
            this.context = context;
            this.focus = focus;
            Depth = depth;
            UpdateOrigin();
            context.Changed += UpdateOrigin;
            focus.Resized += UpdateOrigin;
        }

        /// <summary>Each call returns a new empty list: the branch has tools, no child nodes.</summary>
        public ICollection<IItemMirror> Children => new List<IItemMirror>();

        public ParentPosition Handles => handles;

        public ICollection<ITool> Tools => tools;

        public FrameInfo Origin => origin;

        public int Depth { get; private set; }

        public event Action<IItemMirror> PositionChanged;

        public event Action<IItemMirror> ModeChanged;

        public void Extend(ITool tool)
        {
            tools.Add(tool);
            EventHelper.Raise<IItemMirror>(ModeChanged, this);
        }

        public void Retract(ITool tool)
        {
            if (tools.Remove(tool))
            {
                EventHelper.Raise<IItemMirror>(ModeChanged, this);
            }
        }

        public void Dispose()
        {
            context.Changed -= UpdateOrigin;
            focus.Resized -= UpdateOrigin;
            tools.Clear();
        }

        private void UpdateOrigin()
        {
            handles.Placement.Offset = focus.Extent.Map(context.ToGlobal(IPosition.Origin()));
            EventHelper.Raise<IItemMirror>(PositionChanged, this);
        }
    }

    /// <summary>Makes a sound source's child edit node on the side view's plane.</summary>
    internal class ChildEditBranchFactory : IBranchFactory
    {
        private readonly IExtentSource focus;

        public ChildEditBranchFactory(IExtentSource focus)
        {
            this.focus = focus;
        }

        public IBranch CreateBranch(IPathContext context, int index)
        {
            return new ChildEditBranch(context, index, focus);
        }
    }
}
