/*
 * Wraps one archive entry's acoustic model and builds, in the constructor, the lookup tables its
 * callers query: frame shapes keyed by label (Profiles, with Controls holding the same shapes as a
 * list), box geometries keyed by label (Sections), palette elements, per-entry labels and point
 * groups. The constructor's order matters: the model is loaded before anything reads Payload, and
 * Profiles exist before Controls is copied from them. The query methods relate sections through
 * point groups. HasPointGroup filters the groups by shape, source and target and caches each
 * answer; Resolve and FindMatchingViews build on it, and HasNestedView chains FindViews calls. The
 * three string-keyed caches live as long as the tile and are never cleared here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LineArrayPlugin
{
    internal class CredentialTile : CredentialTileBase, IPresetCatalog
    {
        /// <summary>
        /// Marker value of dyfj; BuildSections treats an entry whose actions all carry it as having
        /// no input.
        /// </summary>
        private const string NoInput = "noinput";

        /// <summary>
        /// Answers of HasMultipleControls, keyed by control name.
        /// </summary>
        private readonly Dictionary<string, bool> multipleControlsCache = new Dictionary<string, bool>();

        /// <summary>
        /// Results of FindMatchingViews, keyed by "source_target_shape".
        /// </summary>
        private readonly Dictionary<string, List<ElementDefinition>> viewCache =
            new Dictionary<string, List<ElementDefinition>>();

        /// <summary>
        /// Matching point groups, keyed by "source_target_shape"; empty lists are stored too, so a
        /// repeated miss does not rescan.
        /// </summary>
        private readonly Dictionary<string, List<PointGroup>> groupCache =
            new Dictionary<string, List<PointGroup>>();

        private Color color;

        private List<IProjectElement> elements;

        /// <summary>
        /// Filled by BuildPointGroups with PointGroup values only, which lets HasPointGroup
        /// enumerate them as PointGroup.
        /// </summary>
        private Dictionary<string, ISceneInfo> pointGroups;

        private readonly AcousticModel model;

        private List<ILayoutShape> controls;

        private Dictionary<string, string> labels;

        private string defaultName;

        private Dictionary<string, IGeometry> sections;

        private Dictionary<string, ILayoutShape> profiles;

        public CredentialTile()
        {
        }

        /// <summary>
        /// Throws InvalidOperationException when the entry carries no data, before any table is
        /// built.
        /// </summary>
        public CredentialTile(IArchiveEntry entry)
            : base(entry)
        {
            if (entry.Data == null)
            {
                throw new InvalidOperationException();
            }

            // Must come first: Payload returns this field, and every call below reads it.
            model = SystemDefinitionRepository.GetAcousticModel(entry.Data);
            // Replaces the false set by the base constructor; the tile is enabled if either beog
            // call, with Licensed or Unlocked, returns true.
            IsEnabled = Payload.beog(ChannelMode.CredentialFlag.Licensed) || Payload.beog(ChannelMode.CredentialFlag.Unlocked);
            InitColor();
            // Profiles must be built before BuildControls, which copies its values.
            BuildProfiles();
            BuildControls();
            BuildLabels();
            InitDefaultName();
            // BuildPointGroups runs last, but the query methods that use pointGroups are only
            // reached after construction.
            BuildElements();
            BuildSections();
            BuildPointGroups();
        }

        public override Color Color => color;

        public override string Filename => Payload.phhm;

        public override string Extension => Payload.phho;

        public override string Path => Payload.phhq;

        public override string Author => Payload.phhn;

        public override string Version => Payload.phhp;

        public override AcousticModel Payload => model;

        /// <summary>The definition's model name, as the report names the array's system.</summary>
        public string Name => Payload.Name;

        /// <summary>
        /// Whether the definition's arrays hang from their frame: a line array's boxes hang one
        /// under the other from it (LinearrayDefinition); the other kinds stand.
        /// </summary>
        public bool IsFlown => Payload.Kind == AcousticModel.PlacementKind.LineArray;

        public List<ILayoutShape> Controls
        {
            get { return controls; }
            private set { controls = value; }
        }

        /// <summary>The frame kinds an array of this definition can take (the same as Controls).</summary>
        public List<ILayoutShape> PotentialDspModeComponents => Controls;

        /// <summary>
        /// The riggings the definition supplies (its catalog's presets) as key and menu text: the
        /// key is what LinearArray.Load finds the preset by, the text its name.
        /// </summary>
        public Dictionary<string, string> Presets => Payload.Catalog.Presets.ToDictionary(preset => preset.Name, preset => preset.Name);

        public Dictionary<string, string> Labels
        {
            get { return labels; }
            private set { labels = value; }
        }

        public string DefaultName
        {
            get { return defaultName; }
            private set { defaultName = value; }
        }

        public IEnumerable<IProjectElement> Elements => elements;

        public Dictionary<string, IGeometry> Sections
        {
            get { return sections; }
            private set { sections = value; }
        }

        public Dictionary<string, ILayoutShape> Profiles
        {
            get { return profiles; }
            private set { profiles = value; }
        }

        /// <summary>The frames by key (Profiles), as a filter project names the layout's types.</summary>
        public Dictionary<string, ILayoutShape> Types => Profiles;

        /// <summary>The box kinds by key (Sections), as a filter project names their geometries.</summary>
        public Dictionary<string, IGeometry> Geometries => Sections;

        /// <summary>
        /// Returns the first point group matching the three filters, or null when none matches. The
        /// &amp;&amp; short-circuit calls HasPointGroup only on a cache miss, and that call fills
        /// groupCache, so the lookup below is guaranteed to find the key.
        /// </summary>
        public ISceneInfo Resolve(string source, string target, string shape)
        {
            var text = source + "_" + target + "_" + shape;
            if (!groupCache.ContainsKey(text) && !HasPointGroup(source, target, shape))
            {
                return null;
            }

            var list = groupCache[text];
            if (list.Count <= 0)
            {
                return null;
            }

            return list[0];
        }

        /// <summary>
        /// Collects the point groups that pass all three filters and caches the list under the
        /// joined key. A group with an empty Title matches any shape, and an empty or null source
        /// or target matches any Description or Path. For example, shape "X", source "" and target
        /// "B" keeps every group whose Title is "" or "X" and whose Path is "B".
        /// </summary>
        private bool HasPointGroup(string source, string target, string shape)
        {
            var text = source + "_" + target + "_" + shape;
            if (groupCache.ContainsKey(text))
            {
                return groupCache[text].Count > 0;
            }

            var list = new List<PointGroup>();
            foreach (PointGroup group in pointGroups.Values)
            {
                if (group.Title != "" && shape != group.Title)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(source) && source != group.Description)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(target) && target != group.Path)
                {
                    continue;
                }

                list.Add(group);
            }

            groupCache.Add(text, list);
            return groupCache[text].Count > 0;
        }

        /// <summary>
        /// Builds one PointGroup per entry from paxq, paxr, paxs and the entry's splay angles,
        /// copied as value/text FieldArguments. The key joins the three fields with "|". When two
        /// entries give the same key, only the first is kept.
        /// </summary>
        private void BuildPointGroups()
        {
            pointGroups = new Dictionary<string, ISceneInfo>();
            var count = model.Entries.vdhk;
            for (var i = 0; i < count; i++)
            {
                var field = model.Entries[i];
                var array = new FieldArgument[field.SplayAngles.vdhk];
                for (var j = 0; j < array.Length; j++)
                {
                    array[j] = new FieldArgument(
                        field.SplayAngles[j].Value,
                        field.SplayAngles[j].Text);
                }

                var group = new PointGroup(
                    field.paxq,
                    field.paxr,
                    array,
                    field.paxs);
                var text = string.Join(
                    "|",
                    field.paxq,
                    field.paxr,
                    field.paxs);
                if (!pointGroups.ContainsKey(text))
                {
                    pointGroups.Add(text, group);
                }
            }
        }

        /// <summary>
        /// Builds one ShapeDefinition per entry. Its third argument is true only when the entry has
        /// no splay angles, and its width and height come from a ControlLookup on model.phhk and
        /// the entry's nrtw. Shapes are keyed by Label, and the first shape wins on a duplicate
        /// label.
        /// </summary>
        private void BuildProfiles()
        {
            Profiles = new Dictionary<string, ILayoutShape>();
            var count = model.Entries.vdhk;
            for (var i = 0; i < count; i++)
            {
                var control = model.Entries[i];
                var list = new List<ArrayPosition>();
                for (var j = 0; j < control.SuspensionPoints.vdhk; j++)
                {
                    list.Add(new ArrayPosition(
                        control.SuspensionPoints[j]));
                }

                var shape = new ShapeDefinition(
                    control.nrtw,
                    control.opxw,
                    control.SplayAngles.vdhk == 0,
                    new ArrayPosition(control.Anchor),
                    new ArrayPosition(control.Front),
                    control.Angle,
                    list,
                    control.Outline);
                var lookup = new ControlLookup(
                    model.phhk,
                    control.nrtw);
                shape.Width = lookup.oypq();
                shape.Height = lookup.oypr();
                if (!Profiles.ContainsKey(shape.Label))
                {
                    Profiles.Add(shape.Label, shape);
                }
            }
        }

        /// <summary>
        /// Builds one ElementDefinition per entry, keyed by Label, with the first winning on a
        /// duplicate.
        /// </summary>
        private void BuildSections()
        {
            Sections = new Dictionary<string, IGeometry>();
            var count = model.Entries.vdhk;
            for (var i = 0; i < count; i++)
            {
                var entry = model.Entries[i];
                // True once any action in any group has a dyfj other than NoInput. For example,
                // groups [[noinput, noinput], [noinput, "x"]] give true, and an entry with no
                // groups gives false.
                var flag = false;
                // The !flag test stops the outer loop once the inner break has found a match.
                for (var j = 0; j < entry.Groups.vdhk && !flag; j++)
                {
                    for (var k = 0; k < entry.Groups[j].dogy.vdhk; k++)
                    {
                        if (!(entry.Groups[j].dogy[k].dyfj == NoInput))
                        {
                            flag = true;
                            break;
                        }
                    }
                }

                var element = new ElementDefinition(
                    entry.nrtw,
                    entry.opxw,
                    new ArrayPosition(entry.Anchor),
                    new ArrayPosition(entry.Front),
                    entry.Angle,
                    flag,
                    entry.Outline,
                    entry.Radius);
                element.ArcAngle = entry.ArcAngle;
                element.Channels.AddRange(entry.GetChannels());
                if (!Sections.ContainsKey(element.Label))
                {
                    Sections.Add(element.Label, element);
                }
            }
        }

        /// <summary>
        /// Adds every entry's display element first and then every field element, so all
        /// display-kind elements precede the field-kind ones in Elements.
        /// </summary>
        private void BuildElements()
        {
            elements = new List<IProjectElement>();
            var count = model.Entries.vdhk;
            for (var i = 0; i < count; i++)
            {
                AddDisplayElement(i);
            }

            count = model.Entries.vdhk;
            for (var j = 0; j < count; j++)
            {
                AddFieldElement(j);
            }
        }

        private void InitDefaultName()
        {
            // Empty string when the model has no entries.
            DefaultName = model.Entries.vdhk > 0 ? model.Entries[0].nrtw : "";
        }

        /// <summary>
        /// Same shapes as Profiles, in the order its Keys enumerate them.
        /// </summary>
        private void BuildControls()
        {
            Controls = new List<ILayoutShape>();
            foreach (var key in Profiles.Keys)
            {
                Controls.Add(Profiles[key]);
            }
        }

        /// <summary>
        /// Maps each entry's nrtw to its opxw. Dictionary.Add throws on a repeated nrtw, which
        /// would fail the constructor.
        /// </summary>
        private void BuildLabels()
        {
            Labels = new Dictionary<string, string>();
            var count = model.Entries.vdhk;
            for (var i = 0; i < count; i++)
            {
                Labels.Add(
                    model.Entries[i].nrtw,
                    model.Entries[i].opxw);
            }
        }

        /// <summary>
        /// Uses the stored ARGB value, but when any of its RGB bits are set the alpha is forced to
        /// 255. For example, 0x00FF0000 becomes opaque red, while 0x80000000, whose RGB bits are
        /// all zero, is kept as stored.
        /// </summary>
        private void InitColor()
        {
            var c = Color.FromArgb(model.ColorArgb);
            if ((model.ColorArgb & 16777215) != 0)
            {
                color = Color.FromArgb(
                    255,
                    c.R,
                    c.G,
                    c.B);
                return;
            }

            color = c;
        }

        /// <summary>
        /// A hidden shape passes the label as the source of the match, and a visible shape passes
        /// it as the target.
        /// </summary>
        public List<ElementDefinition> FindViews(string label, ILayoutShape shape)
        {
            if (!shape.IsVisible)
            {
                return FindMatchingViews(label, "", shape.Label);
            }

            return FindMatchingViews("", label, shape.Label);
        }

        /// <summary>
        /// Returns the sections allowed by the point groups, cached by key; each later call returns
        /// the same cached list instance.
        /// </summary>
        public List<ElementDefinition> FindMatchingViews(string source, string target, string shape)
        {
            var text = source + "_" + target + "_" + shape;
            if (!viewCache.ContainsKey(text))
            {
                var flag = false;
                var flag2 = false;
                var list = new List<ElementDefinition>();
                foreach (ElementDefinition element in Sections.Values)
                {
                    // With a source given, the element must have a point group from the source to
                    // itself under this shape.
                    if (source != "" && !HasPointGroup(source, element.Label, shape))
                    {
                        continue;
                    }

                    // With a target given, the element must have a point group from itself to the
                    // target.
                    if (target != "" && !HasPointGroup(element.Label, target, shape))
                    {
                        continue;
                    }

                    // An element that has a point group to itself moves to the front. The one
                    // equal to the label is preferred: it is inserted even after another
                    // self-grouped element. For example, sections A and B both self-grouped, with
                    // target "B": A goes to index 0, then B is inserted ahead of it, giving [B,
                    // A].
                    if (!flag2 && HasPointGroup(element.Label, element.Label, shape) && ((source == "" && target == element.Label) ||
                                                                           (target == "" &&
                                                                            source == element.Label)))
                    {
                        list.Insert(0, element);
                        flag2 = true;
                        flag = true;
                    }
                    else if (!flag && HasPointGroup(element.Label, element.Label, shape))
                    {
                        list.Insert(0, element);
                        flag = true;
                    }
                    else
                    {
                        // Later self-grouped elements are appended once a front element has been
                        // chosen.
                        list.Add(element);
                    }
                }

                viewCache.Add(text, list);
            }

            return viewCache[text];
        }

        /// <summary>
        /// Returns null when Profiles is null or empty, otherwise the first value in its
        /// enumeration order.
        /// </summary>
        public ILayoutShape FirstControl()
        {
            if (Profiles == null || Profiles.Count <= 0)
            {
                return null;
            }

            return Profiles
                   .Select(pair => pair.Value)
                   .FirstOrDefault();
        }

        /// <summary>
        /// Returns the profiles whose IsVisible equals the argument.
        /// </summary>
        public List<ILayoutShape> FilterControls(bool visible)
        {
            return Profiles.Values
                       .Where(shape => shape.IsVisible == visible)
                       .ToList();
        }

        /// <summary>
        /// Depth 0 is always true. Otherwise it is true when some view of the label has a nested
        /// view one level shallower. For example, at depth 2 it needs a view V of the label that
        /// has at least one view of its own.
        /// </summary>
        public bool HasNestedView(string label, ILayoutShape shape, int depth)
        {
            if (depth == 0)
            {
                return true;
            }

            return FindViews(label, shape)
                   .Any(element => HasNestedView(element.Label, shape, depth - 1));
        }

        /// <summary>
        /// Maps the entry's hdkq kind to a palette slot: Primary to Slot1, Secondary to Slot2,
        /// Tertiary to Slot4, Quaternary to Slot5 and Quinary to Slot6. Any other kind adds
        /// nothing.
        /// </summary>
        private void AddFieldElement(int index)
        {
            IProjectElement value = null;
            var field = model.Entries[index];
            switch (field.hdkq)
            {
                case FieldRecord.FieldKind.Primary:
                    value = new IProjectElement(
                        PaletteSlot.Slot1,
                        "",
                        field.nrtw,
                        field.hdkr);
                    break;

                case FieldRecord.FieldKind.Quaternary:
                    value = new IProjectElement(
                        PaletteSlot.Slot5,
                        "",
                        field.nrtw,
                        field.hdkr);
                    break;

                case FieldRecord.FieldKind.Tertiary:
                    value = new IProjectElement(
                        PaletteSlot.Slot4,
                        "",
                        field.nrtw,
                        field.hdkr);
                    break;

                case FieldRecord.FieldKind.Secondary:
                    value = new IProjectElement(
                        PaletteSlot.Slot2,
                        "",
                        field.nrtw,
                        field.hdkr);
                    break;

                case FieldRecord.FieldKind.Quinary:
                    value = new IProjectElement(
                        PaletteSlot.Slot6,
                        "",
                        field.nrtw,
                        field.hdkr);
                    break;
            }

            if (value != null)
            {
                elements.Add(value);
            }
        }

        /// <summary>
        /// Maps the entry's oscf kind to a slot: Secondary to Slot3, the only case that passes
        /// oscg, and Tertiary, Quaternary and Quinary to Slot4, Slot5 and Slot6 with an empty third
        /// argument. Other kinds add nothing.
        /// </summary>
        private void AddDisplayElement(int index)
        {
            IProjectElement value = null;
            var definition = model.Entries[index];
            switch (definition.oscf)
            {
                case global::ElementDefinition.ElementDisplayKind.Secondary:
                    value = new IProjectElement(
                        PaletteSlot.Slot3,
                        "",
                        definition.oscg,
                        definition.osch);
                    break;

                case global::ElementDefinition.ElementDisplayKind.Quaternary:
                    value = new IProjectElement(
                        PaletteSlot.Slot5,
                        "",
                        "",
                        definition.osch);
                    break;

                case global::ElementDefinition.ElementDisplayKind.Tertiary:
                    value = new IProjectElement(
                        PaletteSlot.Slot4,
                        "",
                        "",
                        definition.osch);
                    break;

                case global::ElementDefinition.ElementDisplayKind.Quinary:
                    value = new IProjectElement(
                        PaletteSlot.Slot6,
                        "",
                        "",
                        definition.osch);
                    break;
            }

            if (value != null)
            {
                elements.Add(value);
            }
        }

        /// <summary>
        /// Copies the groups of the entry that uskh finds for the control name into a new list.
        /// </summary>
        public virtual List<ActionGroup> GetViewGroups(string controlName)
        {
            var list = new List<ActionGroup>();
            var entry = model.Entries.uskh(controlName);
            for (var i = 0; i < entry.Groups.vdhk; i++)
            {
                list.Add(entry.Groups[i]);
            }

            return list;
        }

        /// <summary>
        /// Follows the control's named group to the action at index. The second out value of dtjs
        /// names another entry, and that entry's fdcl is returned, or an empty ActionResult when no
        /// entry has that name.
        /// </summary>
        public virtual ActionResult GetActionResult(string controlName, string groupName, int index)
        {
            model.Entries.uskh(controlName)
                .Groups
                .uskh(groupName)
                .dogy[index]
                .dtjs(out _, out var text);
            var record = model.Entries.uskh(text);
            if (record == null)
            {
                return new ActionResult();
            }

            return record.fdcl;
        }

        /// <summary>
        /// Cached per control name. No groups gives false, more than one group gives true, and
        /// exactly one group gives true only if some action in it leads to an entry whose fdcl has
        /// a vdhk above 1. For example, actions leading to records with counts 1 and 3 give true;
        /// actions whose record is missing are skipped.
        /// </summary>
        public virtual bool HasMultipleControls(string controlName)
        {
            if (multipleControlsCache.ContainsKey(controlName))
            {
                return multipleControlsCache[controlName];
            }

            var flag = false;
            var value = model.Entries.uskh(controlName);
            if (value.Groups.vdhk != 0)
            {
                if (value.Groups.vdhk == 1)
                {
                    var count = value.Groups[0].dogy.vdhk;
                    for (var i = 0; i < count; i++)
                    {
                        value.Groups[0].dogy[i].dtjs(out _, out var text);
                        var record = model.Entries.uskh(text);
                        if (record == null || record.fdcl.vdhk <= 1)
                        {
                            continue;
                        }

                        flag = true;
                        break;
                    }
                }
                else
                {
                    flag = true;
                }
            }

            // Add throws on a duplicate key; the empty catch lets the call still return the stored
            // value.
            try
            {
                multipleControlsCache.Add(controlName, flag);
            }
            catch
            {
            }

            return multipleControlsCache[controlName];
        }
    }
}
