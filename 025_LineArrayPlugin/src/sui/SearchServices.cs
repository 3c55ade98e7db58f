// The listing factories of the search dialogs under the names the registrar gives them: each is
// one of App.Listing's factories, which the Support controller factories build their parts with.
namespace sui
{
    /// <summary>Binds the search box (ServiceSevenImpl's search text binding).</summary>
    internal interface IServiceNineteen : App.Listing.ISearchTextBinderFactory
    {
    }

    /// <summary>Makes the prefilter's flags view model (ServiceEightImpl).</summary>
    internal interface IServiceTwenty : App.Listing.IFlagsViewModelFactory
    {
    }

    /// <summary>Keeps a flag filter's check box and its flags in step (ServiceElevenImpl).</summary>
    internal interface IServiceTwentyOne : App.Listing.IFilterControllerFactory
    {
    }

    /// <summary>Makes the result list of a search (ServiceTenImpl).</summary>
    internal interface IServiceTwentyTwo : App.Listing.IItemListingFactory
    {
    }
}
