/*
 * Adapts an IAudioClip to IEntryInfo by forwarding each scalar property to a clip property.
 * Menu-style data comes from the IItemSelector that the resolver returns for that clip at
 * construction. The selector is resolved only once, so Tag, Names, Labels and Indices read its
 * Selected entry as it stands when they are accessed.
 */
namespace LineArrayPlugin
{
    using System.Linq;

    internal class LinearSubArrayAdapter : IEntryInfo
    {
        private readonly IAudioClip subArray;
        private readonly IItemSelector selector;

        public LinearSubArrayAdapter(IAudioClip subArray, ISessionResolver resolver)
        {
            // Both arguments are checked first; the resolver must be non-null because Resolve is
            // called inside this constructor.
            Guard.NotNull(resolver, "subArrayInputConfigurationsFactory");
            Guard.NotNull(subArray, "linearSubArray");
            this.subArray = subArray;
            // The selector is resolved once and reused by every menu-related property.
            this.selector = resolver.Resolve(this.subArray);
        }

        public string Name
        {
            get
            {
                return this.subArray.Title;
            }
        }

        public string Label
        {
            get
            {
                return this.subArray.Name;
            }
        }

        public IPosition Point
        {
            get
            {
                return this.subArray.Source;
            }
        }

        public double Value
        {
            get
            {
                return this.subArray.Offset;
            }
        }

        public System.Collections.Generic.List<IPosition> Points
        {
            get
            {
                return this.subArray.Samples;
            }
        }

        public double Weight
        {
            get
            {
                return this.subArray.Duration;
            }
        }

        public string Unit
        {
            get
            {
                return this.subArray.Text;
            }
        }

        public string Group
        {
            get
            {
                return this.subArray.Key2;
            }
        }

        public string Tag
        {
            get
            {
                return this.selector.Selected.Path;
            }
        }

        public System.Collections.Generic.IEnumerable<string> Names
        {
            get
            {
                // ToArray captures the captions at access time. Labels and Indices below stay lazy
                // and re-read Selected each time they are enumerated.
                return this.selector.Selected.Children.Select(g => g.Caption).ToArray();
            }
        }

        public System.Collections.Generic.IEnumerable<string> Labels
        {
            get
            {
                return this.selector.Selected.Children.Select(GetDefaultOptionLabel);
            }
        }

        /// <summary>
        /// Returns an empty string for an entry without a default option, so Labels stays aligned
        /// one-to-one with the children.
        /// </summary>
        private static string GetDefaultOptionLabel(IMenuEntry entry)
        {
            if (entry.DefaultOption == null)
            {
                return "";
            }

            return entry.DefaultOption.Label;
        }

        public System.Collections.Generic.IEnumerable<int> Indices
        {
            get
            {
                // Yields each child's option count. Owner is the same selector, so these counts
                // line up with Names and Labels.
                return this.Owner.Selected.Children.Select(entry => entry.Options.Count());
            }
        }

        public IItemSelector Owner
        {
            get
            {
                return this.selector;
            }
        }
    }
}
