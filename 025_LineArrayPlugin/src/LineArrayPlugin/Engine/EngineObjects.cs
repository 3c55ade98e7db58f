using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// An object of a source's engine state (the coefficient set of an element), as the state
    /// lists them by kind (PathState.mvkb&lt;T&gt;).
    /// </summary>
    internal abstract class euuh
    {
    }

    /// <summary>
    /// The filter coefficients assigned to an element of a source, an object of its engine
    /// state: the element's input configuration (itpo) and, for each of its slots (itpp), the
    /// slot's binding (whuz) and the filter chosen in it (whva). The point-source engine
    /// assigns each element the set its choice names (ArrayElement.qgya) and keeps none in its
    /// states; its responses don't depend on them.
    /// </summary>
    internal class ElementCoefficients : euuh
    {
        public ElementCoefficients(ActionGroup configuration, IEnumerable<SlotCoefficients> slots)
        {
            itpo = configuration;
            itpp = slots.ToList().AsReadOnly();
        }

        public ActionGroup itpo { get; }

        public IList<SlotCoefficients> itpp { get; }
    }

    /// <summary>One slot of an element's coefficient set: its binding and the filter chosen in it.</summary>
    internal class SlotCoefficients
    {
        public SlotCoefficients(ActionBinding binding, ActionItem filter)
        {
            whuz = binding;
            whva = new ChosenFilter(filter);
        }

        public ActionBinding whuz { get; }

        public ChosenFilter whva { get; }
    }

    /// <summary>The filter chosen in a slot (tydv); null when the slot has none.</summary>
    internal class ChosenFilter
    {
        public ChosenFilter(ActionItem filter)
        {
            tydv = filter;
        }

        public ActionItem tydv { get; }
    }
}
