/*
 * Creates a new SpatialStatus for each section, with every one sharing the single injected
 * document context.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SpatialStatusFactory : IMeasurer2
    {
        public SpatialStatusFactory(IDocumentContext value) { context = value; }
        public IBounds Measure(ISectionItem section) { return new SpatialStatus(section, context); }
        private readonly IDocumentContext context;
    }
}
