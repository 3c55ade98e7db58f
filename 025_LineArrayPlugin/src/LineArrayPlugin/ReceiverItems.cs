using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LineArrayPlugin
{
    /// <summary>
    /// A receiver as a list entry: its label, where it stands and its number; raises
    /// PropertyChanged when the label or place changes.
    /// </summary>
    internal interface IReceiverItem : INotifyPropertyChanged
    {
        string Label { get; }

        IPosition Location { get; }

        int Index { get; }
    }

    /// <summary>
    /// The receivers to choose from, in label order, and which one is chosen.
    /// </summary>
    internal interface IReceiverSelector
    {
        IList<IReceiverItem> Receivers { get; }

        /// <summary>
        /// The position of the chosen receiver in Receivers, -1 for none.
        /// </summary>
        int SelectedIndex { get; set; }

        event Action<IList<IReceiverItem>> ReceiversAdded;

        event Action ListChanged;

        event Action<IList<IReceiverItem>> ReceiversRemoved;

        event Action SelectionChanged;

        void Detach();
    }
}
