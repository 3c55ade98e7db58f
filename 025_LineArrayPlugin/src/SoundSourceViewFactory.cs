using System.ComponentModel.Composition;
using S4;

namespace LineArrayPlugin
{
    [Export(typeof(IHandlerResolver))]
    internal class SoundSourceViewFactory : IHandlerResolver
    {
        public IItemSelector Resolve(IDocumentEditor editor)
        {
            // Builds a selector over the editor's Context, backed by a SpeakerAdapter for the same
            // editor.
            var loadContext = new SpeakerAdapter(editor);
            var loadedProject = new InputConfigurationSelector(editor.Context, loadContext);
            return loadedProject;
        }
    }
}
