namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// The project's audience zones (IDiagram), kept like the receivers and section planes: a
    /// zone's change goes out as SelectionChanged (its own change event) and MouseDown (its shape
    /// change); adding or removing a zone goes out as Resized, with the zone (null when the whole
    /// set changed). Zones are saved as prefix.Count and prefix[i], each with its type name, by which
    /// loading makes the zone again. eool tells whether zones turn about their middle rather than
    /// their front (a user setting).
    /// </summary>
    internal class AudienceZoneState : ShapeManager<AudienceZoneBase>, IDiagram
    {
        private static readonly Dictionary<string, Func<AudienceZoneBase>> ZoneTypes = new Dictionary<string, Func<AudienceZoneBase>>
        {
            { "Annulus", () => new Annulus() },
            { "Arc", () => new ArcShape() },
            { "Trapezoid", () => new TrapezoidZone() },
            { "Rectangle", () => new RectangularZone() },
            { "Right Trapezoid", () => new RightTrapezoid() },
        };

        public static bool eool { get; set; }

        /// <summary>The kinds of zone, by the type names they are saved under.</summary>
        public static IEnumerable<string> ZoneTypeNames => ZoneTypes.Keys;

        /// <summary>A new zone of the kind saved under the type name (one of ZoneTypeNames).</summary>
        public static AudienceZoneBase CreateZone(string type) => ZoneTypes[type]();

        public event Action<object, AudienceZoneChangedEventArgs2> SelectionChanged;

        public event NodeEventHandler Resized;

        public event Action<object, ChangeArgs> MouseDown;

        public List<AudienceZoneBase> Nodes => Items;

        public IEnumerable<AudienceZoneBase> evsc => Items;

        /// <summary>The crossings of the zones' area profiles.</summary>
        public object Connectors => Items.SelectMany(zone => zone.Layout.Connections).ToList();

        public IEnumerable<IElement2> GetItems()
        {
            return Items.SelectMany(zone => zone.Layout.Elements).ToList();
        }

        /// <summary>The audience area with the id, among all zones' areas; null when none has it.</summary>
        public IElement2 FindNode(Guid id)
        {
            return GetItems().FirstOrDefault(element => element.Id == id);
        }

        /// <summary>
        /// Takes the zone out of the project: the project's DeleteSelected calls this to delete a
        /// zone (Add adds one).
        /// </summary>
        public void AddNode(AudienceZoneBase zone)
        {
            zone.ZoneChanged -= OnZoneChanged;
            if (RemoveItem(zone))
            {
                Resized?.Invoke(this, new FlagWithState(false, zone));
            }
        }

        public void Add(AudienceZoneBase zone)
        {
            AddZone(zone);
            Resized?.Invoke(this, new FlagWithState(false, zone));
        }

        /// <summary>Sets an ear height (sitting, standing or custom) on every zone's areas.</summary>
        public void SetDimension(Alignment3 alignment, double value)
        {
            foreach (AudienceZoneBase zone in Items)
            {
                zone.Layout.ApplyBounds(alignment, value);
            }
        }

        /// <summary>Announces the whole set once (after loading or clearing).</summary>
        public void Commit()
        {
            Resized?.Invoke(this, new FlagWithState(false, null));
        }

        public new void Clear()
        {
            // A new resolution (MainWindow's only call) keeps the zones; the mapping remaps them itself.
        }

        public new void LoadFrom(SourceTarget store, string prefix)
        {
            foreach (AudienceZoneBase zone in Items)
            {
                zone.ZoneChanged -= OnZoneChanged;
            }
            base.LoadFrom(store, prefix);
            foreach (AudienceZoneBase zone in Items)
            {
                zone.ZoneChanged += OnZoneChanged;
            }
        }

        protected override AudienceZoneBase Load(SourceTarget store, string key)
        {
            string type = store.Read(key + ".Type", string.Empty);
            Func<AudienceZoneBase> create;
            if (!ZoneTypes.TryGetValue(type, out create))
            {
                throw new InvalidOperationException("Unknown audience zone type \"" + type + "\" at " + key + ".");
            }
            AudienceZoneBase zone = create();
            zone.Assign(store, key);
            return zone;
        }

        protected override void OnItemChanged(object sender, ChangeArgs args)
        {
            MouseDown?.Invoke(sender, args);
        }

        private void AddZone(AudienceZoneBase zone)
        {
            AddItem(zone);
            zone.ZoneChanged += OnZoneChanged;
        }

        private void OnZoneChanged(object sender, AudienceZoneChangedEventArgs2 args)
        {
            SelectionChanged?.Invoke(sender, args);
        }
    }
}
