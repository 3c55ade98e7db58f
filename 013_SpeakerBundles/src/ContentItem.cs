namespace SpeakerBundles
{
    using System.Collections.Generic;

    /// <summary>
    /// An item of the library: its data type (prbn), its metadata (prbv) and its payload (prbm);
    /// as an item of the listing, selections compare it by Id. 025's ProjectFile is this item.
    /// </summary>
    public class ContentItem : App.Listing.ListItem
    {
        public ContentItem(DataTypeKey type, IDictionary<string, string> metadata, object payload)
        {
            this.prbn = type;
            this.prbv = metadata;
            this.prbm = payload;
        }

        public DataTypeKey prbn { get; }

        public IDictionary<string, string> prbv { get; }

        public object prbm { get; }
    }
}
