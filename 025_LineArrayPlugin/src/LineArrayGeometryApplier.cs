/*
 * Pushes a list of angled elements into the workspace. The first element's TypeId picks a profile
 * and the rest pick sections, which are assigned to the selection. Each marker then receives the
 * angle between one element and the next. Afterwards, every surface channel filter is made flat
 * and the surface is bypassed. Each element state has its gain zeroed and its mode and filter
 * choices reset to the first available entries. A single update with all change flags closes the
 * operation.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using S4.Plugin.LineArrayElements;

namespace LineArrayPlugin
{
    [Export]
    internal class LineArrayGeometryApplier : IElementRenderer
    {
        public void UpdateAngles(IEnumerable<S4.Plugin.LineArrayElements.IElementWithAngle> elements, IToolWorkspace workspace)
        {
            // First throws InvalidOperationException on an empty list, so at least one element is
            // required.
            IElementWithAngle[] elementArray = elements.ToArray();
            IPresetCatalog model = workspace.Viewport;
            IChannelModel selection = workspace.Selection;

            ILayoutShape firstElement = model.Profiles[elementArray.First().TypeId];
            // This is a lazy sequence, so Count and Assign each enumerate it and look up the
            // sections again.
            IEnumerable<IGeometry> followingElements = elementArray.Skip(1).Select(element => model.Sections[element.TypeId]);
            selection.Channel = followingElements.Count(); // this has to be set before assigning the elements
            selection.Assign(firstElement, followingElements);
            // There are n-1 markers for n elements. Marker i takes element i's angle to element
            // i+1, so with 4 elements markers 0 to 2 are set and the last element's angle is not
            // used.
            for (int i = 0; i < elementArray.Length - 1; i++)
                selection.Markers[i].siux(elementArray[i].AngleToNextElement);

            workspace.Surface.Mode = SoundSourceNetwork2.FilterMode.Bypass;
            // Each channel filter keeps its frequencies, and every value becomes 1 (flat).
            for (int i = 0; i < workspace.Surface.Cache.Count; i++)
            {
                // Data is kept, and the value list is rebuilt with snlw entries.
                ChannelRecord record = workspace.Surface.Cache[i].Source.Filter;
                workspace.Surface.Cache[i].Source.Filter = new ChannelRecord(
                    record.Data,
                    Enumerable.Repeat((System.Numerics.Complex)1, record.snlw).ToList()
                );
            }

            // Each state gets gain 0 and a mode of the first gruv's sotr. Each filter set selects
            // its first filter, or an empty name when the set has no filters.
            foreach (IElementState element in workspace.Selection.Options.tofk)
            {
                element.Gain = 0;

                Geometry.nghf mode = element.Mode;
                mode.gruw = mode.gruv.First().sotr;
                foreach (Geometry.FilterDefinitionSet filterSet in mode.grux)
                    filterSet.SelectedValue = filterSet.Filters.FirstOrDefault()?.Name ?? "";
            }

            // Sent once, after all edits, with this applier as the source.
            workspace.Update(this, ChangeFlags.AllChanges, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }
    }
}
