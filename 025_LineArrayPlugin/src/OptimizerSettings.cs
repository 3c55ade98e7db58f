/*
 * Defines the persisted optimizer settings (parameters, per-area target infos and a selected
 * index) together with the in-memory objects that feed a simulation: input sources, channel
 * groups, result maps, triangulated receiver areas and a per-group contribution calculator.
 * OptimizerSettings owns a ReceiverAreaTargetInfos list and a map from element id strings to the
 * same ReceiverAreaTargetInfo instances; UpdateFromInput rebuilds the list from the document's
 * zones through that map. Each persistable type must register its factory with FileStore before
 * data naming its type is loaded. ContributionCalculator finds the session holding the requested
 * input, pushes the excitation through every input stage and sums the result over the group's
 * surfaces for each receiver.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin {

/// <summary>
/// Holds optimizer parameters, the target info list and a selected index, and keeps targetInfosById
/// pointing at the very objects in that list so infos survive a rebuild of the list.
/// </summary>
internal class
OptimizerSettings:
IPersistable, global::IKeyed, IContainer2, IMatrixContainer
{
private const string
TypeName = "S4.Focus.Model.Optimizer.OptimizerSettings";
private const string
ParametersKey = "S",
TargetInfosKey = "T",
IndexKey = "R",
GuidToTargetInfoKey = "GuidToTI";
private OptimizerParameters
parameters;
private ReceiverAreaTargetInfos
targetInfos;
private int
index;
/// <summary>
/// Filled by Load from the same key as index; no other code here reads it, and CopyFrom does not
/// copy it.
/// </summary>
private int
storedIndex;
private readonly FrameInfo
id = new FrameInfo();
/// <summary>
/// Keys are element ids as strings; values are shared with targetInfos rather than copied, so edits
/// through either reach the same object. Entries for elements that disappear are kept.
/// </summary>
private Dictionary<string, ReceiverAreaTargetInfo>
targetInfosById = new Dictionary<string, ReceiverAreaTargetInfo>();

public
OptimizerSettings()
{
parameters = new OptimizerParameters();
targetInfos = new ReceiverAreaTargetInfos();
    index = -1;
}

/// <summary>
/// Used only by the FileStore factory; it leaves parameters and targetInfos null, so Load must run
/// before the instance is used.
/// </summary>
private
OptimizerSettings(bool forFactory)
{
}

// Copy constructor.
public
OptimizerSettings(OptimizerSettings other)
{
targetInfos = new ReceiverAreaTargetInfos();
parameters = new OptimizerParameters();
CopyFrom(other);
}

public OptimizerParameters
Parameters
{
		get 
        {
            return parameters;
        }
}
public ReceiverAreaTargetInfos
TargetInfos
{
		get 
        {
            return targetInfos;
        }
}
public int
Index
{
		get { return index; }
        set { index = value; }
	}

public FrameInfo
Id
{
get {
return
id;
}
}
string
IPersistable.TypeName
{
get {
return
TypeName;
}
}
public ModelVersion
Version
{
get {
return
CurrentVersion;
}
}
public void
Load(global::IDataSource data, KeyPrefix prefix, LoadCallback callback)
{
// Both objects are replaced by new loaded instances rather than filled in place.
parameters = (OptimizerParameters)FileStore.Load(data, prefix + ParametersKey, callback);
targetInfos = (ReceiverAreaTargetInfos)FileStore.Load(data, prefix + TargetInfosKey, callback);
// index and storedIndex both come from IndexKey and default to 0 when it is absent, unlike the -1
// set by the public constructor.
data.Read(prefix + IndexKey, out index, 0);
data.Read(prefix + IndexKey, out storedIndex, 0);
KeyPrefix mapKey = prefix + GuidToTargetInfoKey;
// The id map is optional in stored data; when it is missing the map stays empty and
// UpdateFromInput later recovers it by label matching.
if (FileStore.Exists(data, mapKey)) {
targetInfosById = FileStore.Load<ReceiverAreaTargetInfo>(data, mapKey, callback);
}
}
public void
Save(global::IDataSource data, KeyPrefix prefix, SaveCallback callback)
{
FileStore.Save(parameters, data, prefix + ParametersKey, callback);
FileStore.Save(targetInfos, data, prefix + TargetInfosKey, callback);
data.Write(prefix + IndexKey, index);
FileStore.Save<ReceiverAreaTargetInfo>(targetInfosById, data, prefix + GuidToTargetInfoKey, callback);
}

/// <summary>
/// Rebuilds the target info list in zone-then-element order, one info per element, reusing the info
/// already mapped to that element id and creating a default one otherwise.
/// </summary>
public void
UpdateFromInput(IDocumentContext
context)
{
    // An empty map with existing infos means the data came without an id map, so ids are first
    // recovered by matching labels; without this every element would get a fresh default info.
    if (targetInfosById.Count == 0 && targetInfos.TargetInfos.Count > 0)
    {
        MatchExistingTargetInfos(context);
    }
List<ReceiverAreaTargetInfo>
infos = new List<ReceiverAreaTargetInfo>();
foreach (AudienceZoneBase zone in
context.Nodes) {
// The zone's shape is turned into text with ToString; for a shape reading "Stage" and an element
// label "A" the label is "Stage - A", the same form MatchExistingTargetInfos and MeshArea build.
string
prefix = zone.Shape + " - ";
foreach (IElement2 element in
zone.Shape.Elements) {
string
label = prefix + element.Label;
ReceiverAreaTargetInfo existing;
if (targetInfosById.TryGetValue(element.Id.ToString(), out existing)) {
// The label is refreshed so renamed shapes or elements keep their settings under the new name.
existing.Label = label;
infos.Add(existing);
} else {
ReceiverAreaTargetInfo created = new ReceiverAreaTargetInfo(label);
        infos.Add(created);
        targetInfosById[element.Id.ToString()] = created;
}
}
}
// Infos for elements no longer present drop out of the list here, though the map still holds them.
targetInfos.SetTargetInfos(infos);
}

/// <summary>
/// Fills the id map by label: for each element the first info whose label equals the built label is
/// taken, so with duplicate labels later infos stay unmapped. Elements with no match are skipped.
/// </summary>
private void MatchExistingTargetInfos(IDocumentContext context)
{
foreach (AudienceZoneBase zone in context.Nodes) {
string prefix = zone.Shape + " - ";
foreach (IElement2 element in zone.Shape.Elements) {
string label = prefix + element.Label;
// The as cast turns an info of another concrete type into null, which is then skipped like a miss.
ReceiverAreaTargetInfo match = targetInfos.TargetInfos.FirstOrDefault(info => info.Label == label) as ReceiverAreaTargetInfo;
if (match != null) {
targetInfosById[element.Id.ToString()] = match;
}
}
}
}

/// <summary>
/// Deep-copies the infos and rebuilds the id map so each key points at the copy of the info it
/// pointed at in other, compared by reference. Map entries whose value is not in other's list are
/// not carried over; the cost is infos times map entries.
/// </summary>
public void
CopyFrom(OptimizerSettings other)
{
parameters.CopyFrom((IOptimizerParameters)other.parameters);
targetInfosById.Clear();
List<ReceiverAreaTargetInfo>
infos = new List<ReceiverAreaTargetInfo>();
foreach (ReceiverAreaTargetInfo original in
other.targetInfos.TargetInfos) {
ReceiverAreaTargetInfo
copy = new ReceiverAreaTargetInfo(original);
infos.Add(copy);
foreach (KeyValuePair<string,
ReceiverAreaTargetInfo> entry in other.targetInfosById) {
if (entry.Value == original) {
    targetInfosById[entry.Key] = copy;
}
}
}
targetInfos.SetTargetInfos(infos);
index = other.index;
}

/// <summary>
/// Must run before any stored OptimizerSettings is loaded; it also registers OptimizerParameters,
/// which Load needs.
/// </summary>
internal static void
RegisterType()
{
FileStore.Register(TypeName, CurrentVersion, CreateInstance);
OptimizerParameters.RegisterType();
}
private static IPersistable
CreateInstance()
{
return
new OptimizerSettings(false);
}

private static readonly ModelVersion
CurrentVersion = new ModelVersion(1, 0);
}

/// <summary>
/// A single filter channel for one owner id: all amplitudes start at 1 and its sole source is built
/// from the first workspace item.
/// </summary>
internal class
InputSourceModel:
IFilterChannel
{
private readonly
SoundPath
amplitudes;
private
List<IReceiverSource>
sources;
private readonly
FrameInfo
ownerId;

public
InputSourceModel(IList<IWorkspaceItem> items, IPlacement
placement, FrameInfo owner)
{
sources = new
List<IReceiverSource>();
ownerId = owner;
// The amplitude path is sized from the placement's StartOffset spectrum, and each bin is then set
// to 1.
Spectrum spectrum = placement.StartOffset;
amplitudes = new SoundPath(spectrum);
for (int i = 0; i < amplitudes.Count; i++) {
amplitudes[i] = 1d;
}
// Only the first item is used; a null first item raises NotSupportedException.
IWorkspaceItem first = items[0];
if (first == null) {
        throw new NotSupportedException();
}
var
source = new ReceiverSource(first);
sources.Add(source);
}

public SoundPath
Amplitudes
{
get { return amplitudes; }
}

public IList<IReceiverSource>
Sources
{
// The setter copies the incoming list, so later changes to the caller's list do not reach this
// object.
set { sources = new List<IReceiverSource>(value); }
		get { return sources; }
	}

public FrameInfo
OwnerId
{
get { return ownerId; }
}
}

/// <summary>
/// Exposes the first item's surface ids as one channel group of InputSourceModel channels.
/// </summary>
internal class SourceGroupProvider:
DataObject2, IFilterChannelGroup, IDataSource
{
private readonly IDocumentSession
surface;
private readonly IList<IWorkspaceItem>
items;
private readonly IPlacement
placement;

public
SourceGroupProvider(IList<IWorkspaceItem> items, IPlacement placement)
:
base((DataObjectType)3)
{
IWorkspaceItem first = items[0];
if (first ==
null) {
    throw new NotSupportedException();
}
this.items
= items; this.placement = placement; surface = first.Surface; }

/// <summary>
/// Builds new channels and a new group on every read, one InputSourceModel per surface id, all
/// sharing the same items and placement, using the format of the first item's definition.
/// </summary>
public IList<ChannelGroupMember>
Members
{
get
{
List<IFilterChannel> channels = new List<IFilterChannel>(surface.Ids.Cast<FrameInfo>().Select(CreateInputSource));
List<ChannelGroupMember> groups = new List<ChannelGroupMember>() {
new ChannelGroupBuilder().Build(channels, items[0].Info.Definition.Format)
};
return groups;
}
	}
/// <summary>
/// Not available for this provider; any read throws.
/// </summary>
public ChannelGroupMember
PrimaryMember
{
get
{
throw new NotSupportedException();
}
}

private InputSourceModel
CreateInputSource(FrameInfo owner)
{
return new InputSourceModel(items, placement, owner);
}

}

/// <summary>
/// Holds area results keyed by frame id and copies the dictionary on every get and set.
/// </summary>
internal class ResultMap:
DataObject2, IResultMap, IDataSource
{
private Dictionary<FrameInfo, IAreaResult>
results;
private readonly FrameInfo
objectId = new FrameInfo();

public
ResultMap()
:
base((DataObjectType)0)
{
}

public FrameInfo
ObjectId
{
get { return objectId; }
}

public Dictionary<FrameInfo, IAreaResult>
Results
{
// Reading before any set throws ArgumentNullException, because results is still null and the
// Dictionary copy constructor rejects null.
get { return new Dictionary<FrameInfo, IAreaResult>(results); }
		set { results = new Dictionary<FrameInfo, IAreaResult>(value); }
	}
}

/// <summary>
/// Turns one element of a zone into triangles (three-point EdgeLoops) whose third coordinate comes
/// from element.Distance, and names it with the same "shape - label" form used for target infos.
/// </summary>
internal class MeshArea:
IMeshArea
{
private readonly
IList<EdgeLoop>
triangles;
private readonly ulong
areaId;
private readonly string
name;

public
MeshArea(AudienceZoneBase zone, IElement2 element)
{
// Rectangular and trapezoid zones get two triangles from corner points; arcs get a polar grid; any
// other zone type throws NotSupportedException.
if (zone is RectangularZone || zone is TrapezoidZone) {
triangles = Triangulate(element);
} else if (zone is ArcShape) {
triangles = Triangulate(zone as ArcShape, element);
} else {
throw new NotSupportedException();
}
areaId = element.Content.Id;
name = zone.Shape + " - " + element.Label;
}

/// <summary>
/// Builds two triangles sharing the (Left, Top) and (MaxX, MaxY) points, the other vertices being
/// (Right, Bottom) and (MinX, MinY).
/// </summary>
private static
List<EdgeLoop> Triangulate(IElement2
element)
{
IPosition topLeft = new IPosition(element.Left, element.Top, element.Distance(element.Left, element.Top, true));
IPosition bottomRight = new IPosition(element.Right, element.Bottom, element.Distance(element.Right, element.Bottom, true));
IPosition minCorner = new IPosition(element.MinX, element.MinY, element.Distance(element.MinX, element.MinY, true));
IPosition maxCorner = new IPosition(element.MaxX, element.MaxY, element.Distance(element.MaxX, element.MaxY, true));
EdgeLoop first = new EdgeLoop(new IPosition[] {
    topLeft,
    bottomRight,
    maxCorner
});
EdgeLoop second = new EdgeLoop(new IPosition[] {
    minCorner,
    topLeft,
    maxCorner
});
return new List<EdgeLoop>() {
first,
second
};
}

/// <summary>
/// Covers the ring sector between the inner and outer radius with cells about 5 degrees wide and 1
/// unit deep, two triangles per cell, centred on the arc's orientation.
/// </summary>
private static
List<EdgeLoop> Triangulate(ArcShape
arc, IElement2 element)
{
double angleStep = (5d / 180d) * Math.PI;
double radialStep = 1d;
double opening = arc.SweepAngle.Radians;
Point2D center = new Point2D(arc.CenterX, arc.CenterY);
// The inner and outer points are taken from the element's Margin/Padding and Spacing/Baseline
// pairs; only their distances from the arc centre are used.
Point2D inner = new Point2D(element.Margin, element.Padding);
Point2D outer = new Point2D(element.Spacing, element.Baseline);

double innerRadius = Math.Sqrt((inner.X - center.X) * (inner.X - center.X) + (inner.Y - center.Y) * (inner.Y - center.Y));
double outerRadius = Math.Sqrt((outer.X - center.X) * (outer.X - center.X) + (outer.Y - center.Y) * (outer.Y - center.Y));

// Counts are rounded up so cells never exceed the step; e.g. a 90 degree sweep gives 18 cells of 5
// degrees, and a 3.5 unit radial span gives 4 rings of 0.875, so 144 triangles.
int angleCount = (int)Math.Ceiling(opening / angleStep);
double angleIncrement = opening / angleCount;
// When the radii are equal radiusCount is 0, radiusIncrement is NaN and the loops below do not
// run, so an empty list is returned.
int radiusCount = (int)Math.Ceiling((outerRadius - innerRadius) / radialStep);
double radiusIncrement = (outerRadius - innerRadius) / radiusCount;

List<EdgeLoop> result = new List<EdgeLoop>();
double x;
double y;
for (int radiusIndex = 0; radiusIndex < radiusCount; radiusIndex++) {
double radius = innerRadius + radiusIndex * radiusIncrement;
for (int angleIndex = 0; angleIndex < angleCount; angleIndex++) {
double angle = angleIndex * angleIncrement;
// Angles start at orientation minus half the sweep, so the grid spans the sweep symmetrically
// around the orientation; "Next" points are one angle step further.
x = arc.CenterX + radius * Math.Cos(angle + angleIncrement + arc.Orientation.Radians - arc.SweepAngle.Radians / 2d);
y = arc.CenterY + radius * Math.Sin(angle + angleIncrement + arc.Orientation.Radians - arc.SweepAngle.Radians / 2d);
IPosition innerNext = new IPosition(x, y, element.Distance(x, y, true));

x = arc.CenterX + radius * Math.Cos(angle + arc.Orientation.Radians - arc.SweepAngle.Radians / 2d);
y = arc.CenterY + radius * Math.Sin(angle + arc.Orientation.Radians - arc.SweepAngle.Radians / 2d);
IPosition innerCurrent = new IPosition(x, y, element.Distance(x, y, true));

x = arc.CenterX + (radius + radiusIncrement) * Math.Cos(angle + angleIncrement + arc.Orientation.Radians - arc.SweepAngle.Radians / 2d);
y = arc.CenterY + (radius + radiusIncrement) * Math.Sin(angle + angleIncrement + arc.Orientation.Radians - arc.SweepAngle.Radians / 2d);
IPosition outerNext = new IPosition(x, y, element.Distance(x, y, true));
x = arc.CenterX + (radius + radiusIncrement) * Math.Cos(angle + arc.Orientation.Radians - arc.SweepAngle.Radians / 2d);
y = arc.CenterY + (radius + radiusIncrement) * Math.Sin(angle + arc.Orientation.Radians - arc.SweepAngle.Radians / 2d);
IPosition outerCurrent = new IPosition(x, y, element.Distance(x, y, true));

// The two triangles split the cell along the innerCurrent to outerNext diagonal.
EdgeLoop first = new EdgeLoop(new IPosition[] {
    innerNext,
    innerCurrent,
    outerNext
});
EdgeLoop second = new EdgeLoop(new IPosition[] {
    innerCurrent,
    outerNext,
    outerCurrent
});
result.Add(first);
result.Add(second);
}
}

return result;
}

public IList<EdgeLoop> Triangles
{
get { return triangles; }
}
public ulong AreaId
{
get { return areaId; }
}
public string Name
{
get { return name; }
}
}

/// <summary>
/// Holds the mesh areas behind a lock; readers get copies, so callers can iterate while Rebuild or
/// ReplaceAreas runs.
/// </summary>
internal class
AreaCollection:
DataObject2, IAreaCollection, IDataSource
{
private List<MeshArea>
areas = new List<MeshArea>();
private readonly object
sync = new object();

public
AreaCollection()
:
base((DataObjectType)3)
{
}

/// <summary>
/// Clears and refills the list with one MeshArea per element of each zone, in zone order; a zone
/// type MeshArea does not support throws out of the lock and leaves the list partly filled.
/// </summary>
public void
Rebuild(IList<AudienceZoneBase> zones)
{
lock (sync) {
areas.Clear();
for (int zoneIndex = 0; zoneIndex < zones.Count; zoneIndex++) {
for (int elementIndex = 0; elementIndex < zones[zoneIndex].Shape.Elements.Count; elementIndex++) {
areas.Add(new MeshArea(zones[zoneIndex], zones[zoneIndex].Shape.Elements[elementIndex]));
}
}
}
// Change notification is raised after the lock is released so handlers can read Areas without
// waiting on it.
MarkChanged();
}

public IList<IMeshArea>
Areas
{
get
{
lock (sync) {
return new List<IMeshArea>(areas);
}
}
}

/// <summary>
/// Stores the caller's list itself, not a copy, so the caller must not change it afterwards.
/// </summary>
public void
ReplaceAreas(List<MeshArea> newAreas)
{
lock (sync) {
areas = newAreas;
}
        MarkChanged();
        RaisePropertyChanged("Areas");
}

public List<MeshArea>
SnapshotAreas()
{
lock (sync) {
return new List<MeshArea>(areas);
}
}
}

/// <summary>
/// Optimization target settings for one receiver area, raising PropertyChanged when a value
/// actually changes, and persisted in both a newer and an older key layout.
/// </summary>
internal class
ReceiverAreaTargetInfo:
IReceiverAreaTargetInfo, IPersistable, global::IKeyed, IContainer2, IMatrixContainer
{
private const string
AreaTypeKey = "AT",
NonAudienceKey = "NA",
ExcludedKey = "EX",
WeightKey = "W",
RelativeTargetLevelKey = "RTL",
LevelFalloffKey = "LFO",
RelativeTargetLevelDbKey = "RTLdB",
LevelDecreasePerDoublingDbKey = "LDDDdB",
LevelDecreaseFrontToBackKey = "LDFB",
LevelDecreaseModeKey = "LDM",
CoherentChannelGroupsKey = "CCG",
NameKey = "N";
private ReceiverAreaKind
areaType;
private double
weight;
private SimulationResult
relativeTargetLevel, levelDecreasePerDoublingDistance, levelDecreaseFromFrontToBack;
private LevelDecreaseKind
levelDecreaseMode;
private List<double>
coherentChannelGroups;
private string
label;
private readonly FrameInfo
id = new FrameInfo();

private ReceiverAreaTargetInfo()
{
}

public
ReceiverAreaTargetInfo(string label)
{
this.label = label;
ResetToDefaults();
}

/// <summary>
/// Copies every setting but gets its own new id, and no PropertyChanged subscribers carry over.
/// </summary>
public
ReceiverAreaTargetInfo(ReceiverAreaTargetInfo other)
{
label = other.label;
areaType = other.areaType;
weight = other.weight;
relativeTargetLevel = other.relativeTargetLevel;
levelDecreasePerDoublingDistance = other.levelDecreasePerDoublingDistance;
levelDecreaseFromFrontToBack = other.levelDecreaseFromFrontToBack;
levelDecreaseMode = other.levelDecreaseMode;
coherentChannelGroups = new List<double>(other.CoherentChannelGroups);
}

public ReceiverAreaKind
AreaType
{
set {
if (areaType != value) {
areaType
= value;
OnPropertyChanged("AreaType");
}
}
		get { return areaType; }
	}
public double
Weight
{
set {
if (weight != value) {
weight
= value;
OnPropertyChanged("Weight");
}
}
		get { return weight; }
	}
public SimulationResult
RelativeTargetLevel
{
set {
// SimulationResult values are compared only by their Value, so a new result with an equal Value
// raises nothing and is not stored.
if (relativeTargetLevel.Value != value.Value) {
relativeTargetLevel
= value;
OnPropertyChanged("RelativeTargetLevel");
}
}
		get { return relativeTargetLevel; }
	}
public SimulationResult
LevelDecreasePerDoublingDistance
{
set {
if (levelDecreasePerDoublingDistance.Value != value.Value) {
levelDecreasePerDoublingDistance
= value;
OnPropertyChanged("LevelDecreasePerDoublingDistance");
}
}
		get { return levelDecreasePerDoublingDistance; }
	}
public SimulationResult
LevelDecreaseFromFrontToBack
{
set {
if (levelDecreaseFromFrontToBack.Value != value.Value) {
levelDecreaseFromFrontToBack
= value;
OnPropertyChanged("LevelDecreaseFromFrontToBack");
}
}
		get { return levelDecreaseFromFrontToBack; }
	}
public LevelDecreaseKind
LevelDecreaseMode
{
set {
if (levelDecreaseMode != value) {
levelDecreaseMode
= value;
OnPropertyChanged("LevelDecreaseMode");
}
}
		get { return levelDecreaseMode; }
	}
public IList<double>
CoherentChannelGroups
{
set {
// The change check compares list references, so passing any other list, even with equal contents,
// stores a copy and raises the event.
if (coherentChannelGroups != value) {
coherentChannelGroups
= new List<double>(value);
// Listeners receive the name "CoherentChannelGroupAssign", not the property name; NotifyAll uses
// the same name.
OnPropertyChanged("CoherentChannelGroupAssign");
}
}
		// Returns a copy, so changing the returned list does not change this info.
		get { return new List<double>(coherentChannelGroups); }
	}
public string
Label
{
// Setting the label raises no PropertyChanged, so a relabel alone does not mark the owning
// collection changed.
set { label = value; }
		get { return label; }
	}

public FrameInfo
Id
{
get {
return
id;
}
}
string
IPersistable.TypeName
{
get {
return
TypeName;
}
}
public ModelVersion
Version
{
get {
return
CurrentVersion;
}
}
public event
PropertyChangedEventHandler
PropertyChanged;
public void
OnPropertyChanged(string propertyName)
{
PropertyChangedEventHandler handler = PropertyChanged;
if (handler != null) {
handler(this, new PropertyChangedEventArgs(propertyName));
}
}
/// <summary>
/// Raises the event for every notifying setting except Label, for listeners that must refresh
/// everything at once.
/// </summary>
public void
NotifyAll()
{
OnPropertyChanged("AreaType");
OnPropertyChanged("Weight");
OnPropertyChanged("RelativeTargetLevel");
OnPropertyChanged("LevelDecreasePerDoublingDistance");
OnPropertyChanged("LevelDecreaseFromFrontToBack");
OnPropertyChanged("LevelDecreaseMode");
OnPropertyChanged("CoherentChannelGroupAssign");
}
public void
Load(global::IDataSource data, KeyPrefix prefix, LoadCallback callback)
{
int storedAreaType;
// The presence of the dB key marks the newer layout, where the area kind is stored as an integer.
if (data.Contains(prefix + RelativeTargetLevelDbKey)) {
    data.Read(prefix + AreaTypeKey, out storedAreaType, 0);
    areaType
= (ReceiverAreaKind)storedAreaType;
}
else {
// Older layout: the kind is derived from two flags, with NonAudience taking precedence over
// Excluded and Audience when neither is set.
bool nonAudience;
data.Read(prefix + NonAudienceKey, out nonAudience, false);
bool excluded;
data.Read(prefix + ExcludedKey, out excluded, false);
if (nonAudience) {
    areaType
= ReceiverAreaKind.NonAudience;
}
else if (excluded) {
    areaType
= ReceiverAreaKind.Excluded;
} else {
    areaType
= ReceiverAreaKind.Audience;
}
}
data.Read(prefix + WeightKey, out weight, 1d);
// The newer layout stores full SimulationResult values; the older one stores plain doubles that
// are wrapped here.
if (data.Contains(prefix + RelativeTargetLevelDbKey)) {
data.ReadValue<SimulationResult>(prefix + RelativeTargetLevelDbKey, ref relativeTargetLevel, new SimulationResult(0d));
data.ReadValue<SimulationResult>(prefix + LevelDecreasePerDoublingDbKey, ref levelDecreasePerDoublingDistance, new SimulationResult(0d));
} else {
double
relativeLevel;
data.Read(prefix + RelativeTargetLevelKey, out relativeLevel, 0d);
double falloff;
data.Read(prefix + LevelFalloffKey, out falloff, 0d);
relativeTargetLevel
= new SimulationResult(relativeLevel);
levelDecreasePerDoublingDistance
= new SimulationResult(falloff);
}
data.ReadValue<SimulationResult>(prefix + LevelDecreaseFrontToBackKey, ref levelDecreaseFromFrontToBack, new SimulationResult(0d));
int storedMode;
data.Read(prefix + LevelDecreaseModeKey, out storedMode, 0);
levelDecreaseMode
= (LevelDecreaseKind)storedMode;
coherentChannelGroups
= new List<double>();
// The list is reset first so stored values replace any groups that ResetToDefaults or an earlier
// load left.
data.Read(prefix + CoherentChannelGroupsKey, coherentChannelGroups, new List<double>());
data.Read(prefix + NameKey, ref label, "");
}

/// <summary>
/// Writes both layouts: the integer kind next to the two flags, and SimulationResults next to their
/// plain Values, so either branch of Load finds its keys.
/// </summary>
public void
Save(global::IDataSource data, KeyPrefix prefix, SaveCallback callback)
{
data.Write(prefix + AreaTypeKey, (int)areaType);
data.Write(prefix + NonAudienceKey, areaType == ReceiverAreaKind.NonAudience);
data.Write(prefix + ExcludedKey, areaType == ReceiverAreaKind.Excluded);
data.Write(prefix + WeightKey, weight);
data.WriteValue<SimulationResult>(prefix + RelativeTargetLevelDbKey, relativeTargetLevel);
data.WriteValue<SimulationResult>(prefix + LevelDecreasePerDoublingDbKey, levelDecreasePerDoublingDistance);
data.Write(prefix + RelativeTargetLevelKey, relativeTargetLevel.Value);
data.Write(prefix + LevelFalloffKey, levelDecreasePerDoublingDistance.Value);
data.WriteValue<SimulationResult>(prefix + LevelDecreaseFrontToBackKey, levelDecreaseFromFrontToBack);
data.Write(prefix + LevelDecreaseModeKey, (int)levelDecreaseMode);
data.Write(prefix + CoherentChannelGroupsKey, coherentChannelGroups);
data.Write(prefix + NameKey, label);
}

/// <summary>
/// Goes through the property setters, so each default that differs from the current field raises
/// PropertyChanged.
/// </summary>
private void
ResetToDefaults()
{
AreaType
= ReceiverAreaKind.Audience;
Weight
= 1d;
RelativeTargetLevel
= new SimulationResult(0d);
LevelDecreasePerDoublingDistance
= new SimulationResult(0d);
LevelDecreaseFromFrontToBack
= new SimulationResult(0d);
LevelDecreaseMode
= LevelDecreaseKind.PerDoublingDistance;
// The default is a single coherent channel group with value 1.
CoherentChannelGroups
= new List<double>() {
1d
};
}

internal static void
RegisterType()
{
FileStore.Register(TypeName, CurrentVersion, CreateInstance);
}
private static IPersistable
CreateInstance()
{
return
new ReceiverAreaTargetInfo();
}

private static readonly string
TypeName = "EASE.Focus2.Model.Optimizer.ReceiverAreaTargetInfo";
private static readonly ModelVersion
CurrentVersion = new ModelVersion(1, 1);
}

/// Collection of ReceiverAreaTargetInfo, i.e. contributions to the list of target criterias.
internal class
ReceiverAreaTargetInfos:
DataObject2, IReceiverAreaTargetInfos, IDataSource, IPersistable, global::IKeyed, IContainer2, IMatrixContainer
{
private const string
TargetInfosKey = "_targetInfos";
private const string
TypeName = "EASE.Focus2.Model.Optimizer.ReceiverAreaTargetInfos";
private readonly object
sync = new object();
private readonly FrameInfo
id = new FrameInfo();
private List<ReceiverAreaTargetInfo>
targetInfos = new List<ReceiverAreaTargetInfo>();

public
ReceiverAreaTargetInfos()
:
base((DataObjectType)3)
{
}

/// <summary>
/// Returns a copy taken under the lock, typed as the interface.
/// </summary>
public IList<IReceiverAreaTargetInfo>
TargetInfos
{
get
{
lock (sync) {
return new List<IReceiverAreaTargetInfo>(targetInfos);
}
}
}

public FrameInfo
Id
{
get {
return
id;
}
}
string
IPersistable.TypeName
{
get {
return
TypeName;
}
}
public ModelVersion
Version
{
get {
return
CurrentVersion;
}
}
/// <summary>
/// Keeps the caller's list itself and subscribes to every info in it, so a later property change on
/// any of them marks this collection changed; the caller must not change the list afterwards.
/// </summary>
public void
SetTargetInfos(List<ReceiverAreaTargetInfo> infos)
{
lock (sync) {
targetInfos
= infos;
}
foreach (
var info in targetInfos) {
info.PropertyChanged += OnTargetInfoPropertyChanged;
}
        RaisePropertyChanged("TargetInfos");
MarkChanged();
}
public List<ReceiverAreaTargetInfo>
GetTargetInfos()
{
lock (sync) {
return new List<ReceiverAreaTargetInfo>(targetInfos);
}
}
/// <summary>
/// Fills the current list in place with the stored infos; these infos are not subscribed to, so
/// their changes do not mark the collection until SetTargetInfos is called.
/// </summary>
public void
Load(global::IDataSource data, KeyPrefix prefix, LoadCallback callback)
{
FileStore.Load<ReceiverAreaTargetInfo>(targetInfos, data, prefix + TargetInfosKey, callback);
}
public void
Save(global::IDataSource data, KeyPrefix prefix, SaveCallback callback)
{
FileStore.Save<ReceiverAreaTargetInfo>(targetInfos, data, prefix + TargetInfosKey, callback);
}

internal static void
RegisterType()
{
FileStore.Register(TypeName, CurrentVersion, CreateInstance);
}
private static IPersistable
CreateInstance()
{
return
new ReceiverAreaTargetInfos();
}

private void
OnTargetInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
{
MarkChanged();
}

private static readonly ModelVersion
CurrentVersion = new ModelVersion(1, 0);
}

/// Calculates per group signal contribution.
internal class
ContributionCalculator:
IFilterEvaluator
{
/// <summary>
/// Finds the session whose id list contains the input's id and uses that id's position as the
/// active channel; throws when no session has it.
/// </summary>
public SoundPath[]
Evaluate(IProcessingContext context, ReceiverInput[] receivers, Tuple<FrameInfo, SoundPath> input)
{
SoundPath excitation = input.Item2;
CalculationContext calculationContext = context as CalculationContext;
foreach (IDocumentSession session in calculationContext.Sessions) {
IList<IDataObjectSource> inputs = session.Inputs;
IList<FrameInfo> ids = session.Ids;
// The channel count is taken from the surfaces of the session's first input.
IList<SurfaceMaterial> channels = inputs[0].Storage.Surfaces;
for (int inputIndex = 0; inputIndex < ids.Count; inputIndex++) {
if (ids[inputIndex].Value == input.Item1.Value) {
return ComputeGroupContributions(channels.Count, excitation, inputIndex, inputs, receivers, session.Context, calculationContext.Config.Frame);
}
}
}
throw new Exception("Specified input not found!");
}

/// <summary>
/// Feeds a channel vector holding the excitation in the active channel and silence elsewhere
/// through every input's Process in order, then sums each surface's output at all receiver
/// positions.
/// </summary>
private SoundPath[]
ComputeGroupContributions(int channelCount, SoundPath excitation, int activeChannel, IList<IDataObjectSource> inputs, ReceiverInput[] receivers, IFlowGroup group, IPathRef atmosphere)
{
List<SoundPath> current = new List<SoundPath>();
List<SoundPath> next = new List<SoundPath>();
SoundPath silence = new SoundPath(excitation.Count);
double[] distances = new double[receivers.Length];
for (int i = 0; i < silence.Count; i++) {
silence[i] = new Complex(0d, 0d);
}
for (int channel = 0; channel < channelCount; channel++) {
if (channel == activeChannel) {
current.Add(new SoundPath(excitation));
} else {
current.Add(new SoundPath(silence));
}
}
foreach (IDataObjectSource source in inputs) {
source.Storage.Process(current, next);
// Process writes into next, and the two lists are swapped so the output becomes the next stage's
// input; after the loop current holds the last stage's output.
List<SoundPath> swap = current;
current = next;
next = swap;
}
SoundPath[] result = new SoundPath[receivers.Length];
SoundPath[] partial = new SoundPath[receivers.Length];
IList<SurfaceMaterial> surfaces = ((SimulationSource)group).Surfaces;
IPosition[] positions = new IPosition[receivers.Length];
for (int receiverIndex = 0; receiverIndex < receivers.Length; receiverIndex++) {
positions[receiverIndex] = receivers[receiverIndex].Position;
}
bool first = true;
// Surfaces are paired with current by index, so current needs at least as many entries as the
// group has surfaces.
for (int surfaceIndex = 0; surfaceIndex < surfaces.Count; surfaceIndex++) {
if (!IsSilent(current[surfaceIndex])) {
if (first) {
// The first non-silent surface writes straight into result; later ones go to partial and are added
// into result, which skips a separate zeroing pass.
group.Insert(surfaces[surfaceIndex], positions, current[surfaceIndex], atmosphere, true, result, distances);
first = false;
} else {
group.Insert(surfaces[surfaceIndex], positions, current[surfaceIndex], atmosphere, true, partial, distances);
for (int receiverIndex = 0; receiverIndex < result.Length; receiverIndex++) {
result[receiverIndex].Add(partial[receiverIndex]);
}
}
}
}
// If every surface was silent, each receiver gets the same single zero-length-matched empty
// SoundPath instance.
if (first) {
SoundPath empty = new SoundPath(excitation.Count);
for (int receiverIndex = 0; receiverIndex < result.Length; receiverIndex++) {
result[receiverIndex] = empty;
}
}
return result;
}

/// <summary>
/// Exact comparison with zero: any bin that is not exactly 0 + 0i counts as sound.
/// </summary>
private bool
IsSilent(SoundPath path)
{
for (int i = 0; i < path.Count; i++) {
if (path[i] != new Complex(0d, 0d)) {
return false;
}
}
return true;
}
}

/// <summary>
/// Gives the calculator its sessions and placement, and marks itself changed when any session
/// reports a change other than a structure change.
/// </summary>
internal class
CalculationContext:
DataObject2, ISessionHost, IProcessingContext, IDataSource
{
private readonly IList<IDocumentSession>
sessions;
private readonly IPlacement
config;

public
CalculationContext(IList<IDocumentSession> sessions, IPlacement config)
:
base((DataObjectType)3)
{
this.sessions
= sessions;
foreach (IDocumentSession session in sessions) {
session.Changed += OnSessionChanged;
}
this.config = config;
MarkChanged();
}

public IList<IDocumentSession>
Sessions
{
get { return sessions; }
}

public IPlacement Config
{
get { return config; }
}

private void
OnSessionChanged(SoundSourceNetwork2.ChangeFlags flags)
{
if (flags == SoundSourceNetwork2.ChangeFlags.Structure) {
//Because MarkChanged was invoked when initialized.
return;
}
MarkChanged();
}
}

/// <summary>
/// Places a receiver at the item's X, Y and Z settings with a fixed direction along +X and a phase
/// built from the item's azimuth and tilt rotation.
/// </summary>
internal class ReceiverSource: IReceiverSource
{
private readonly IPosition
position;
private readonly IPosition
direction;
private readonly Extent
phase;

public ReceiverSource(IWorkspaceItem item)
{
direction = new IPosition(1d, 0d, 0d);
position = new IPosition(item.Settings.X, item.Settings.Y, item.Settings.Z);
phase = new Extent((IExtentBase)(RotationFactory.CreateAzimuthTilt(item.Mode.Azimuth.Radians, item.Mode.Tilt.Radians)));
}

public IPosition Position
{
get { return position; }
}
public Extent Phase
{
get { return phase; }
}
public IPosition Direction
{
get { return direction; }
}
}

/// <summary>
/// Raises Ready each time IsEnabled actually changes, in either direction; setting the same value
/// raises nothing.
/// </summary>
[
     System.ComponentModel.Composition.Export
]
internal class StateNotifier
: IReadinessSource
{
private bool isEnabled;
public bool IsEnabled
{
get { return isEnabled; }
set {
if (isEnabled != value) {
isEnabled = value;
        EventHelper.Raise(ready);
    }
}
}

private
Action
ready;
public event
Action Ready
{
add { ready += value; }
		remove { ready -= value; }
	}
}
}
