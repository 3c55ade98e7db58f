namespace LineArrayPlugin
{
    /// <summary>
    /// One audience area of a zone's profile (a ProfileLine): a sloped strip across the zone from
    /// a start distance X at height Y to an end distance Rotation at height Scale. The zones read
    /// these to build outlines, triangles and marker points.
    /// </summary>
    internal partial interface IElement2
    {
        System.Guid Id { get; }

        FrameInfo Content { get; }

        /// <summary>The content key again (TileListModel's name).</summary>
        FrameInfo xpxm { get; }

        string Label { get; set; }

        /// <summary>
        /// Start distance along the zone.
        /// </summary>
        double X { get; set; }

        /// <summary>
        /// Height at the start.
        /// </summary>
        double Y { get; set; }

        /// <summary>
        /// End distance along the zone.
        /// </summary>
        double Rotation { get; set; }

        /// <summary>
        /// Height at the end.
        /// </summary>
        double Scale { get; set; }

        /// <summary>
        /// A locked area ends where the zone ends: the zone writes its depth into Rotation.
        /// </summary>
        bool IsLocked { get; }

        Alignment3 Alignment { get; set; }

        double Left { get; }

        double Top { get; }

        double Right { get; }

        double Bottom { get; }

        double MinX { get; }

        double MinY { get; }

        double MaxX { get; }

        double MaxY { get; }

        double Margin { get; }

        double Padding { get; }

        double Spacing { get; }

        double Baseline { get; }

        double Opacity { get; }

        /// <summary>
        /// The ear height above the floor; Alignment says which of the project's ear heights it
        /// follows (Left sitting, Center standing, Right custom).
        /// </summary>
        double Weight { get; set; }

        /// <summary>
        /// The height of the area at the model point (x, y).
        /// </summary>
        double Distance(double x, double y, bool clamp);

        bool Intersects(double x, double y, double tolerance);

        /// <summary>
        /// Follows the zone's new geometry.
        /// </summary>
        void Reflow();

        /// <summary>
        /// Writes the area under prefix (SoundSourceFactory.Create(store, prefix, zone) reads it).
        /// </summary>
        void Unassign(DataStore store, string prefix);

        void Flush();
    }
}
