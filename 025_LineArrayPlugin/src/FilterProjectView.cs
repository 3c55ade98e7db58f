/*
 * Reads the current layout state from a tool workspace on demand, so every property reflects the
 * workspace at the time it is read. The list properties build a new list on each access. Items
 * casts each layout element to ArrayElement, so every element must be of that type. Entries builds
 * one FilterCurveGroup per layout element, in element order. Options takes a snapshot of quality,
 * width and height. Together with FilterProjectWriter, it lets SettingsApplier copy chosen parts
 * of one layout to another.
 */
using BRASATRA.Focus.Model;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    // A layout's box is an array element.
    using BoxData = ArrayElement;

    internal class FilterProjectView : ILayoutState
    {
        private readonly IToolWorkspace workspace;

        internal FilterProjectView(IToolWorkspace toolWorkspace)
        {
            workspace = toolWorkspace;
        }

        public double Top => workspace.Settings.Top;

        public double Bottom => workspace.Settings.Bottom;

        public double Left => workspace.Settings.Left;

        /// <summary>
        /// Right and Scale come from the mode's primary and secondary values, not from Settings.
        /// </summary>
        public double Right => workspace.Mode.Primary.Value;

        public double Scale => workspace.Mode.Secondary.Value;

        public LimitRange Anchor => workspace.Grid;

        public ArrayType Mode => workspace.Swatch.Definition.Layout.ElementType.Kind;

        public int Count => workspace.Swatch.Definition.Layout.ElementCount;

        public IList<BoxReference> Items => workspace.Swatch.Definition.Layout.Elements.Cast<BoxData>().Select((BoxData box) => box.Reference).ToList();

        public IList<double> Values => workspace.Selection.Elements.Select((ArrayElement element) => element.Weight).ToList();

        public bool IsLocked => workspace.Selection.IsCoupled;

        public int Index => workspace.Selection.ReferenceIndex;

        /// <summary>
        /// Weights is the list of marker node values, while Values is the list of element weights.
        /// </summary>
        public IList<double> Weights => workspace.Selection.Markers.Select((IMarker2 marker) => marker.Node.Value).ToList();

        public IList<FilterCurveGroup> Entries
        {
            get
            {
                var groups = new List<FilterCurveGroup>();
                foreach (ArrayElement element in workspace.Swatch.Definition.Layout.Elements)
                {
                    // Each filter slot is cast to FilterSlot, and only its entry's definition is
                    // kept.
                    var filters = element.Filter.Definitions.Cast<FilterSlot>().Select((FilterSlot slot) => slot.Entry.Definition).ToList();
                    var group = new FilterCurveGroup(element.Filter.Input, filters);
                    groups.Add(group);
                }
                return groups;
            }
        }

        public SoundSourceNetwork Style => (SoundSourceNetwork)workspace.Surface;

        public IOptionsSource Options => new ProjectedCurveState(workspace.Selection.Quality, workspace.Selection.Width, workspace.Selection.Height);
    }
}
