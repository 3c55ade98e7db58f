using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A sound source's acoustic data as the loudspeaker data engine holds it: its boxes, listed
    /// as groups (rows) of boxes (columns), and the response of each box at a receiver. This base
    /// holds no boxes; the system definitions (LoudspeakerDefinition, ClusterDefinition,
    /// LinearrayDefinition) derive from PointSourceDefinition, which fills them in.
    /// </summary>
    internal abstract class IPathSink
    {
        protected IPathSink()
        {
            Model = new PatchFactory(new PathState());
        }

        /// <summary>Makes the patches that place the source, and holds its model items.</summary>
        public PatchFactory Model { get; protected set; }

        public PatchFactory Document => Model;

        /// <summary>Where the engine has the source: the state its model's patches change.</summary>
        public PathState qaon => Model.State;

        /// <summary>
        /// The source's configuration as the engine writes it out: its configuration data, then
        /// the filter set in each box's slot (PathState.WriteConfiguration).
        /// </summary>
        public byte[] qaom => qaon.WriteConfiguration();

        /// <summary>The groups of boxes (GetPaths).</summary>
        public IList<IList<IPathItem>> xfhu()
        {
            return GetPaths();
        }

        /// <summary>Raised when the boxes or their placement change.</summary>
        public event Action Changed;

        /// <summary>
        /// The groups of boxes; the row and column of a box in this list name it in xfie.
        /// </summary>
        public virtual IList<IList<IPathItem>> GetPaths()
        {
            return new List<IList<IPathItem>>();
        }

        /// <summary>
        /// The response of the box in the given row and column at the location (metres, in the
        /// engine's frame), and the time the sound takes to reach it (seconds). This base holds
        /// no box, so every row is out of range.
        /// </summary>
        public virtual void xfie(int row, int column, IEdgeRef location, IPathRef atmosphere, bool flag, BandSet bands, out IResult response, out double travelTime)
        {
            throw new ArgumentOutOfRangeException(nameof(row), row, "The source holds no boxes.");
        }

        /// <summary>
        /// What the boxes in the given row and columns make of the input at 1 m on their axes:
        /// the first box's output, the output of all of them summed in power, and the lowest and
        /// highest level of that sum (dB). This base holds no box, so every row is out of range.
        /// </summary>
        public virtual void xfig(int row, int[] columns, bool flag, BandSet bands, ISegment input, out IPathPair first, out IPathPair output, out double lowest, out double highest)
        {
            throw new ArgumentOutOfRangeException(nameof(row), row, "The source holds no boxes.");
        }

        /// <summary>A copy that evaluates like this one, without this one's Changed subscribers.</summary>
        public virtual IPathSink Clone()
        {
            var copy = (IPathSink)MemberwiseClone();
            copy.Changed = null;
            return copy;
        }

        protected void RaiseChanged()
        {
            EventHelper.Raise(Changed);
        }
    }
}
