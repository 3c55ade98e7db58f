/*
 * Exported IOperationFactory that holds a section source, a view factory and an IPositioned, and
 * builds a new ActiveSourcesMover from them on each CreateOperation. Each mover gets its own view,
 * but all share the same section source and move deltas, so distance and angle carry over between
 * operations.
 */
namespace LineArrayPlugin
{
    using Geometry;

    using System.ComponentModel.Composition;

    [Export]
    internal class ActiveSourcesMoverFactory : IOperationFactory
    {
        private readonly ISectionSource activeSoundSources;

        private readonly IMoveSourcesViewFactory moveActiveSourcesViewFactory;

        private readonly IPositioned moveDeltas;

        public ActiveSourcesMoverFactory(ISectionSource activeSoundSources, IMoveSourcesViewFactory moveActiveSourcesViewFactory, IPositioned moveDeltas)
        {
            this.activeSoundSources = activeSoundSources;
            this.moveActiveSourcesViewFactory = moveActiveSourcesViewFactory;
            this.moveDeltas = moveDeltas;
        }

        public IOperation CreateOperation()
        {
            return new ActiveSourcesMover(this.activeSoundSources, this.moveActiveSourcesViewFactory, this.moveDeltas);
        }
    }
}
