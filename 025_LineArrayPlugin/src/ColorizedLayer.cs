/*
 * Wraps another ChildrenHost and forwards its chart-element calls to it, while also adding a
 * coloured side-view overlay for each item it manages. AddItems passes items to the inner host and
 * registers one SideViewSourceOverlay per item with the application context. It records which
 * overlay key belongs to which item key and which palette colour each item received. RemoveItems
 * undoes the inner host, context and dictionary changes for the given keys. The constructor also
 * sets the context's highlight brush to orange.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class ColorizedLayer : ChildrenHost, IChartElement
    {
        private readonly ChildrenHost innerHost;
        private readonly ApplicationContext context;

        /// <summary>
        /// Maps each item key to the key of the overlay built for it, so RemoveItems can tell the
        /// context which overlays to drop.
        /// </summary>
        private readonly IDictionary<AnnotationList, AnnotationList> overlayKeys = new
            Dictionary<AnnotationList, AnnotationList>();

        /// <summary>
        /// Colour per item key. It is reused when the same key is added again and checked so that a
        /// new item avoids colours already held.
        /// </summary>
        private readonly IDictionary<AnnotationList, ThemeColor> itemColors = new
            Dictionary<AnnotationList, ThemeColor>();

        /// <summary>
        /// Candidate colours for item overlays.
        /// </summary>
        private readonly static System.Drawing.Color[] palette = new[]
        {
            System.Drawing.Color.Blue,
            System.Drawing.Color.BlueViolet,
            System.Drawing.Color.Brown,
            System.Drawing.Color.CadetBlue,
            System.Drawing.Color.Chocolate,
            System.Drawing.Color.Coral,
            System.Drawing.Color.CornflowerBlue,
            System.Drawing.Color.Crimson,
            System.Drawing.Color.DarkBlue,
            System.Drawing.Color.DarkGoldenrod,
            System.Drawing.Color.DarkGreen,
            System.Drawing.Color.DarkKhaki,
            System.Drawing.Color.DarkMagenta,
            System.Drawing.Color.DarkOliveGreen,
            System.Drawing.Color.DarkOrange,
            System.Drawing.Color.DarkOrchid,
            System.Drawing.Color.DarkRed,
            System.Drawing.Color.DarkSalmon,
            System.Drawing.Color.DarkSeaGreen,
            System.Drawing.Color.DarkSlateBlue,
            System.Drawing.Color.DarkSlateGray,
            System.Drawing.Color.DarkTurquoise,
            System.Drawing.Color.DarkViolet,
            System.Drawing.Color.DeepPink,
            System.Drawing.Color.DeepSkyBlue,
            System.Drawing.Color.DodgerBlue,
            System.Drawing.Color.Firebrick,
            System.Drawing.Color.ForestGreen,
            System.Drawing.Color.Fuchsia,
            System.Drawing.Color.Goldenrod
        };

        public ColorizedLayer(
            ChildrenHost evwi,
            ApplicationContext evwj)
        {
            innerHost = evwi;
            context = evwj;
            context.HighlightColor = new ColorBrush(System.Drawing.Color.Orange);
        }

        public bool IsEnabled
        {
            get
            {
                return innerHost.IsEnabled;
            }
            set
            {
                innerHost.IsEnabled = value;
            }
        }

        public SortedSet<int> SelectedIndices
        {
            get
            {
                return innerHost.SelectedIndices;
            }
        }

        public ElementOptions Selection
        {
            get
            {
                return innerHost.Selection;
            }
        }

        /// <summary>
        /// Returns the same options object as Selection.
        /// </summary>
        public ElementOptions Context => Selection;

        public AnnotationList Anchor
        {
            get
            {
                return ((IChartElement)innerHost).Anchor;
            }
        }

        public void SelectIndex(int index)
        {
            innerHost.SelectIndex(index);
        }

        public void DeselectIndex(int index)
        {
            innerHost.DeselectIndex(index);
        }

        /// <summary>
        /// The inner host receives the items first, then the sequence is enumerated again to build
        /// overlays, so it must yield the same items both times. Dictionary.Add throws
        /// ArgumentException for a key already present in overlayKeys.
        /// </summary>
        public void AddItems(IEnumerable<AudienceEditor> items)
        {
            innerHost.AddItems(items);

            var overlays = new List<ChildItem>();
            foreach (var item in items)
            {
                var overlay = new SideViewSourceOverlay(
                    item, GetColor(item));

                overlayKeys.Add(item.Key, overlay.Key);

                overlays.Add(overlay);
            }

            context.AddOverlays(overlays);
        }

        public void RemoveItems(
            IEnumerable<AnnotationList> keys)
        {
            // Materialised once so the inner host, the overlay lookup and both dictionaries all
            // see the same keys.
            var keyArray = keys.ToArray();

            innerHost.RemoveItems(keyArray);

            // Overlay keys are looked up here, before the overlayKeys entries are removed below.
            context.RemoveOverlays(keyArray.Select(GetOverlayKey));

            // Removing a key that is not present in either dictionary does nothing.
            foreach (var _ in keyArray)
                overlayKeys.Remove(_);

            foreach (var _ in keyArray)
                itemColors.Remove(_);
        }

        /// <summary>
        /// This and the following members forward unchanged to the inner host through its
        /// IChartElement interface.
        /// </summary>
        public void ApplyStyle(IInteractionInput input)
        {
            ((IChartElement)innerHost).ApplyStyle(input);
        }

        public void ApplyOutline(IInteractionInput input)
        {
            ((IChartElement)innerHost).ApplyOutline(input);
        }

        public void ApplyFill(IInteractionInput input)
        {
            ((IChartElement)innerHost).ApplyFill(input);
        }

        public void ClearStyles()
        {
            ((IChartElement)innerHost).ClearStyles();
        }

        public void SetRange(
            Point2D start, Point2D end)
        {
            ((IChartElement)innerHost).SetRange(start, end);
        }

        public void ResetSelection()
        {
            ((IChartElement)innerHost).ResetSelection();
        }

        public void InsertShape(IPlotSelection selection)
        {
            ((IChartElement)innerHost).InsertShape(selection);
        }

        public void RemoveShape(IPlotSelection selection)
        {
            ((IChartElement)innerHost).RemoveShape(selection);
        }

        public bool TryHitTest(out ChartItem item)
        {
            return ((IChartElement)innerHost).TryHitTest(out item);
        }

        public void FocusItem(AnnotationList key)
        {
            ((IChartElement)innerHost).FocusItem(key);
        }

        public void MoveTo(double x, double y)
        {
            ((IChartElement)innerHost).MoveTo(x, y);
        }

        /// <summary>
        /// Returns the colour already stored for the key. Otherwise it keeps drawing random palette
        /// entries until one is not equal (under ==) to any stored colour, then stores it under the
        /// key.
        /// </summary>
        private ThemeColor GetColor(AudienceEditor item)
        {
            if (itemColors.ContainsKey(item.Key))
                return itemColors[item.Key];

            ThemeColor color;
            do
            {
                color = new ColorBrush(
                    palette[new Random().
                        Next(0, palette.Length - 1)]);
            } while (itemColors.Any(_ => _.Value == color));

            itemColors.Add(item.Key, color);

            return color;
        }

        /// <summary>
        /// Uses the dictionary indexer, so a key that was never added throws KeyNotFoundException.
        /// </summary>
        private AnnotationList GetOverlayKey(AnnotationList key)
        {
            return overlayKeys[key];
        }
    }
}
