/*
 * Creates one PageItemNavigator per call. The navigator subscribes to the scroll control's events
 * in its constructor, so the control's handlers keep it alive without the caller holding it.
 */
using System.ComponentModel.Composition;
using Support;
using SupportUi;
using sui;

namespace LineArrayPlugin
{
    [Export]
    internal class PageItemNavigatorFactory : IRowFactory
    {
        public PageItemNavigator CreateRow(ItemsOnPageState itemsOnCurrentPage, PageNumberState currentPage, ItemSelector itemSelector, PageQuery queryPageOfItem, ScrollSelectionControl scrollItemSelectionControl)
        {
            return new PageItemNavigator(itemsOnCurrentPage, currentPage, itemSelector, queryPageOfItem, scrollItemSelectionControl);
        }
    }
}
