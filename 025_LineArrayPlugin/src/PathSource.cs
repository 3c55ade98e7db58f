/*
 * A source built from a workspace item that keeps only the item's point and axis vectors. Its
 * drawing queries return empty lists, its progress and depth are zero, its owner and surface are
 * null, and it is never ready. The only state it carries is a private sink whose snapshot is read
 * through Timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace LineArrayPlugin
{
    internal class PathSource : SourceBase
    {
        public PathSource(IWorkspaceItem item)
        {
            // Settings supplies the X, Y and Z that GetItems returns as the source's single point.
            Settings = new Vector32(item.Settings.qkau());
            Mode = new AxisVectors(item.Mode.elof.oela, item.Mode.eloh.oela, item.Mode.elog.oela);
            // Appearance must stay a PathSink, because Timer casts it back and any other sink
            // would throw InvalidCastException there.
            Appearance = new PathSource.PathSink();
        }

        public override List<GraphicsPath> GetSegments(double scale)
        {
            return new List<GraphicsPath>();
        }

        // The source only stands where the item stood, aimed as it was: it has no boxes, no
        // signal network and no results, so it draws nothing, is never ready to be calculated and
        // has nothing to hover, export or reset.

        public override bool IsReady => false;

        public override double Progress => 0.0;

        public override double Depth => 0.0;

        public override IFlowGroup Owner3 => null;

        public override IDocumentSession Surface => null;

        public override PathState Timer => ((PathSink)Appearance).Snapshot;

        public override List<GraphicsPath> GetPaths(double angle, double radius)
        {
            return new List<GraphicsPath>();
        }

        public override List<GraphicsPath> GetRegions(double angle, double radius)
        {
            return new List<GraphicsPath>();
        }

        /// <summary>Its one point: where it stands.</summary>
        public override IEnumerable<IPosition> GetItems()
        {
            return new[] { new IPosition(Settings.X, Settings.Y, Settings.Z) };
        }

        public override object Clone()
        {
            // The clone goes through the constructor, so it takes this source's Settings and Mode
            // but gets a new PathSink with a fresh PathState. Neither the snapshot nor Data
            // carries over.
            return new PathSource(this);
        }

        public override object Clone2()
        {
            return Clone();
        }

        public override void Move(System.Drawing.PointF point)
        {
        }

        public override void Select(ChainConfig config)
        {
        }

        public override void Reset()
        {
        }

        private class PathSink : IPathSink
        {
            private PathState snapshot;
            private byte[] data;

            public PathSink()
            {
                // Each sink starts with its own PathState, and only this constructor sets it, so
                // Timer never returns null.
                Snapshot = new PathState();
            }

            public PathState Snapshot
            {
                get
                {
                    return snapshot;
                }
                private set
                {
                    snapshot = value;
                }
            }

            /// <summary>
            /// Data is null until something assigns it.
            /// </summary>
            public byte[] Data
            {
                get
                {
                    return data;
                }
                set
                {
                    data = value;
                }
            }

            public event Action Changed;
        }
    }
}
