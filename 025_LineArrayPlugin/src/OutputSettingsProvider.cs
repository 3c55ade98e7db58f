/*
 * Exported through MEF, this class returns the Output of the item payload's Surface; the payload
 * must be an IWorkspaceItem.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class OutputSettingsProvider : IMeshBuilder
    {
        public OutputElement GetSourceElement( ISectionItem source )
        {
            return ( (IWorkspaceItem)source.Payload ).Surface.Output;
        }
    }
}
