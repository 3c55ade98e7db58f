/*
 * Holds a fixed snapshot of a quality mode, a width and a height, which are set once in the
 * constructor and can only be read afterwards.
 */
namespace LineArrayPlugin
{
    internal class ProjectedCurveState : IOptionsSource
    {
        private Quality2 mode;
        private int width;
        private int height;

        internal ProjectedCurveState(Quality2 quality, int curveWidth, int curveHeight)
        {
            mode = quality;
            width = curveWidth;
            height = curveHeight;
        }

        public Quality2 Mode => mode;

        public int Width => width;

        public int Height => height;
    }
}
