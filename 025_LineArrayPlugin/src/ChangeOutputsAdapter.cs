/*
 * Exported for MEF composition, it defers an output-count change rather than running it at once.
 * ApplyOutputChange opens the item through the injected opener and attaches the operation's
 * Execute to the Opened event of the returned object.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ChangeOutputsAdapter : IOutputChangeHandler
    {
        private readonly IOpener2 opener;

        public ChangeOutputsAdapter(IOpener2 opener)
        {
            this.opener = opener;
        }

        /// <summary>The operation runs each time the item's outputs are rebuilt.</summary>
        public void ApplyOutputChange(IWorkspaceItem item, S4.Plugin.VDSP.ChangeOutCountOp.IChangeOutputsOperation operation)
        {
            opener.Open(item).Opened += operation.Execute;
        }
    }
}
