/*
 * Declares view contracts for three system definition screens. Each screen exposes its root as an
 * untyped View object and raises parameterless events for user commands. It also takes child
 * filter and result views as plain objects to place in its own regions. Whatever drives a screen
 * subscribes to its events and pushes child views and enable states in; apart from the events,
 * nothing flows back.
 */
using S3.UserInterface.Controls;
using S3.UserInterface.Controls.Panes;
using System;

namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>
    /// Its members are the same as those of ISelectSystemDefinitionView below. A single bool call
    /// both enables and disables the use action.
    /// </summary>
    public interface IChangeSystemView
    {
        object View
        {
            get;
        }
        event Action CancelSelection;
        event Action UseSelectedItems;
        void EnableUseSelectedItems(bool enabled);
        void ShowSearchTermFilterView(object view);
        void ShowPrefilterView(object view);
        void ShowQueryResultView(object view);
        void ShowFlagFilterView(object view);
    }
    /// <summary>
    /// Enabling is split into paired parameterless methods here, so turning an action off needs the
    /// matching Disable call.
    /// </summary>
    public interface IManageSystemDefinitionsView
    {
        object View
        {
            get;
        }
        event Action RemoveSelectedItemsRequested;
        event Action ExportSelectedItemRequested;
        event Action CloseViewRequested;
        void ShowSearchTermFilterView(object view);
        void ShowManufacturerFilterView(object view);
        void ShowQueryResultsView(object view);
        void EnableRemovalOfSelectedItems();
        void DisableRemovalOfSelectedItems();
        void EnableExportOfSelectedItems();
        void DisableExportOfSelectedItems();
    }
    public interface ISelectSystemDefinitionView
    {
        object View
        {
            get;
        }
        event Action CancelSelection;
        event Action UseSelectedItems;
        void EnableUseSelectedItems(bool enabled);
        void ShowSearchTermFilterView(object view);
        void ShowPrefilterView(object view);
        void ShowQueryResultView(object view);
        void ShowFlagFilterView(object view);
    }
}
