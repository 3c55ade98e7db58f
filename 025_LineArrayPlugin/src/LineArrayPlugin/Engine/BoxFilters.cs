using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The slot of a box's input filter in a source's engine state: the box's group (Row) and
    /// its place in the group (Column), as IPathSink.GetPaths lists it.
    /// </summary>
    internal sealed class eutx : IEquatable<eutx>
    {
        public eutx(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }

        public bool Equals(eutx other)
        {
            return other != null && other.Row == Row && other.Column == Column;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as eutx);
        }

        public override int GetHashCode()
        {
            return Row * 397 ^ Column;
        }
    }

    /// <summary>The change that sets a filter in a box's slot (PathState.SetFilter).</summary>
    internal class euwm : FilterPatch
    {
        public euwm(FilterState filter, eutx slot)
            : base(state => state.SetFilter(slot, filter))
        {
        }
    }

    /// <summary>
    /// A filter's transfer function as the engine takes it (FilterState.vysm.ekjn): its spectrum
    /// over a band set (dadq), set from a magnitude and a phase per band (xjzt).
    /// </summary>
    internal class laqx
    {
        public laqx()
        {
            dadq = new SpectralTransform(null);
        }

        public SpectralTransform dadq { get; }
    }
}
