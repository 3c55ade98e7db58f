using System;
using System.Collections.Generic;
using Geometry;

namespace ReportFactoryBase
{
    /// <summary>
    /// The side view's edit mode: whether a receiver or an audience area is being inserted (each
    /// change raises its event) or an existing item is being chosen, and the items chosen.
    /// </summary>
    internal class ViewStateImpl : ViewState
    {
        private readonly List<object> selected = new List<object>();
        private bool insertingReceiver;
        private bool insertingAudienceArea;

        public event Action InsertReceiverChanged;

        public event Action InsertAudienceAreaChanged;

        public bool IsInsertingReceiver
        {
            get => insertingReceiver;
            set
            {
                if (insertingReceiver == value)
                {
                    return;
                }

                insertingReceiver = value;
                InsertReceiverChanged?.Invoke();
            }
        }

        public bool IsInsertingAudienceArea
        {
            get => insertingAudienceArea;
            set
            {
                if (insertingAudienceArea == value)
                {
                    return;
                }

                insertingAudienceArea = value;
                InsertAudienceAreaChanged?.Invoke();
            }
        }

        public bool IsSelectingExisting { get; set; }

        public IList<object> SelectedItems => selected;

        public IEnumerable<object> GetSelectedItems() => selected.ToArray();
    }
}
