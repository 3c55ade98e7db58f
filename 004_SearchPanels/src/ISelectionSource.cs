using System;
using System.Collections.Generic;

namespace SearchPanels
{
    /// <summary>
    /// A list whose selected entries are reported by SelectionChanged.
    /// </summary>
    public interface ISelectionSource
    {
        object Self { get; }

        event Action<IEnumerable<string>> SelectionChanged;
    }
}
