// App.Listing's factories registered under the search dialogs' service names (sui).
namespace suw
{
    internal class ServiceNineteenImpl : App.Listing.ResultsViewFactory, sui.IServiceNineteen
    {
        public ServiceNineteenImpl(Shared.ResultsFactory2 resultsFactory)
            : base(resultsFactory)
        {
        }
    }

    internal class ServiceTwentyImpl : App.Listing.ResultSetFactory, sui.IServiceTwenty
    {
        public ServiceTwentyImpl(App.Listing.ILocalServer localServer, App.Listing.IQueryObjectFactory queryObjectFactory, Shared.ResultsFactory resultsFactory)
            : base(localServer, queryObjectFactory, resultsFactory)
        {
        }
    }

    internal class ServiceTwentyOneImpl : App.Listing.SortedQueryFactory, sui.IServiceTwentyOne
    {
    }

    internal class ServiceTwentyTwoImpl : App.Listing.QueryStateFactory, sui.IServiceTwentyTwo
    {
        public ServiceTwentyTwoImpl(Support.IServiceNine paginationBinder, Shared.ItemPanelsFactory itemPanelsFactory, App.Listing.IItemPanelControllerFactory itemPanelControllerFactory, Shared.ItemPanelPropertyProvider propertyProvider)
            : base(paginationBinder, itemPanelsFactory, itemPanelControllerFactory, propertyProvider)
        {
        }
    }
}
