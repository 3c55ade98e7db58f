/*
 * Adds no members of its own; all behaviour comes from SceneController through the base
 * constructor.
 */
using System;

namespace LineArrayPlugin
{
    internal class SpatialSource : SceneController, ISpatialSource, IDocumentView, ISectionItem, IPayloadHolder, IKeyed, IDisposable
    {
        public SpatialSource(IWorkspaceItem item, IConnector3 connector) : base(item, connector) { }
    }
}
