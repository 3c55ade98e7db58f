/*
 * Creates a new range query for each level view passed in.
 */
namespace LineArrayPlugin
{
    internal class LevelRangeQueryFactory : IRangeProvider
    {
        public IRangeValue GetRange(LevelView levelView)
        {
            return new LevelRangeQuery(levelView);
        }
    }
}
