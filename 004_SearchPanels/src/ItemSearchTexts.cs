/*
 * Plain holder for the key and label texts handed to ItemSearchPanel's constructor.
 */
namespace SearchPanels
{
    public struct ItemSearchTexts
    {
        public string Key { get; set; }

        public string SearchLabelText { get; set; }

        public string ItemsLabelText { get; set; }

        public string PrefilterLabelText { get; set; }
    }
}
