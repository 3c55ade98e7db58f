/*
 * Handles next and previous requests from a scroll selection control. Navigate first moves the
 * current page to the page holding the selected item and finds that item's index by name. It then
 * selects the neighbouring item on the same page, or switches one page and selects the first or
 * last item there. Direction, index, item and step live in fields that the helpers share, so the
 * helpers must run in Navigate's order.
 */
using System;
using System.Linq;
using Support;
using SupportUi;
using sui;

namespace LineArrayPlugin
{
    /// <summary>
    /// Moves the single selected item to the next or previous item, switching pages when needed.
    /// </summary>
    internal class PageItemNavigator
    {
        private readonly ItemsOnPageState itemsOnCurrentPage;
        private readonly PageNumberState currentPage;
        private readonly ItemSelector itemSelector;
        private readonly PageQuery queryPageOfItem;
        private int selectedIndex;
        private ProjectFile selectedItem;
        private bool movingBackward;
        private int step;

        public PageItemNavigator(ItemsOnPageState itemsOnCurrentPage, PageNumberState currentPage, ItemSelector itemSelector, PageQuery queryPageOfItem, ScrollSelectionControl scrollItemSelectionControl)
        {
            Guard.NotNull(itemsOnCurrentPage, "itemsOnCurrentPage");
            Guard.NotNull(currentPage, "currentPage");
            Guard.NotNull(itemSelector, "itemSelector");
            Guard.NotNull(queryPageOfItem, "queryPageOfItem");
            Guard.NotNull(scrollItemSelectionControl, "scrollItemSelectionControl");
            this.itemsOnCurrentPage = itemsOnCurrentPage;
            this.currentPage = currentPage;
            this.itemSelector = itemSelector;
            this.queryPageOfItem = queryPageOfItem;
            scrollItemSelectionControl.NextRequested += new Action(OnNextRequested);
            scrollItemSelectionControl.PreviousRequested += new Action(OnPreviousRequested);
        }

        private void OnNextRequested()
        {
            movingBackward = false;
            Navigate();
        }

        private void OnPreviousRequested()
        {
            movingBackward = true;
            Navigate();
        }

        private void Navigate()
        {
            // Nothing happens unless exactly one item is selected.
            if (HasNoSingleSelection())
            {
                return;
            }

            UpdatePageOfSelection();
            FindSelectedIndex();
            UpdateStep();
            if (CanMoveWithinPage())
            {
                MoveWithinPage();
                return;
            }

            if (CanMoveToOtherPage())
            {
                MoveToOtherPage();
            }
        }

        private bool HasNoSingleSelection()
        {
            return itemSelector.SelectedItems.Count() != 1;
        }

        private void UpdatePageOfSelection()
        {
            selectedItem = itemSelector.SelectedItems.First();
            // The selected item may sit on a page other than the one shown, so the page is set
            // first. The index search that follows reads the items of that page.
            int page = queryPageOfItem.GetPageOf(selectedItem);
            if (currentPage.CurrentPage != page)
            {
                currentPage.CurrentPage = page;
            }
        }

        private void FindSelectedIndex()
        {
            // Items are matched by Name, and the last match wins. If nothing matches,
            // selectedIndex keeps its value from the previous request.
            for (int i = 0; i < itemsOnCurrentPage.Items.Count(); i++)
            {
                if (selectedItem.Name == itemsOnCurrentPage.Items.ElementAt(i).Name)
                {
                    selectedIndex = i;
                }
            }
        }

        private void UpdateStep()
        {
            if (movingBackward)
            {
                step = -1;
                return;
            }

            step = 1;
        }

        private bool CanMoveWithinPage()
        {
            if (movingBackward)
            {
                return selectedIndex > 0;
            }

            // Going forward on a page of ten items from index 9 returns false, so a page switch is
            // tried.
            return selectedIndex < itemsOnCurrentPage.Items.Count() - 1;
        }

        private void MoveWithinPage()
        {
            itemSelector.Deselect(selectedItem);
            itemSelector.Select(itemsOnCurrentPage.Items.ElementAt(selectedIndex + step));
        }

        private bool CanMoveToOtherPage()
        {
            if (movingBackward)
            {
                // Pages are numbered from 1. Going forward on the last page changes nothing, and
                // the item stays selected.
                return currentPage.CurrentPage > 1;
            }

            return currentPage.CurrentPage < currentPage.PageCount;
        }

        private void MoveToOtherPage()
        {
            itemSelector.Deselect(selectedItem);
            currentPage.CurrentPage += step;
            // The item list is read after CurrentPage changes, so it must already hold the new
            // page's items. Going back from page 2 selects the last item of page 1.
            itemSelector.Select(itemsOnCurrentPage.Items.ElementAt(IndexOnNewPage()));
        }

        private int IndexOnNewPage()
        {
            if (movingBackward)
            {
                return itemsOnCurrentPage.Items.Count() - 1;
            }

            return 0;
        }
    }
}
