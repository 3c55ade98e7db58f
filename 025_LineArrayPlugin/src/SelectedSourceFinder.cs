/*
 * Finds the first section item whose payload is the currently selected object, in the Try pattern:
 * the out value is that item or null, and the result says whether one was found. Both dependencies
 * are checked for null at construction.
 */
using System.Linq;

namespace LineArrayPlugin
{
    class SelectedSourceFinder : ITryParser
    {
        private readonly IObjectCollection selectedObject;
        private readonly IItemCollection2<ISectionItem> soundSourceCollection;

        public SelectedSourceFinder(IObjectCollection selectedObject, IItemCollection2<ISectionItem> soundSourceCollection)
        {
            Guard.NotNull(selectedObject, nameof(selectedObject));
            Guard.NotNull(soundSourceCollection, nameof(soundSourceCollection));

            this.selectedObject = selectedObject;
            this.soundSourceCollection = soundSourceCollection;
        }

        public bool TryFindSelected(out ISectionItem source)
        {
            source = soundSourceCollection.Items.FirstOrDefault(IsSelected);
            return source != null;
        }

        private bool IsSelected(ISectionItem source)
        {
            return source.Payload == selectedObject.Value;
        }
    }
}
