using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Provides the coordinate frame spanned by the start and the end of a section.
    /// </summary>
    internal class ModelSource : IExtentSource
    {
        /// <summary>
        /// The frame is computed once here from the section's start and end. Later changes to the
        /// section are not followed.
        /// </summary>
        public ModelSource(ISectionItem section)
        {
            var plane = new Plane3D(Point3D.Origin(), section.Start, section.End);
            extent = new CoordinateFrame(plane, Point3D.Origin(), new Point3D(section.Start), new Point3D(section.End));
        }

        public CoordinateFrame Extent => extent;

        public event Action Resized;

        private readonly CoordinateFrame extent;
    }
}
