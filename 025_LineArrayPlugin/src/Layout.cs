using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A line array's rigging: the frame it hangs from (Shape), its boxes one under the other
    /// (Items, one a channel) with the splay angle chosen between each box and the one above it
    /// (Markers; marker 0 is the angle under the frame), and how the frame is suspended (Quality:
    /// no pinpoint, one pinpoint Gain, two pinpoints Gain and Count, or one pinpoint chosen by aim).
    /// The boxes hang from the array's point, each from the point the box above ends at, as the
    /// data engine's definition hangs them (LinearrayDefinition.Hang): the system definition names
    /// no frame of its own, its frame is a box type, whose outline the array draws at that point,
    /// round its first box. Each splay angle tilts its box and every box below it. The elements'
    /// gain states (Options) come from the job queue.
    /// </summary>
    internal class Layout : IChannelModel
    {
        private readonly IToolWorkspace workspace;
        private readonly IJobQueue jobQueue;
        private readonly IPersistence persistence;
        private readonly ElementList elements;
        private readonly List<IMarker2> markers = new List<IMarker2>();
        private readonly Action updateSystem;
        private CredentialTile tile;
        private ILayoutShape shape;

        public Layout(CredentialTile tile, IToolWorkspace workspace, IJobQueue jobQueue, IPersistence persistence)
        {
            this.tile = tile;
            this.workspace = workspace;
            this.jobQueue = jobQueue;
            this.persistence = persistence;
            updateSystem = OnSystemChanged;
            elements = jobQueue.Enqueue(updateSystem, false, workspace.Theme);
            Quality = Quality2.None;
            Count = -1;
            shape = tile.FirstControl();
            // A new rigging holds one box, the first that hangs under the frame.
            Channel = 1;
        }

        public int Channel
        {
            get => elements.ElementCount;
            set
            {
                int count = Math.Max(0, value);
                while (elements.ElementCount > count)
                {
                    elements.RemoveElementAt(elements.ElementCount - 1);
                    markers.RemoveAt(markers.Count - 1);
                }

                while (elements.ElementCount < count)
                {
                    int index = elements.ElementCount;
                    IGeometry box = index > 0 ? elements.Elements[index - 1].Shape : GetChannels(0, false).FirstOrDefault() ?? tile.Sections.Values.FirstOrDefault();
                    var element = new ArrayElement(box);
                    Describe(element);
                    // The marker comes first, as listeners to the element list read the boxes hung.
                    markers.Add(new PositionCursor());
                    elements.AddElement(element);
                    ResolveMarker(index);
                }

                Flush();
            }
        }

        public IList<ArrayElement> Items => Hang();

        public IList<ArrayElement> Elements => Items;

        public IList<ArrayElement> utqk => Items;

        public bool IsCoupled { get; set; }

        public int ReferenceIndex { get; set; }

        public IOptionSet Array => elements;

        public IOptionSet Options => elements;

        public IOptionSet Linearray => elements;

        public int Width => Gain;

        public int Height => Count;

        public int ElementCount => Channel;

        public int utqe => Channel;

        /// <summary>The boxes' masses as the system definition gives them, in kg.</summary>
        public double TotalWeight => elements.Elements.Sum(element => GetMass(element));

        public string FirstDetail => FirstPinpointLabel;

        public string SecondDetail => SecondPinpointLabel;

        /// <summary>Where the first box hangs: the array's point.</summary>
        public Vector32 Origin => new Vector32();

        public List<IMarker2> Markers => markers;

        public List<IMarker2> Channels => markers;

        public List<IMarker2> utql => markers;

        public ILayoutShape Shape
        {
            get => shape;
            set
            {
                if (shape == value)
                {
                    return;
                }

                shape = value;
                for (int i = 0; i < markers.Count; i++)
                {
                    ResolveMarker(i);
                }

                Flush();
            }
        }

        public ILayoutShape SelectedDspMode
        {
            get => Shape;
            set => Shape = value;
        }

        public ILayoutShape utqm => Shape;

        public bool IsEnabled
        {
            get => elements.IsGrouped;
            set => elements.IsGrouped = value;
        }

        public bool IsGainEnabled => IsEnabled;

        public int Index
        {
            get => elements.Count;
            set => elements.Count = value;
        }

        public Quality2 Quality { get; set; }

        /// <summary>The index of the (first) pinpoint among the frame's aim angles.</summary>
        public int Gain { get; set; }

        /// <summary>The index of the second pinpoint; -1 when the frame hangs from one.</summary>
        public int Count { get; set; }

        /// <summary>The frame's key.</summary>
        public string Name => shape == null ? "" : shape.Key;

        /// <summary>The frame's name as the definition shows it.</summary>
        public string Label => shape == null ? "" : shape.Tooltip;

        public Action Completed => updateSystem;

        public CredentialTile Configuration
        {
            get => tile;
            set
            {
                if (value == null || tile == value)
                {
                    return;
                }

                // The frame and the boxes keep their kinds where the new definition has them.
                tile = value;
                shape = shape != null && tile.Profiles.ContainsKey(shape.Key) ? tile.Profiles[shape.Key] : tile.FirstControl();
                for (int i = 0; i < elements.ElementCount; i++)
                {
                    ArrayElement element = elements.Elements[i];
                    element.Shape = element.Shape != null && tile.Sections.ContainsKey(element.Shape.Label)
                        ? tile.Sections[element.Shape.Label]
                        : GetChannels(i, false).FirstOrDefault() ?? tile.Sections.Values.FirstOrDefault();
                    Describe(element);
                    ResolveMarker(i);
                }

                Flush();
            }
        }

        /// <summary>
        /// The weight of the rigging's boxes in kg (TotalWeight): the line array's Depth, which the
        /// reports show as its weight.
        /// </summary>
        public double Volume => TotalWeight;

        public Quality2 SuspensionType => Quality;

        public Quality2 DisplayMode => Quality;

        public string FirstPinpointId => PinpointId(Gain);

        public string FirstPinpointLabel => PinpointLabel(Gain);

        public string SecondPinpointId => PinpointId(Count);

        public string SecondPinpointLabel => PinpointLabel(Count);

        public string Name1 => FirstPinpointId;

        public string LabelName1 => FirstPinpointLabel;

        public string Name2 => SecondPinpointId;

        public string LabelName2 => SecondPinpointLabel;

        /// <summary>A rigging like this one for another line array.</summary>
        public Layout FindItem(IToolWorkspace other)
        {
            var copy = new Layout(tile, other, jobQueue, persistence);
            copy.CopyFrom(this);
            return copy;
        }

        public void CopyFrom(IChannelModel other)
        {
            Shape = other.Shape;
            Channel = other.Channel;
            for (int i = 0; i < other.Channel; i++)
            {
                ArrayElement source = other.Items[i];
                ArrayElement target = elements.Elements[i];
                SetShape(i, source.Shape);
                target.Weight = source.Weight;
                target.Tags = new List<string>(source.Tags);
                target.Title = source.Title;
                if (other.Markers[i].Node != null)
                {
                    markers[i].Select(other.Markers[i].Node.Label);
                }
            }

            Quality = other.Quality;
            Gain = other.Gain;
            Count = other.Count;
            IsCoupled = other.IsCoupled;
            ReferenceIndex = other.ReferenceIndex;
            IsEnabled = other.IsEnabled;
            Index = other.Index;
            Flush();
        }

        /// <summary>
        /// The elevation the array takes hanging from the frame's pinpoint alone: its centre of
        /// gravity comes to rest straight below the pinpoint. Boxes without a size give no centre,
        /// and the array then hangs level.
        /// </summary>
        public double GetLevel(int index)
        {
            Vector32 pinpoint = shape.AimAngles[index];
            var centre = GetCentreOfGravity();
            // The frame's points are read as its outline is drawn: forward is -y, up is z.
            double forward = centre == null ? 0.0 : centre.Item1 + pinpoint.Y;
            double up = centre == null ? 0.0 : centre.Item2 - pinpoint.Z;
            if (forward == 0.0 && up == 0.0)
            {
                return 0.0;
            }

            double level = -90.0 - Math.Atan2(up, forward) * 180.0 / Math.PI;
            return level <= -180.0 ? level + 360.0 : level;
        }

        /// <summary>The pinpoint whose hanging elevation is nearest the angle (-1 without pinpoints).</summary>
        public int IndexOf(Angle2 angle)
        {
            int best = -1;
            for (int i = 0; shape != null && i < shape.AimAngles.Count; i++)
            {
                if (best < 0 || Math.Abs(GetLevel(i) - angle.Degrees) < Math.Abs(GetLevel(best) - angle.Degrees))
                {
                    best = i;
                }
            }

            return best;
        }

        /// <summary>The pinpoint of the id (-1 when the frame has none of that id).</summary>
        public int IndexOfName(string name)
        {
            for (int i = 0; shape != null && i < shape.AimAngles.Count; i++)
            {
                if (PinpointId(i) == name)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The box kinds that can hang at the index: those the definition gives splay angles for
        /// under the box above (under the frame for the first); every box kind with includeAll.
        /// </summary>
        public List<ElementDefinition> GetChannels(int index, bool includeAll)
        {
            if (includeAll || shape == null)
            {
                return tile.Sections.Values.OfType<ElementDefinition>().ToList();
            }

            string upper = index > 0 && index <= elements.ElementCount ? elements.Elements[index - 1].Shape.Label : shape.Label;
            return tile.FindMatchingViews(upper, "", shape.Label);
        }

        /// <summary>The splay angles the marker at the index can take.</summary>
        public PriceTier[] GetNodes(int index)
        {
            ISceneInfo info = markers[index].Info;
            return info == null ? new PriceTier[0] : info.Nodes;
        }

        /// <summary>The elevation the array hangs at from its (first) pinpoint; 0 without one.</summary>
        public double GetVolume()
        {
            if (shape == null || Gain < 0 || Gain >= shape.AimAngles.Count)
            {
                return 0.0;
            }

            return GetLevel(Gain);
        }

        /// <summary>The labels of the pinpoints the frame hangs from, as the suspension names them.</summary>
        public string GetLabel()
        {
            switch (Quality)
            {
                case Quality2.None:
                    return "";
                case Quality2.Medium:
                    return FirstPinpointLabel + " / " + SecondPinpointLabel;
                default:
                    return FirstPinpointLabel;
            }
        }

        /// <summary>True when every box can hang where it is, with a splay angle chosen.</summary>
        public bool IsReady()
        {
            if (shape == null)
            {
                return false;
            }

            for (int i = 0; i < elements.ElementCount; i++)
            {
                string label = elements.Elements[i].Shape?.Label;
                if (markers[i].Node == null || !GetChannels(i, false).Any(box => box.Label == label))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>True when there is a frame with boxes to hand to the data engine.</summary>
        public bool IsBusy()
        {
            return shape != null && elements.ElementCount > 0;
        }

        /// <summary>Reads the rigging saved under the name.</summary>
        public void Rename(SourceTarget target, string name)
        {
            string frame = target.GetValue(name + ".Frame", Name);
            if (tile.Profiles.ContainsKey(frame))
            {
                Shape = tile.Profiles[frame];
            }

            Channel = target.GetValue(name + ".Count", Channel);
            for (int i = 0; i < Channel; i++)
            {
                string prefix = name + ".Element" + i;
                string box = target.GetValue(prefix + ".Box", "");
                if (tile.Sections.ContainsKey(box))
                {
                    SetShape(i, tile.Sections[box]);
                }

                ArrayElement element = elements.Elements[i];
                element.Weight = target.GetValue(prefix + ".Weight", element.Weight);
                element.Title = target.GetValue(prefix + ".Title", element.Title);
                int tagCount = target.GetValue(prefix + ".TagCount", 0);
                var tags = new List<string>();
                for (int j = 0; j < tagCount; j++)
                {
                    tags.Add(target.GetValue(prefix + ".Tag" + j, ""));
                }

                element.Tags = tags;
                markers[i].Select(target.GetValue(prefix + ".Splay", ""));
            }

            Quality = (Quality2)target.GetValue(name + ".Suspension", (int)Quality);
            Gain = target.GetValue(name + ".Pinpoint1", Gain);
            Count = target.GetValue(name + ".Pinpoint2", Count);
            IsCoupled = target.GetValue(name + ".Coupled", IsCoupled);
            ReferenceIndex = target.GetValue(name + ".ReferenceIndex", ReferenceIndex);
            Flush();
        }

        /// <summary>Saves the rigging under the label.</summary>
        public void Relabel(SourceTarget target, string label)
        {
            target.SetValue(label + ".Frame", Name);
            target.SetValue(label + ".Count", Channel);
            for (int i = 0; i < Channel; i++)
            {
                string prefix = label + ".Element" + i;
                ArrayElement element = elements.Elements[i];
                target.SetValue(prefix + ".Box", element.Shape?.Label ?? "");
                target.SetValue(prefix + ".Weight", element.Weight);
                target.SetValue(prefix + ".Title", element.Title ?? "");
                target.SetValue(prefix + ".TagCount", element.Tags.Count);
                for (int j = 0; j < element.Tags.Count; j++)
                {
                    target.SetValue(prefix + ".Tag" + j, element.Tags[j] ?? "");
                }

                target.SetValue(prefix + ".Splay", markers[i].Node?.Label ?? "");
            }

            target.SetValue(label + ".Suspension", (int)Quality);
            target.SetValue(label + ".Pinpoint1", Gain);
            target.SetValue(label + ".Pinpoint2", Count);
            target.SetValue(label + ".Coupled", IsCoupled);
            target.SetValue(label + ".ReferenceIndex", ReferenceIndex);
        }

        /// <summary>Sets the box kind at the index; true when it changed.</summary>
        public bool SetShape(int index, IGeometry geometry)
        {
            if (geometry == null || index < 0 || index >= elements.ElementCount || elements.Elements[index].Shape == geometry)
            {
                return false;
            }

            elements.Elements[index].Shape = geometry;
            Describe(elements.Elements[index]);
            ResolveMarker(index);
            if (index + 1 < markers.Count)
            {
                ResolveMarker(index + 1);
            }

            Flush();
            return true;
        }

        /// <summary>The frame, then the boxes in order from the top (as many as there are channels).</summary>
        public void Assign(ILayoutShape frame, IEnumerable<IGeometry> geometries)
        {
            Shape = frame;
            int index = 0;
            foreach (IGeometry geometry in geometries.Take(Channel))
            {
                SetShape(index++, geometry);
            }
        }

        public void Assign(ILayoutShape frame, int count, IList<IGeometry> geometries)
        {
            Shape = frame;
            Channel = count;
            Assign(frame, geometries);
        }

        /// <summary>The frame, the number of boxes and the boxes (Assign), as the filter project writes them.</summary>
        public void Configure(ILayoutShape frame, int count, IList<IGeometry> geometries)
        {
            Assign(frame, count, geometries);
        }

        /// <summary>Takes the markers' splay angles into the boxes and hangs them again.</summary>
        public void Flush()
        {
            Hang();
        }

        private IList<ArrayElement> Hang()
        {
            for (int i = 0; i < elements.ElementCount; i++)
            {
                PriceTier node = markers[i].Node;
                elements.Elements[i].SplayAngleRad = node == null ? 0.0 : node.Value * Math.PI / 180.0;
            }

            LinearrayDefinition.Hang(elements.Elements, Origin.qkau());
            return elements.Elements;
        }

        /// <summary>
        /// The splay angles the marker at the index chooses from: those the definition gives
        /// between the box above (the frame for the first) and this box, else this box's own, else
        /// none but straight.
        /// </summary>
        private void ResolveMarker(int index)
        {
            string frame = shape == null ? "" : shape.Label;
            string lower = elements.Elements[index].Shape?.Label ?? "";
            string upper = index > 0 ? elements.Elements[index - 1].Shape?.Label ?? "" : frame;
            ISceneInfo info = tile.Resolve(upper, lower, frame)
                ?? tile.Resolve("", lower, frame)
                ?? new PointGroup(lower, upper, new[] { new PriceTier(0.0, "0") }, frame);
            markers[index].Info = info;
            if (markers[index].Node == null)
            {
                markers[index].Index = info.GetIndex(0.0);
            }

            elements.Elements[index].Options = info.Nodes.Select(node => Tuple.Create(node.Label, node.Value)).ToList();
        }

        /// <summary>What the element's box is, from the definition entry of its kind.</summary>
        private void Describe(ArrayElement element)
        {
            string label = element.Shape?.Label ?? "";
            element.Definition = ComponentDefinition.Of(label, tile.Payload.Entries.Find(label));
        }

        private void OnSystemChanged()
        {
            workspace.Update(this, ChangeFlags.Data, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        private string PinpointId(int index)
        {
            return shape == null || index < 0 || index >= shape.AimAngles.Count ? "" : index.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private string PinpointLabel(int index)
        {
            return shape == null || index < 0 || index >= shape.AimAngles.Count ? "" : (index + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The box's mass as its definition entry gives it (0 when not given).</summary>
        private double GetMass(ArrayElement element)
        {
            EaseEntry entry = element.Shape == null ? null : tile.Payload.Entries.Find(element.Shape.Label);
            return entry == null ? 0.0 : entry.Mass;
        }

        /// <summary>
        /// The centre of gravity of the hung boxes (forward, up), each box's centre weighted by its
        /// mass; equal weights where the definition gives no masses; null when no box has a size.
        /// </summary>
        private Tuple<double, double> GetCentreOfGravity()
        {
            IList<ArrayElement> hung = Items;
            bool byMass = hung.Any(element => GetMass(element) > 0.0);
            double forward = 0.0, up = 0.0, total = 0.0;
            foreach (ArrayElement element in hung)
            {
                var corners = GetCorners(element).ToList();
                if (corners.Count == 0)
                {
                    continue;
                }

                double weight = byMass ? GetMass(element) : 1.0;
                forward += weight * corners.Average(point => point.Item1);
                up += weight * corners.Average(point => point.Item2);
                total += weight;
            }

            return total > 0.0 ? Tuple.Create(forward / total, up / total) : null;
        }

        /// <summary>
        /// The box's outline points (forward, up) where the box hangs, read as the outline is
        /// drawn (forward -y, up z) and turned by the box's tilt about where it hangs.
        /// </summary>
        private static IEnumerable<Tuple<double, double>> GetCorners(ArrayElement element)
        {
            if (element.Shape == null || element.Shape.Kind == null)
            {
                yield break;
            }

            double cos = element.Origin.Elevation.Cos;
            double sin = element.Origin.Elevation.Sin;
            foreach (Vertex vertex in element.Shape.Kind.Vertices)
            {
                double forward = -vertex.Position[1];
                double up = vertex.Position[2];
                yield return Tuple.Create(element.Offset.X + forward * cos - up * sin, element.Offset.Z + up * cos + forward * sin);
            }
        }
    }
}
