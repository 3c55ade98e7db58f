using System;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// The selection view of a choice (a filter option list): its title, the labels of the
    /// choices, the selected one (SelectedIndex, SelectionChanged when the user picks another) and
    /// the control that shows it.
    /// </summary>
    public interface IEditorView
    {
        string Title { get; set; }

        int SelectedIndex { get; set; }

        event Action SelectionChanged;

        void SetItems(IEnumerable<string> labels);

        object GetControl();
    }
}

namespace Geometry
{
    /// <summary>
    /// The editor view of an audience zone's source reference (ISourceRef.Source): a control the
    /// zone's properties panel shows.
    /// </summary>
    internal interface SourceReference
    {
    }
}
