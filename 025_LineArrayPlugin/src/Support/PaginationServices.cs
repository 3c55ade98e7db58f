namespace Support
{
    /// <summary>Binds a search's pagination to its view (App.Listing's pagination binder).</summary>
    internal interface IServiceNine : App.Listing.IPaginationBinder
    {
    }

    internal class ServiceNineImpl : App.Listing.ChangeTrackerFactory, IServiceNine
    {
        public ServiceNineImpl(Shared.PaginationViewFactory paginationViewFactory)
            : base(paginationViewFactory)
        {
        }
    }
}
