/*
 * Builds a SpatialSource from each editor, reusing the single injected connector for every one.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SpatialSourceFactory : IParser
    {
        public SpatialSourceFactory(IConnector3 value) { connector = value; }
        public ISpatialSource Parse(IDocumentEditor editor) { return new SpatialSource(editor, connector); }
        private readonly IConnector3 connector;
    }
}
