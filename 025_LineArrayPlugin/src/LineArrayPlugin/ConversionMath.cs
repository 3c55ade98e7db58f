namespace LineArrayPlugin
{
    /// <summary>
    /// The project's coordinate origin: model coordinates are shown relative to it. To...
    /// subtracts the origin (model to display), From... adds it back. One origin for the whole
    /// program; setting it raises OriginChanged. A class with static members (not a static class),
    /// so other names for it can derive.
    /// </summary>
    internal class ConversionMath
    {
        private static double originX;
        private static double originY;
        private static System.Action originChanged;

        protected ConversionMath()
        {
        }

        public static double OriginX => originX;

        public static double OriginY => originY;

        public static event System.Action OriginChanged
        {
            add { originChanged += value; }
            remove { originChanged -= value; }
        }

        public static event System.Action lgbe
        {
            add { originChanged += value; }
            remove { originChanged -= value; }
        }

        /// <summary>
        /// Moves the origin; an unchanged origin raises nothing.
        /// </summary>
        public static void SetOrigin(double x, double y)
        {
            if (x == originX && y == originY)
            {
                return;
            }
            originX = x;
            originY = y;
            originChanged?.Invoke();
        }

        public static double ToDisplayX(double x) => x - originX;

        public static double ToDisplayY(double y) => y - originY;

        public static double FromDisplayX(double x) => x + originX;

        public static double FromDisplayY(double y) => y + originY;

        public static double ToWorldX(double x) => ToDisplayX(x);

        public static double ToWorldY(double y) => ToDisplayY(y);
    }
}
