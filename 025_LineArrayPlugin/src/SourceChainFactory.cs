/*
 * Exported composition part whose Locate returns a new SceneController for each workspace item,
 * all sharing the one connector given to the constructor.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal class SourceChainFactory : ILocator
    {
        private readonly IConnector3 connector;

        public SourceChainFactory(IConnector3 connector)
        {
            this.connector = connector;
        }

        public IDocumentView Locate(IWorkspaceItem item)
        {
            return new SceneController(item, this.connector);
        }
    }
}
