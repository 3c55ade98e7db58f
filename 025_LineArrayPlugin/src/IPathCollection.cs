using System.Collections.Generic;

namespace LineArrayPlugin
{
    using BoundingBox = DefaultSolver;

    /// <summary>
    /// The sound paths of a line-array source for beam steering (PathCollection): the chains of
    /// boxes, the source's frame and turn axis, its layout settings, and turning it by an angle.
    /// </summary>
    internal interface IPathCollection
    {
        IList<IPath> Items { get; }

        /// <summary>
        /// The chains of joints: for every chain of Items, the box below its first one (the first
        /// box with a joint above it), where the chain has one.
        /// </summary>
        IList<IPath> Paths { get; }

        BoundingBox Clock { get; }

        IPosition Position { get; }

        IPathSettings Settings { get; }

        /// <summary>
        /// Turns the source by the angle about Position.
        /// </summary>
        void Advance(double angle);

        /// <summary>
        /// Rebuilds the source's boxes after a turn.
        /// </summary>
        void Reset();

        /// <summary>
        /// Rebuilds the source's boxes after its joints' angles were chosen (Reset).
        /// </summary>
        void Refresh();
    }
}
