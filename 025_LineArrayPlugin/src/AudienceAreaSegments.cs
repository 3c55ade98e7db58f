/*
 * Turns the paths reported by one monitor per audience area into a flat list of line segments
 * between consecutive points. The list is rebuilt from scratch whenever areas are added or removed
 * or a monitor fires, and Refreshed is raised afterwards. Points are used as the monitors report
 * them, with no offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal class AudienceAreaSegments : IRecordSource
    {
        private readonly IChildFactory profileFactory;
        private IItemCollection2<IEditableItem> audienceAreas;
        private readonly Dictionary<IEditableItem, IMonitor> profiles = new Dictionary<IEditableItem, IMonitor>();
        private readonly List<Segment2D> segments = new List<Segment2D>();

        public AudienceAreaSegments(IItemCollection2<IEditableItem> audienceAreas, IChildFactory profileFactory)
        {
            this.audienceAreas = audienceAreas;
            this.profileFactory = profileFactory;
            OnAreasAdded(this.audienceAreas.Items);
            this.audienceAreas.Added += OnAreasAdded;
            this.audienceAreas.Removed += OnAreasRemoved;
        }

        /// <summary>
        /// The bookkeeping matches the add path. An area missing from profiles throws
        /// KeyNotFoundException, and Rebuild runs once per batch.
        /// </summary>
        private void OnAreasRemoved(IEnumerable<IEditableItem> areas)
        {
            foreach (IEditableItem area in areas)
            {
                profiles[area].Triggered -= Rebuild;
                profiles.Remove(area);
            }
            Rebuild();
        }

        private void OnAreasAdded(IEnumerable<IEditableItem> areas)
        {
            foreach (IEditableItem area in areas)
            {
                IMonitor profile = profileFactory.CreateChild(area);
                profile.Triggered += Rebuild;
                profiles.Add(area, profile);
            }
            Rebuild();
        }

        private void Rebuild()
        {
            segments.Clear();
            foreach (PointPath path in profiles.Values.SelectMany(profile => profile.GetEvents()))
            {
                // A path of n points gives n - 1 segments, so points A, B, C give AB and BC. Paths
                // with zero or one point give none, because Count - 1 is at most 0.
                for (int i = 0; i < path.Points.Count - 1; i++)
                {
                    segments.Add(new Segment2D(path.Points[i], path.Points[i + 1]));
                }
            }
            EventHelper.Raise(Refreshed);
        }

        public IEnumerable<Segment2D> GetRecords()
        {
            // This returns the live list, which the next rebuild clears and refills.
            return segments;
        }

        public event Action Refreshed;
    }
}
