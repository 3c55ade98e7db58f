using System;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// The side view's editing modes as the toolbar sets them: inserting a receiver, inserting an
    /// audience area, selecting an existing array. Each insert flag raises its event when it
    /// changes; GetSelectedItems gives what the view has selected.
    /// </summary>
    public interface ViewState
    {
        event Action InsertReceiverChanged;

        event Action InsertAudienceAreaChanged;

        bool IsInsertingReceiver { get; set; }

        bool IsInsertingAudienceArea { get; set; }

        bool IsSelectingExisting { get; set; }

        IEnumerable<object> GetSelectedItems();
    }
}
