/*
 * Mirrors the search text between the model and a text control. Edits in the control are written
 * to the model, model changes are written to the control, and the constructor copies the model's
 * current text into the control once both handlers are attached.
 */
namespace App.Listing
{

    using Shared;
    
    
    internal class SearchTextBinding : ISearchTextViewProvider
    {

        private readonly ISearchText model;
        private readonly SearchTextControl view;

        public SearchTextBinding(ISearchText model, SearchTextControl view)
        {
            Guard.RequireNotNull(model, "model");
            Guard.RequireNotNull(view, "view");

            this.model = model;
            this.view = view;

            this.view.TextChanged += UpdateModel;
            this.model.SearchTextChanged += UpdateView;

            UpdateView();
        }

        public object SearchTextView
        {
            get { return view.Element; }
        }

        private void UpdateView()
        {
            var text = model.SearchText;
            view.Text = text;
        }

        private void UpdateModel()
        {
            var text = view.Text;
            model.SearchText = text;
        }
    }
}
