using System;
using System.Collections.Generic;
using System.ComponentModel;
using LineArrayPlugin;

/// <summary>How a receiver area counts for the optimizer.</summary>
public enum ReceiverAreaKind
{
    Audience,
    NonAudience,
    Excluded,
}

/// <summary>How the target level falls off over an audience area.</summary>
public enum LevelDecreaseKind
{
    PerDoublingDistance,
    FrontToBack,
}

/// <summary>Whether the optimized item lies inside or outside the audience areas.</summary>
public enum TargetScope
{
    Inside,
    Outside,
}

/// <summary>The optimizer's settings for one receiver area (an audience zone element).</summary>
public interface IReceiverAreaTargetInfo : INotifyPropertyChanged
{
    ReceiverAreaKind AreaType { get; set; }

    double Weight { get; set; }

    SimulationResult RelativeTargetLevel { get; set; }

    SimulationResult LevelDecreasePerDoublingDistance { get; set; }

    SimulationResult LevelDecreaseFromFrontToBack { get; set; }

    LevelDecreaseKind LevelDecreaseMode { get; set; }

    IList<double> CoherentChannelGroups { get; }

    string Label { get; set; }
}

/// <summary>The receiver-area settings of an optimization.</summary>
public interface IReceiverAreaTargetInfos
{
    IList<IReceiverAreaTargetInfo> TargetInfos { get; }
}

/// <summary>The settings of an optimization run (where the optimized item lies).</summary>
public interface IOptimizerParameters
{
    TargetScope Scope { get; set; }
}

/// <summary>The settings of an optimization run, saved with the optimizer settings.</summary>
public class OptimizerParameters : IOptimizerParameters, IMatrixContainer
{
    private const string TypeId = "S4.Focus.Model.Optimizer.OptimizerParameters";
    private const string ScopeKey = "Scope";
    private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);
    private readonly FrameInfo id = new FrameInfo();

    public TargetScope Scope { get; set; }

    public FrameInfo Id
    {
        get { return id; }
    }

    public string TypeName
    {
        get { return TypeId; }
    }

    public ModelVersion Version
    {
        get { return CurrentVersion; }
    }

    public void CopyFrom(IOptimizerParameters other)
    {
        Scope = other.Scope;
    }

    public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        int scope;
        source.Read(prefix + ScopeKey, out scope, (int)TargetScope.Inside);
        Scope = (TargetScope)scope;
    }

    public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        source.Write(prefix + ScopeKey, (int)Scope);
    }

    internal static void RegisterType()
    {
        FileStore.Register(TypeId, CurrentVersion, () => new OptimizerParameters());
    }
}

/// <summary>A receiver of the optimization: its position, orientation (Phase) and aim.</summary>
public interface IReceiverSource
{
    IPosition Position { get; }

    Extent Phase { get; }

    IPosition Direction { get; }
}

/// <summary>
/// One input channel of the optimized item as the optimizer sees it: its unit excitation
/// (Amplitudes), its receivers and the item it belongs to.
/// </summary>
public interface IFilterChannel
{
    SoundPath Amplitudes { get; }

    IList<IReceiverSource> Sources { get; }

    FrameInfo OwnerId { get; }
}

/// <summary>Channels that the optimizer filters together, under one label.</summary>
public class ChannelGroupMember
{
    public ChannelGroupMember(IEnumerable<IFilterChannel> channels, string label)
    {
        Channels = new List<IFilterChannel>(channels).AsReadOnly();
        Label = label;
    }

    public IList<IFilterChannel> Channels { get; private set; }

    public string Label { get; private set; }
}

/// <summary>The channel groups of an optimized item.</summary>
public interface IFilterChannelGroup
{
    IList<ChannelGroupMember> Members { get; }

    ChannelGroupMember PrimaryMember { get; }
}

/// <summary>A calculation context handed to the optimizer's evaluators.</summary>
public interface IProcessingContext
{
}

/// <summary>A receiver position the optimizer evaluates.</summary>
public class ReceiverInput
{
    public ReceiverInput(IPosition position)
    {
        Position = position;
    }

    public IPosition Position { get; private set; }
}

/// <summary>The spectra an input excitation gives at the receivers.</summary>
public interface IFilterEvaluator
{
    SoundPath[] Evaluate(IProcessingContext context, ReceiverInput[] receivers, Tuple<FrameInfo, SoundPath> input);
}

/// <summary>The result of the optimization for one receiver area.</summary>
public interface IAreaResult
{
    PathAttenuation Attenuation { get; }
}

/// <summary>The optimization's results by channel id.</summary>
public interface IResultMap
{
    FrameInfo ObjectId { get; }

    Dictionary<FrameInfo, IAreaResult> Results { get; set; }
}

/// <summary>A receiver area as a triangle mesh.</summary>
internal interface IMeshArea
{
    IList<EdgeLoop> Triangles { get; }

    ulong AreaId { get; }

    string Name { get; }
}

/// <summary>The receiver areas of the project as meshes.</summary>
internal interface IAreaCollection
{
    IList<IMeshArea> Areas { get; }
}

/// <summary>Puts an item's filter channels into one group, labelled by the item's format.</summary>
public class ChannelGroupBuilder
{
    public ChannelGroupMember Build<TFormat>(IEnumerable<IFilterChannel> channels, TFormat format)
    {
        return new ChannelGroupMember(channels, Convert.ToString(format, System.Globalization.CultureInfo.InvariantCulture));
    }
}
