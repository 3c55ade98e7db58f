namespace App.Listing
{
    /// <summary>
    /// One item of the listing as the local server returns it; selections compare items by Id.
    /// </summary>
    public class ListItem
    {
        public string Id { get; set; }
    }
}
