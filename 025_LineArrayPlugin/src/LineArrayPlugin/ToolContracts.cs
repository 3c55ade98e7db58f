using System;

namespace LineArrayPlugin
{
    /// <summary>Puts a dragged sound source at a position (by snapping it, or by stacking it).</summary>
    internal interface IApplier2
    {
        void Apply(IPosition position);
    }

    /// <summary>Makes the stacking applier of a dragged source among the others.</summary>
    internal interface IApplierBuilder
    {
        IApplier2 Create(ISectionItem source, IItemCollection2<ISectionItem> allSources, IFormattingFactory boundingBoxFactory, IScalerProvider heightAdjustmentProvider);
    }

    /// <summary>A part that finishes its set-up once every item is made (run by ItemInitializer).</summary>
    internal interface IFinalizer2
    {
        void Finish();
    }

    /// <summary>Prepares what a view edits before it shows it.</summary>
    internal interface IPrepare2
    {
        void Prepare();
    }

    /// <summary>
    /// A source's orientation as the splay box reads it: the rotation (axis and angle) it stands
    /// for.
    /// </summary>
    internal class Rotation2
    {
        public Rotation2(AxisAngle rotation)
        {
            Rotation = rotation;
        }

        public AxisAngle Rotation { get; }
    }
}

namespace Geometry
{
    /// <summary>
    /// The filter export dialog: it hosts the value control (SetMainControl) and, when offered,
    /// the option control (SetOptionControl); UnitValue and Index are its edited fields
    /// (UnitChanged, IndexChanged when the user edits them), Accepted / Cancelled end it.
    /// </summary>
    public interface IBeamView
    {
        event Action Accepted;

        event Action Cancelled;

        event Action UnitChanged;

        event Action IndexChanged;

        double UnitValue { get; set; }

        int Index { get; set; }

        void SetMainControl(object control);

        void SetOptionControl(object control);

        void Show();

        void Close();
    }
}

namespace LineArrayPlugin
{
    /// <summary>Builds a new background-image skin (when the selected item has none yet).</summary>
    internal interface IBuilderFactory
    {
        ISkin Build();
    }

    /// <summary>
    /// The store a rigging layout keeps its computed state in (held by the layouts, not called
    /// through this name).
    /// </summary>
    internal interface IPersistence
    {
    }

    /// <summary>
    /// Keeps a grid's range in step with the view (held by the grid binder, not called through
    /// this name).
    /// </summary>
    internal interface IGridRangeSync
    {
    }
}
