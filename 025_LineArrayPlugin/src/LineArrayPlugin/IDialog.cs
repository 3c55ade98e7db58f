using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The texts shown at an audience area's two ends in the side view (Title at its front point,
    /// Subtitle at its back point); Closed tells that they changed.
    /// </summary>
    internal interface IDialog : IDisposable
    {
        string Title { get; }

        string Subtitle { get; }

        event Action Closed;
    }

    /// <summary>
    /// Opens the end texts of an audience area.
    /// </summary>
    internal interface IDialogFactory
    {
        IDialog Open(IEditableItem area);
    }
}
