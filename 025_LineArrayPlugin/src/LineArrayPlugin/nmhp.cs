namespace LineArrayPlugin
{
    /// <summary>
    /// The two corners of a section that its corners siwj (lower left) and siwk (upper right) do
    /// not name: the upper left (qhog) and the lower right (qhoh).
    /// </summary>
    internal static class nmhp
    {
        public static Point2D qhog(IBoundingBox section)
        {
            return new Point2D(section.siwj.X, section.siwk.Y);
        }

        public static Point2D qhoh(IBoundingBox section)
        {
            return new Point2D(section.siwk.X, section.siwj.Y);
        }
    }
}
