/*
 * Tracks the suspension pinpoints chosen in a workspace selection. ReadPinpoints derives them from
 * the selection: none when SuspensionType is Quality2.None, the first pinpoint for any other type,
 * and both the first and second for Quality2.Medium. The list is read at construction and again on
 * every Updated2 event. It is replaced, and SelectedPinpointsChanged raised, only when the count
 * or any Id or Label differs. For example, a change from None to Medium takes the count from 0 to
 * 2 and raises the event, while an update that leaves a Medium selection's ids and labels alone
 * raises nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Action = System.Action;

namespace LineArrayPlugin
{
    internal class SuspensionPinpointAdapter : S4.Plugin.LineArraySuspension.ILineArraySuspension
    {
        private readonly IToolWorkspace soundSource;
        /// <summary>
        /// The list is replaced as a whole rather than edited, and SelectedPinpoints returns this
        /// list itself.
        /// </summary>
        private System.Collections.Generic.List<S4.Plugin.LineArraySuspension.Pinpoint> selectedPinpoints;

        public SuspensionPinpointAdapter(IToolWorkspace soundSource)
        {
            Guard.NotNull(soundSource, nameof(soundSource));
            this.soundSource = soundSource;
            this.selectedPinpoints = this.ReadPinpoints();
            this.soundSource.Updated2 += this.OnUpdated;
        }

        public System.Collections.Generic.IEnumerable<S4.Plugin.LineArraySuspension.Pinpoint> SelectedPinpoints
        {
            get
            {
                return this.selectedPinpoints;
            }
        }

        public event System.Action SelectedPinpointsChanged;

        private System.Collections.Generic.List<S4.Plugin.LineArraySuspension.Pinpoint> ReadPinpoints()
        {
            System.Collections.Generic.List<S4.Plugin.LineArraySuspension.Pinpoint> list = new System.Collections.Generic.List<S4.Plugin.LineArraySuspension.Pinpoint>();
            if (this.soundSource.Selection.SuspensionType != Quality2.None)
            {
                list.Add(new S4.Plugin.LineArraySuspension.Pinpoint(this.soundSource.Selection.FirstPinpointId, this.soundSource.Selection.FirstPinpointLabel));
            }
            if (this.soundSource.Selection.SuspensionType == Quality2.Medium)
            {
                list.Add(new S4.Plugin.LineArraySuspension.Pinpoint(this.soundSource.Selection.SecondPinpointId, this.soundSource.Selection.SecondPinpointLabel));
            }
            return list;
        }

        private void OnUpdated(object sender, ChangeEventArgs args)
        {
            System.Collections.Generic.List<S4.Plugin.LineArraySuspension.Pinpoint> list = this.ReadPinpoints();
            if (this.HasChanged(list))
            {
                this.selectedPinpoints = list;
                EventHelper.Raise(this.SelectedPinpointsChanged);
            }
        }

        private bool HasChanged(System.Collections.Generic.IReadOnlyList<S4.Plugin.LineArraySuspension.Pinpoint> newPinpoints)
        {
            // The count check runs first, so newPinpoints[index] is within range when pairs are
            // compared.
            return this.selectedPinpoints.Count != newPinpoints.Count || System.Linq.Enumerable.Any(System.Linq.Enumerable.Where(this.selectedPinpoints, (S4.Plugin.LineArraySuspension.Pinpoint pinpoint, int index) => SuspensionPinpointAdapter.IsDifferent(pinpoint, newPinpoints[index])));
        }

        private static bool IsDifferent(S4.Plugin.LineArraySuspension.Pinpoint first, S4.Plugin.LineArraySuspension.Pinpoint second)
        {
            return first.Id != second.Id || first.Label != second.Label;
        }
    }
}
