using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The plain ChildrenHost: keeps the item mirrors a view's layer holds, in the order added,
    /// which of them are selected (by index), whether the layer is on, and the layer's interaction
    /// options (Options; Selection and Context are the same). RemoveItems drops the items whose
    /// identity (Surface) a key names. As the chart element of its view it keeps the shown range,
    /// the view's offset, the focused item (Anchor), the hover input and the active tool options.
    /// </summary>
    internal class ElementContainer : ChildrenHost, IChartElement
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

        public AnnotationList Anchor { get; private set; }

        public Point2D RangeStart { get; private set; }

        public Point2D RangeEnd { get; private set; }

        public Point2D Offset { get; private set; }

        public IInteractionInput Hovered { get; private set; }

        public ISet<IPlotSelection> Shapes { get; } = new HashSet<IPlotSelection>();

        public void ApplyStyle(IInteractionInput input) => SetHovered(input);

        public void ApplyOutline(IInteractionInput input) => SetHovered(null);

        public void ApplyFill(IInteractionInput input) => SetHovered(input);

        public void ClearStyles() => SetHovered(null);

        public void SetRange(Point2D start, Point2D end)
        {
            RangeStart = start;
            RangeEnd = end;
            Changed?.Invoke();
        }

        public void ResetSelection()
        {
            if (selectedIndices.Count > 0)
            {
                selectedIndices.Clear();
                Changed?.Invoke();
            }
        }

        public void InsertShape(IPlotSelection selection) => Shapes.Add(selection);

        public void RemoveShape(IPlotSelection selection) => Shapes.Remove(selection);

        /// <summary>The item mirror focused in this layer, as a chart item (none while nothing is focused).</summary>
        public bool TryHitTest(out ChartItem item)
        {
            item = Anchor == null ? null : new ChartItem(Anchor);
            return item != null;
        }

        public void FocusItem(AnnotationList key)
        {
            Anchor = key;
            Changed?.Invoke();
        }

        public void MoveTo(double x, double y)
        {
            Offset = new Point2D(x, y);
            Changed?.Invoke();
        }

        private void SetHovered(IInteractionInput input)
        {
            Hovered = input;
            Changed?.Invoke();
        }

        private static AnnotationList KeyOf(AudienceEditor item)
        {
            return item.Surface;
        }
    }
}
