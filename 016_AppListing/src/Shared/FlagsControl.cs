using System;
using System.Collections.Generic;
using SearchPanels;

namespace Shared
{
    /// <summary>
    /// 004's prefilter list under the listing's names: it shows the values available under the
    /// selected flags, and ValuesSelected gives the ones the user picks.
    /// </summary>
    public class FlagsControl : ItemSearchPrefilter
    {
        public FlagsControl()
        {
            SelectionChanged += values => EventRaiser.Raise(ValuesSelected, values);
        }

        public event Action<IEnumerable<string>> ValuesSelected;

        public void SetValues(IEnumerable<string> values) => SetItems(values);
    }
}
