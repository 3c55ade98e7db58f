using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The plain ChildrenHost: keeps the item mirrors a view's layer holds, in the order added,
    /// which of them are selected (by index), whether the layer is on, and the layer's interaction
    /// options (Options; Selection and Context are the same). RemoveItems drops the items whose
    /// identity (Surface) a key names.
    /// </summary>
    internal class ElementContainer : ChildrenHost
    {
        private readonly List<AudienceEditor> items = new List<AudienceEditor>();
        private readonly SortedSet<int> selectedIndices = new SortedSet<int>();
        private readonly ElementOptions options = new ElementOptions();

        public event Action Changed;

        public IList<AudienceEditor> Items => items;

        public bool IsEnabled { get; set; } = true;

        public SortedSet<int> SelectedIndices => selectedIndices;

        public ElementOptions Options => options;

        public ElementOptions Selection => options;

        public ElementOptions Context => options;

        public void SelectIndex(int index)
        {
            if (index >= 0 && index < items.Count && selectedIndices.Add(index))
            {
                Changed?.Invoke();
            }
        }

        public void DeselectIndex(int index)
        {
            if (selectedIndices.Remove(index))
            {
                Changed?.Invoke();
            }
        }

        public void AddItems(IEnumerable<AudienceEditor> added)
        {
            items.AddRange(added.Where(item => item != null));
            Changed?.Invoke();
        }

        public void RemoveItems(IEnumerable<AnnotationList> keys)
        {
            var gone = new HashSet<AnnotationList>(keys);
            int removed = items.RemoveAll(item => gone.Contains(KeyOf(item)));
            if (removed > 0)
            {
                // Indices shift when items go; a selection that pointed past the end is dropped.
                selectedIndices.RemoveWhere(index => index >= items.Count);
                Changed?.Invoke();
            }
        }

        private static AnnotationList KeyOf(AudienceEditor item)
        {
            return item.Surface;
        }
    }
}
