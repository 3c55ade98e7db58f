/*
 * Presents one input's filters as a menu entry whose choice is kept as text at a fixed index of a
 * data port. The constructor wraps every filter definition as an option and, when asked, reads
 * that index to find the current option. Setting DefaultOption writes the chosen option's Tooltip
 * back to the same index and then raises Activated, so the Tooltip string is the key linking
 * stored text and option in both directions.
 */
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class FilterSelector : IMenuEntry
    {
        private readonly InputDefinition inputDefinition;
        private readonly IDataPort speaker;
        private readonly int index;
        private IDisplayable defaultOption;
        private IEnumerable<IDisplayable> options;
        private System.Action activated;

        public FilterSelector(InputDefinition inputDefinition, IDataPort speaker, int index, bool selectCurrent)
        {
            Guard.NotNull(inputDefinition, "inputDefinition");
            Guard.NotNull(speaker, "speaker");
            this.inputDefinition = inputDefinition;
            this.speaker = speaker;
            this.index = index;
            // Options is materialized as an array so that Contains and Single later see the same
            // option objects that the reference comparisons in DefaultOption rely on.
            Options = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(this.inputDefinition.Filters.Values, definition => new FilterDefinitionInfo(definition)));
            // Without selectCurrent, or with no filters, DefaultOption stays null and the port is
            // not read.
            if (!selectCurrent) return;
            if (!System.Linq.Enumerable.Any(Options)) return;
            var filterName = this.speaker.Read(this.index);
            // Single throws unless exactly one option's Tooltip equals the stored text, so the
            // port must already hold a known Tooltip at this index.
            defaultOption = System.Linq.Enumerable.Single(Options, filter => filter.Tooltip == filterName);
        }

        public string Caption
        {
            get
            {
                return inputDefinition.Name;
            }
        }

        public IEnumerable<IDisplayable> Options
        {
            get
            {
                return options;
            }

            private set
            {
                options = value;
            }
        }

        public IDisplayable DefaultOption
        {
            get
            {
                return defaultOption;
            }

            set
            {
                // Re-selecting the current option returns early: nothing is written and Activated
                // is not raised.
                if (defaultOption == value)
                {
                    return;
                }

                if (!System.Linq.Enumerable.Contains(Options, value))
                {
                    throw new System.ArgumentException("Unknown filter. SelectedFilter can only be one of the AvailableFilters.");
                }

                defaultOption = value;
                // The port is written before Activated is raised, so handlers already find the new
                // Tooltip stored.
                speaker.Write(index, defaultOption.Tooltip);
                EventHelper.Raise(activated);
            }
        }

        public event System.Action Activated
        {
            add
            {
                System.Action b;
                b = activated;

                System.Action a;
                // Lock-free subscribe: CompareExchange is retried until no other thread has
                // replaced the delegate between the read and the swap.
                do
                {
                    a = b;
                    b = System.Threading.Interlocked.CompareExchange(ref activated, (System.Action)System.Delegate.Combine(a, value), a);
                }
                while (b != a);
            }

            remove
            {
                System.Action b;
                b = activated;

                System.Action a;
                do
                {
                    a = b;
                    b = System.Threading.Interlocked.CompareExchange(ref activated, (System.Action)System.Delegate.Remove(a, value), a);
                }
                while (b != a);
            }
        }
    }
}
