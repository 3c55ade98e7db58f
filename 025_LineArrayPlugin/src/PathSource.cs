using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace LineArrayPlugin
{
    internal class PathSource : SourceBase
    {
        public PathSource(IWorkspaceItem item)
        {
            Settings = new Vector32(item.Settings.qkau());
            Mode = new AxisVectors(item.Mode.elof.oela, item.Mode.eloh.oela, item.Mode.elog.oela);
            Appearance = new PathSource.PathSink();
        }

        /// <summary>
        /// Always returns a new empty list, so this source never draws anything and callers may
        /// change the list freely.
        /// </summary>
        public override List<GraphicsPath> GetSegments(double scale)
        {
            return new List<GraphicsPath>();
        }

        /// <summary>
        /// Only stores what it is given: Data is kept as set, Snapshot never changes after
        /// construction, and Changed is never raised here.
        /// </summary>
        private class PathSink : IPathSink
        {
            private PathState snapshot;
            private byte[] data;

            public PathSink()
            {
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
