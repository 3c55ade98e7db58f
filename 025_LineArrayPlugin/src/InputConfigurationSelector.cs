/*
 * Lets the user pick one of an array element's input configurations, with the choice kept as a
 * path string in the port's Value. The constructor builds one configuration per definition and
 * selects the item whose Path matches the stored value. Setting Selected stores the new path,
 * resets every child menu entry to its first option, and only then raises SelectedChanged.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal partial class InputConfigurationSelector : IItemSelector
    {
        private readonly IDataPort speaker;
        private ITreeItem selected;
        private IEnumerable<ITreeItem> items;
        private System.Action<ITreeItem> selectedChanged;

        public InputConfigurationSelector(ArrayElement box, IDataPort speaker)
        {
            Guard.NotNull(box, "box");
            Guard.NotNull(speaker, "speaker");
            this.speaker = speaker;
            Items = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(box.Definition.InputConfigurations.Values, CreateConfiguration));
            // Single throws if no item, or more than one, has a Path equal to the port's Value, so
            // the port must already hold a valid configuration path; Cast succeeds because
            // CreateConfiguration builds every item.
            selected = System.Linq.Enumerable.Single(System.Linq.Enumerable.Cast<InputConfiguration>(Items), IsCurrent);
        }

        public IEnumerable<ITreeItem> Items
        {
            get
            {
                return items;
            }

            private set
            {
                items = value;
            }
        }

        public ITreeItem Selected
        {
            get
            {
                return selected;
            }

            set
            {
                // Assigning the current item again is a no-op: nothing is written, reset or
                // raised.
                if (selected == value)
                {
                    return;
                }

                // Only items from the array built in the constructor are accepted.
                if (!System.Linq.Enumerable.Contains(Items, value))
                {
                    throw new System.ArgumentException("Unknown input configuration. SelectedInputConfiguration can only be one of the AvailableInputConfigurations.");
                }

                selected = value;
                // The path is stored before the filters are reset and the event comes last, so
                // handlers see both the new path and the reset filters.
                speaker.Value = selected.Path;
                ResetFilters();
                EventHelper.Raise(selectedChanged, selected);
            }
        }

        public event System.Action<ITreeItem> SelectedChanged
        {
            add
            {
                System.Action<ITreeItem> b;
                b = selectedChanged;

                System.Action<ITreeItem> a;
                do
                {
                    a = b;
                    // Lock-free subscribe: CompareExchange is retried until no other thread has
                    // changed the delegate in between.
                    b = System.Threading.Interlocked.CompareExchange(ref selectedChanged, (System.Action<ITreeItem>)System.Delegate.Combine(a, value), a);
                }
                while (b != a);
            }

            remove
            {
                System.Action<ITreeItem> b;
                b = selectedChanged;

                System.Action<ITreeItem> a;
                do
                {
                    a = b;
                    b = System.Threading.Interlocked.CompareExchange(ref selectedChanged, (System.Action<ITreeItem>)System.Delegate.Remove(a, value), a);
                }
                while (b != a);
            }
        }

        private void ResetFilters()
        {
            // A configuration with no children has nothing to reset.
            if (!System.Linq.Enumerable.Any(selected.Children))
            {
                return;
            }

            foreach (var entry in selected.Children)
            {
                // Each child's DefaultOption setter runs here, with whatever writes and events
                // that entry performs.
                SelectFirstOption(entry);
            }
        }

        private static void SelectFirstOption(IMenuEntry entry)
        {
            // Entries without options are skipped, since First would throw on an empty sequence.
            if (!System.Linq.Enumerable.Any(entry.Options))
            {
                return;
            }

            entry.DefaultOption = System.Linq.Enumerable.First(entry.Options);
        }

        private InputConfiguration CreateConfiguration(global::InputConfiguration configuration)
        {
            // The third argument is true only when the definition's Name equals the port's current
            // Value.
            return new InputConfiguration(configuration, speaker, configuration.Name == speaker.Value);
        }

        private bool IsCurrent(InputConfiguration configuration)
        {
            // Matches on Path, the same string the Selected setter writes to the port.
            return configuration.Path == speaker.Value;
        }
    }
}
