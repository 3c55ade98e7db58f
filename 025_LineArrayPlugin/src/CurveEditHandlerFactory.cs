/*
 * Builds one curve edit handler for each connection passed in, wraps it in an OptimizerHandle with
 * 0 as its first argument, and shares a single selection collection across all of them.
 */
namespace LineArrayPlugin
{
    internal class CurveEditHandlerFactory : IAccumulator<IConnection>
    {
        private readonly IObjectCollection selection;

        public CurveEditHandlerFactory(IObjectCollection selectedObjects)
        {
            selection = selectedObjects;
        }

        public IHandlerBase Accumulate(IConnection soundSource)
        {
            return new OptimizerHandle(0, new CurveEditHandler(soundSource, selection));
        }
    }
}
