using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LineArrayPlugin;
using S4.ObjectModel.Interfaces;

/// <summary>
/// A data object of 025's calculation (mapping points, level spectra, channel buffers): a data
/// object of the data flow (DataObjectBase: its sinks hear Updated), with property notices.
/// </summary>
public abstract class DataObject2 : DataObjectBase, IDataSource, System.ComponentModel.INotifyPropertyChanged
{
    protected DataObject2(DataObjectType type) : base(type)
    {
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>Marks the data done and tells the sinks reading this object.</summary>
    protected void NotifyUpdated()
    {
        xerj();
    }

    /// <summary>Marks the data done and tells the sinks reading this object.</summary>
    protected void MarkChanged()
    {
        NotifyUpdated();
    }

    /// <summary>Tells the listeners that every property changed, and the sinks that the data did.</summary>
    protected void InvokePropertyChanged()
    {
        RaisePropertyChanged(string.Empty);
        NotifyUpdated();
    }

    protected void RaisePropertyChanged(string propertyName)
    {
        System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

/// <summary>One channel of a buffer: its spectrum on the buffer's frequency axis.</summary>
public class AudioChannel
{
    public AudioChannel(ExecutionContext context)
    {
        Context = context;
        Spectrum = new SoundPath(context);
    }

    public ExecutionContext Context { get; private set; }

    public SoundPath Spectrum { get; private set; }

    /// <summary>
    /// The channel's frequency axis (Context; 025's name): as many values as its spectrum, and
    /// what a buffer on the same axis is made with.
    /// </summary>
    public ExecutionContext osqc
    {
        get { return Context; }
    }

    public void SetSpectrum(ComplexSignal spectrum)
    {
        Spectrum = new SoundPath(spectrum);
    }

    /// <summary>The channel's spectrum as values on its axis.</summary>
    public static explicit operator LevelSpectrum(AudioChannel channel)
    {
        return (LevelSpectrum)channel.Spectrum;
    }

    /// <summary>A channel stands for its spectrum where a spectrum is asked.</summary>
    public static implicit operator SoundPath(AudioChannel channel)
    {
        return channel == null ? null : channel.Spectrum;
    }

    /// <summary>Sets one value of the channel's spectrum.</summary>
    public void set_osqc(int index, System.Numerics.Complex value)
    {
        Spectrum[index] = value;
    }
}

/// <summary>
/// A buffer of channels in a convolution chain (the input signal of a network, or what a stage
/// gives on): IsSource marks the chain's own input; Refresh tells the stages reading it.
/// </summary>
public class ChannelInfo2 : DataObject2
{
    private readonly List<AudioChannel> channels = new List<AudioChannel>();

    public ChannelInfo2(int channelCount, bool isSource, ExecutionContext context) : base(DataObjectType.AudioData)
    {
        IsSource = isSource;
        Context = context;
        Resize(channelCount);
    }

    public bool IsSource { get; private set; }

    public ExecutionContext Context { get; private set; }

    public IList<AudioChannel> Channels
    {
        get { return channels.AsReadOnly(); }
    }

    /// <summary>The channels (025's name).</summary>
    public IList<AudioChannel> qbiq
    {
        get { return Channels; }
    }

    /// <summary>The channels' spectra.</summary>
    public IList<SoundPath> Spectra
    {
        get { return channels.Select(channel => channel.Spectrum).ToList(); }
    }

    /// <summary>Makes the buffer hold <paramref name="channelCount"/> channels (new ones silent).</summary>
    public void Resize(int channelCount)
    {
        while (channels.Count < channelCount)
        {
            channels.Add(new AudioChannel(Context));
        }
        if (channels.Count > channelCount)
        {
            channels.RemoveRange(channelCount, channels.Count - channelCount);
        }
    }

    /// <summary>Tells the stages reading this buffer that its channels changed.</summary>
    public void Refresh()
    {
        NotifyUpdated();
    }
}

/// <summary>
/// A network block as a stage of a convolution chain, and a data object of the data flow: the
/// block's changes mark it updated (its sinks and the stage run again), unless suspended.
/// </summary>
public class ConvolutionInput : DataObjectBase
{
    private int suspended;

    public ConvolutionInput(ChannelDefinition block, DataObjectType kind) : base(kind)
    {
        Block = block;
        if (block != null)
        {
            block.StructureChanged += OnBlockChanged;
        }
    }

    public ChannelDefinition Block { get; private set; }

    public void Suspend()
    {
        Interlocked.Increment(ref suspended);
    }

    /// <summary>Ends a Suspend and reports the block as changed, since changes may have been held back.</summary>
    public void Resume()
    {
        if (Interlocked.Decrement(ref suspended) <= 0)
        {
            suspended = 0;
            OnBlockChanged();
        }
    }

    public void Detach()
    {
        if (Block != null)
        {
            Block.StructureChanged -= OnBlockChanged;
        }
    }

    private void OnBlockChanged()
    {
        if (suspended > 0)
        {
            return;
        }
        Changed();
    }
}

/// <summary>
/// One stage of a convolution chain: the input buffer's channels go through the block (each block
/// input takes the input channel of its index, or the first one) and the block's outputs become
/// the output buffer's channels. It runs again when the input or the block changes, after the
/// latency set (0: at once). Runs come from the latency's timer, the UI thread and the calculation
/// workers, and chains share buffers (the project's filter stage feeds every source's chain): one
/// run at a time (Runs), the stages it sets off on its thread included.
/// </summary>
public class Convolution
{
    private static readonly object Runs = new object();
    private readonly ConvolutionInput block;
    private readonly ChannelInfo2 input;
    private readonly ChannelInfo2 output;
    private readonly object gate = new object();
    private Timer timer;
    private int latency;
    private bool pending;
    private bool detached;

    public Convolution(ConvolutionInput block, ChannelInfo2 input, ChannelInfo2 output)
    {
        this.block = block;
        this.input = input;
        this.output = output;
        input.Updated += Request;
        block.Updated += Request;
        Run();
    }

    /// <summary>Waits <paramref name="milliseconds"/> after a change before running, so that bursts of changes run once.</summary>
    public void SetLatency(int milliseconds)
    {
        latency = Math.Max(0, milliseconds);
    }

    /// <summary>Runs a pending change now, unless <paramref name="deadline"/> (ticks) has passed.</summary>
    public void RunUntil(long deadline)
    {
        if (pending && DateTime.UtcNow.Ticks <= deadline)
        {
            Run();
        }
    }

    public void Detach()
    {
        lock (gate)
        {
            detached = true;
            input.Updated -= Request;
            block.Updated -= Request;
            block.Detach();
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }
    }

    private void Request()
    {
        lock (gate)
        {
            if (detached)
            {
                return;
            }
            pending = true;
            if (latency > 0)
            {
                if (timer == null)
                {
                    timer = new Timer(state => Run(), null, latency, Timeout.Infinite);
                }
                else
                {
                    timer.Change(latency, Timeout.Infinite);
                }
                return;
            }
        }
        Run();
    }

    private void Run()
    {
        lock (Runs)
        {
            SimulationSource processor;
            lock (gate)
            {
                if (detached)
                {
                    return;
                }
                pending = false;
                processor = block.Block == null ? null : block.Block.Storage;
            }
            if (processor == null || input.Channels.Count == 0)
            {
                return;
            }
            List<SoundPath> inputs = new List<SoundPath>();
            for (int i = 0; i < processor.Sources.Count; i++)
            {
                inputs.Add(input.Channels[i < input.Channels.Count ? i : 0].Spectrum);
            }
            List<SoundPath> outputs = new List<SoundPath>();
            processor.Process(inputs, outputs);
            output.Resize(outputs.Count);
            for (int i = 0; i < outputs.Count; i++)
            {
                output.Channels[i].SetSpectrum(outputs[i]);
            }
            output.Refresh();
        }
    }
}
