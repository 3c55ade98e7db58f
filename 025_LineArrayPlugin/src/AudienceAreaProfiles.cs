/*
 * Keeps one monitor per audience area, created by a child factory, and rebuilds a flat list of
 * profile paths whenever an area is added or removed or any monitor fires. Each path is shifted
 * vertically by its area's Opacity value. The constructor loads the current areas before
 * subscribing to the collection, so a first rebuild runs during construction. Every rebuild
 * replaces the whole list and then raises Updated, and GetItems hands out that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal class AudienceAreaProfiles : IEventSource2
    {
        private readonly IChildFactory profileFactory;
        /// <summary>
        /// Its keys must match the areas the collection has reported. Removal looks each area up
        /// here, so an area that was never added throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<IEditableItem, IMonitor> profiles = new Dictionary<IEditableItem, IMonitor>();
        private readonly List<PointPath> offsetProfiles = new List<PointPath>();

        public AudienceAreaProfiles(IItemCollection2<IEditableItem> audienceAreas, IChildFactory audienceAreaProfileFactory)
        {
            if (audienceAreas == null)
            {
                throw new ArgumentNullException("audienceAreas");
            }
            if (audienceAreaProfileFactory == null)
            {
                throw new ArgumentNullException("audienceAreaProfileFactory");
            }
            profileFactory = audienceAreaProfileFactory;
            OnAreasAdded(audienceAreas.Items);
            audienceAreas.Added += OnAreasAdded;
            audienceAreas.Removed += OnAreasRemoved;
        }

        private void OnAreasRemoved(IEnumerable<IEditableItem> areas)
        {
            foreach (IEditableItem area in areas)
            {
                profiles[area].Triggered -= Rebuild;
                profiles.Remove(area);
            }
            // Rebuild runs once per removed batch, even when the batch is empty.
            Rebuild();
        }

        private void OnAreasAdded(IEnumerable<IEditableItem> areas)
        {
            foreach (IEditableItem area in areas)
            {
                IMonitor profile = profileFactory.CreateChild(area);
                profile.Triggered += Rebuild;
                // Dictionary.Add throws ArgumentException if the same area arrives twice.
                profiles.Add(area, profile);
            }
            Rebuild();
        }

        private void Rebuild()
        {
            offsetProfiles.Clear();
            foreach (IEditableItem area in profiles.Keys)
            {
                // The area's Opacity value is the vertical shift for every point of its paths. For
                // example, Opacity 2 turns point (3, 1) into (3, 3).
                double offset = area.Opacity;
                IEnumerable<PointPath> shifted = profiles[area].GetEvents().Select(profile => Offset(profile, offset));
                offsetProfiles.AddRange(shifted);
            }
            EventHelper.Raise(Updated);
        }

        private PointPath Offset(PointPath profile, double offset)
        {
            // The result goes into a new path, so the monitor's own paths keep their original
            // points.
            PointPath shifted = new PointPath();
            foreach (Point2D point in profile.Points)
            {
                shifted.AddPoint(point + new Point2D(0d, offset));
            }
            return shifted;
        }

        public IEnumerable<PointPath> GetItems()
        {
            // This returns the live list, not a copy, so a caller holding it sees its contents
            // replaced on each rebuild.
            return offsetProfiles;
        }

        public event Action Updated;
    }
}
