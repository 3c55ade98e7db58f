/*
 * Exposes a level view's y-axis minimum and maximum as a range. The values are read live on every
 * access, so they follow later axis changes.
 */
namespace LineArrayPlugin
{
    internal class LevelRangeQuery : IRangeValue
    {
        private readonly LevelView levelView;

        public LevelRangeQuery(LevelView view)
        {
            levelView = view;
        }

        public double Min => levelView.YAxis.Minimum;

        public double Max => levelView.YAxis.Maximum;
    }
}
