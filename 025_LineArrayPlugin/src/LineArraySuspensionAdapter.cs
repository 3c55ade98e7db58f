/*
 * Keeps a list of the selected suspension pinpoints, derived from the workspace selection's
 * display mode. It raises SelectedPinpointsChanged only when a workspace update really alters that
 * list. The constructor builds the first list and then subscribes to Updated2. Each update
 * rebuilds the list and compares it with the current one, first by count and then pair by pair on
 * Id and Label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Plugin.LineArraySuspension_v02;

namespace LineArrayPlugin
{
    class LineArraySuspensionAdapter : ILineArraySuspension_v02
    {
        private readonly IToolWorkspace source;
        private List<Pinpoint> selectedPinpoints;

        public LineArraySuspensionAdapter(IToolWorkspace soundSource)
        {
            Guard.NotNull(soundSource, nameof(soundSource));

            source = soundSource;
            // The list is built before the subscription, so SelectedPinpoints is already filled
            // when the first update arrives.
            selectedPinpoints = CreatePinpoints();
            source.Updated2 += OnUpdated;
        }

        public IEnumerable<Pinpoint> SelectedPinpoints
        {
            get { return selectedPinpoints; }
        }

        public event Action SelectedPinpointsChanged;

        private List<Pinpoint> CreatePinpoints()
        {
            List<Pinpoint> points = new List<Pinpoint>();

            // Low yields one pinpoint (Name1) and Medium yields two (Name1, then Name2); any other
            // mode yields an empty list.
            if (IsDisplayMode(Quality2.Low) || IsDisplayMode(Quality2.Medium))
            {
                points.Add(new Pinpoint(source.Selection.Name1, source.Selection.LabelName1));
            }

            if (IsDisplayMode(Quality2.Medium))
            {
                points.Add(new Pinpoint(source.Selection.Name2, source.Selection.LabelName2));
            }

            return points;
        }

        private bool IsDisplayMode(Quality2 kind)
        {
            return source.Selection.DisplayMode == kind;
        }

        private void OnUpdated(object sender, ProjectChangeArgs item)
        {
            List<Pinpoint> updatedPinpoints = CreatePinpoints();

            if (HasChanged(updatedPinpoints))
            {
                // The stored list is replaced before the event is raised, so handlers that read
                // SelectedPinpoints see the new pinpoints.
                selectedPinpoints = updatedPinpoints;

                EventHelper.Raise(SelectedPinpointsChanged);
            }
        }

        private bool HasChanged(IReadOnlyList<Pinpoint> updatedPinpoints)
        {
            // A switch from Low to Medium changes the count from 1 to 2 and reports a change at
            // once; the check also keeps the indexed lookup below within range.
            if (selectedPinpoints.Count != updatedPinpoints.Count)
            {
                return true;
            }

            // The comparison is by position, so the same pinpoints in a different order count as a
            // change.
            return selectedPinpoints.Where((_, index) => AreDifferent(_, updatedPinpoints[index])).Any();
        }

        private static bool AreDifferent(Pinpoint left, Pinpoint right)
        {
            return left.Id != right.Id || left.Label != right.Label;
        }
    }
}
