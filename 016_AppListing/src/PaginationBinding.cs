/*
 * Binds a pagination model to a pagination control in both directions: the control's page
 * selection writes the model's current page, and the model's page and page-size events update the
 * control. The constructor copies page size and current page into the control before subscribing,
 * so the control starts out matching the model.
 */
namespace App.Listing
{

    using Shared;
    
    
    internal class PaginationBinding : IPaginationViewProvider
    {
        private readonly IPagination model;
        private readonly PaginationControl view;

        public PaginationBinding(IPagination model, PaginationViewFactory viewFactory)
        {
            Guard.RequireNotNull(model, "model");
            Guard.RequireNotNull(viewFactory, "viewFactory");
            
            this.model = model;
            view = viewFactory.CreateView();
            view.SetItemsPerPage(this.model.ItemsPerPage);
            view.CurrentPage = this.model.CurrentPage;

            this.model.PageChanged += UpdateViewPage;
            this.model.ItemsPerPageChanged += UpdateViewPageSize;
            view.PageSelected += OnPageSelected;
        }

        /// <summary>
        /// The control's element, exposed untyped; the panels presenter places it in its panel
        /// view.
        /// </summary>
        public object PaginationView
        {
            get { return view.Element; }
        }

        private void OnPageSelected(int page)
        {
            model.CurrentPage = page;
        }

        private void UpdateViewPage()
        {
            view.CurrentPage = model.CurrentPage;
        }

        private void UpdateViewPageSize()
        {
            view.SetItemsPerPage(model.ItemsPerPage);
        }
    }
}
