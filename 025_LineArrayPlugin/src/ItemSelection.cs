/*
 * Pairs a chosen project file with a flag. CreateSoundSourceController sets the flag from the
 * loudspeaker filter, and SystemDefinitionLoader uses it to choose between inserting an element
 * and creating a source.
 */
namespace LineArrayPlugin
{
    internal class ItemSelection : IEntry
    {
        private readonly ProjectFile item;
        private readonly bool isValid;

        public ItemSelection(ProjectFile item, bool isValid)
        {
            Guard.NotNull((object)item, "item");
            this.item = item;
            this.isValid = isValid;
        }

        public ProjectFile Key
        {
            get { return item; }
        }

        public bool IsValid
        {
            get { return isValid; }
        }
    }
}
