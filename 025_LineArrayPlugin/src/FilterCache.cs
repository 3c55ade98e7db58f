/*
 * Wraps a filter bank so that it can be part of a signal network and be saved with it. The
 * constructor builds a ResponseProcessor bound to this bank. It also forwards both the bank's
 * structure changes and its property changes to subscribers of the explicit StructureChanged
 * event. Processing reaches the bank through Storage, whose ports wrap that processor. The
 * processor copies each input spectrum and scales every bin by GetResponse at that bin's
 * frequency. FilterResponse samples the same response on a band set and packs it together with the
 * delay in seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using LineArrayPlugin;

/// <summary>
/// A sound source's parametric equalizer (the virtual EQ, also the project's global filter): 003's
/// FilterBank as a block of 025's signal network. Its processing multiplies each spectrum by the
/// bank's complex response; it is saved with the network.
/// </summary>
public class FilterCache : FilterBank, IDataObjectSource
{
    private const string TypeId = "S4.Focus.Model.VirtualEQ";
    private const string BankKey = "B";
    private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);
    private readonly ResponseProcessor processor;
    /// <summary>
    /// Backing delegate for the explicit StructureChanged event. It is separate from the base
    /// class's StructureChanged, which the constructor subscribes to, and only OnBankChanged raises
    /// it.
    /// </summary>
    private Action structureChanged;
    /// <summary>
    /// Cache behind Filters. It stays null until the first read and is then reused until the bands
    /// no longer match it.
    /// </summary>
    private IList<FilterItem> filters;

    private FilterCache() : this(new FilterBankFactory())
    {
    }

    public FilterCache(IFilterBankFactory factory) : base(factory)
    {
        processor = new ResponseProcessor(this);
        // Both handlers end in OnBankChanged. A change to a single property, such as the gain,
        // therefore reaches subscribers as a structure change, just like adding or removing a
        // band.
        StructureChanged += OnBankChanged;
        PropertyChanged += (sender, e) => OnBankChanged();
    }

    event Action IDataObjectSource.StructureChanged
    {
        add { structureChanged += value; }
        remove { structureChanged -= value; }
    }

    FrameInfo IKeyed.Id
    {
        get { return Id; }
    }

    string IPersistable.TypeName
    {
        get { return TypeId; }
    }

    ModelVersion IContainer2.Version
    {
        get { return CurrentVersion; }
    }

    public SimulationSource Storage
    {
        // Each read builds a new ProcessorPorts around the same processor. Two reads give
        // different wrappers that process with the same bank.
        get { return new ProcessorPorts(processor); }
    }

    public bool IsBypassed
    {
        get { return GlobalBypass; }
    }

    public Decibels Gain
    {
        get { return GlobalGain; }
    }

    /// <summary>The bank's delay in seconds (GlobalDelay is in ms).</summary>
    public double Delay
    {
        // GlobalDelay of 2.5 ms gives 0.0025. FilterResponse.roes passes this value in seconds to
        // the spectrum.
        get { return GlobalDelay / 1000d; }
    }

    public bool IsInverted
    {
        get { return InvertPolarity; }
    }

    /// <summary>
    /// The bank's bands as filters, in band order; the list is made again when the bands change.
    /// </summary>
    internal IList<FilterItem> Filters
    {
        get
        {
            // The list is rebuilt when there is no cache, when the band count changed, or when any
            // position holds a different band object. The cast to object makes the comparison by
            // reference, so editing a band's settings in place keeps the cached list. Example:
            // bands A, B swapped to B, A fail the check at index 0, and the list is rebuilt.
            if (filters == null || filters.Count != Bands.Count || Enumerable.Range(0, Bands.Count).Any(i => (object)((FilterParameters)filters[i]).Band != Bands[i]))
            {
                filters = Bands.Select(band => (FilterItem)new FilterParameters((IFilterBandSettings)band)).ToList().AsReadOnly();
            }
            return filters;
        }
    }

    /// <summary>The bank's settings (band settings, gain, delay, polarity, bypass).</summary>
    public FilterState GetState()
    {
        // GetState returns a FilterState copied from the snapshot, while SetState takes the bank's
        // own BankState and hands it directly to Restore.
        BankState snapshot = Snapshot();
        FilterState state = new FilterState();
        state.Bands.AddRange(snapshot.Bands);
        state.Bypass = snapshot.Bypass;
        state.Gain = snapshot.Gain;
        state.Delay = snapshot.Delay;
        state.InvertPolarity = snapshot.InvertPolarity;
        return state;
    }

    public void SetState(BankState state)
    {
        Restore(state);
    }

    /// <summary>The bank's response, to sample on a band set (roes).</summary>
    internal FilterResponse hxli()
    {
        return new FilterResponse(this);
    }

    /// <summary>The bank's complex response at <paramref name="frequency"/> (Hz).</summary>
    public Complex GetResponse(double frequency)
    {
        return ContinuousFilter.GetResponse(frequency);
    }

    void IPersistable.Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        // The bank is loaded and saved under prefix + B. A null callback is replaced by a new one,
        // so the base Load and Save always receive a callback.
        Load(source.AsStore(), prefix + BankKey, callback ?? new LoadCallback());
    }

    void IMatrixContainer.Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        Save(source.AsStore(), prefix + BankKey, callback ?? new SaveCallback());
    }

    internal static void Register()
    {
        // EnsureRegistered runs before this type's factory is added. That factory uses the private
        // constructor, which builds a default FilterBankFactory.
        ModelRegistry.EnsureRegistered();
        FileStore.Register(TypeId, CurrentVersion, () => new FilterCache());
    }

    private void OnBankChanged()
    {
        // Copying the delegate to a local before the null check means a handler removed on another
        // thread between the check and the call cannot cause a NullReferenceException.
        Action handler = structureChanged;
        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>The bank as a one-channel 009 processor: output = input × the bank's response.</summary>
    private sealed class ResponseProcessor : IProcessor
    {
        private readonly FilterCache owner;
        private readonly ObjectIdentity identity = new ObjectIdentity();
        private readonly List<Input> inputs = new List<Input> { new Input("VEQ Input") };
        private readonly List<Output> outputs = new List<Output> { new Output("VEQ Output") };

        public ResponseProcessor(FilterCache owner)
        {
            this.owner = owner;
        }

        public IList<Output> Outputs
        {
            get { return outputs.AsReadOnly(); }
        }

        public IList<Input> Inputs
        {
            get { return inputs.AsReadOnly(); }
        }

        public string TypeName
        {
            get { return TypeId + ".Processor"; }
        }

        public ObjectIdentity Id
        {
            get { return identity; }
        }

        public bool ProcessSignals(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals)
        {
            // Only exactly one input and one output are accepted. Any other count returns false
            // without touching the outputs.
            if (inputSignals.Count != 1 || outputSignals.Count != 1)
            {
                return false;
            }
            ComplexSignal output = outputSignals[0];
            output.CopyFrom(inputSignals[0]);
            // Axis gives each bin's frequency, and without it nothing can be evaluated. The method
            // then returns false, with the output still holding an unscaled copy of the input.
            if (output.Axis == null)
            {
                return false;
            }
            for (int i = 0; i < output.Length; i++)
            {
                // Each bin is multiplied by the response at its own frequency. For example, a bin
                // at Axis[i] = 1000 Hz with value 2 and a response of 0.5 at 1000 Hz becomes 1.
                output[i] *= owner.GetResponse(output.Axis[i]);
            }
            return true;
        }

        public bool ProcessSignals(IList<VectorSignal> inputSignals, IList<VectorSignal> outputSignals)
        {
            if (inputSignals.Count != 1 || outputSignals.Count != 1)
            {
                return false;
            }
            VectorSignal output = outputSignals[0];
            output.CopyFrom(inputSignals[0]);
            if (output.Axis == null)
            {
                return false;
            }
            // In polar form the bank's response multiplies the magnitude and adds its phase.
            for (int i = 0; i < output.Length; i++)
            {
                Complex factor = owner.GetResponse(output.Axis[i]);
                IntervalSample sample = output[i];
                // Lower holds the magnitude and Upper holds the phase in radians, as Complex.Phase
                // gives it. Magnitude 2 and phase 0.1, with a response of magnitude 0.5 and phase
                // 0.2, become 1 and 0.3. The sum is not wrapped into ±π.
                output[i] = new IntervalSample(new LowerBound(sample.Lower.Value * factor.Magnitude), new UpperBound(sample.Upper.Value + factor.Phase));
            }
            return true;
        }

        public Metric TryComputeLimit(Input signalInput, ComplexSignal signalVector, out bool equal)
        {
            equal = false;
            // No limit is computed here: equal is always false, and the metric is always
            // double.MaxValue.
            return new Metric(double.MaxValue);
        }

        public void Load(IPropertyStore store, StoreKey key, LoadContext context)
        {
            // Load and Save go straight to the owning bank's Load and Save, so the processor
            // stores nothing of its own.
            owner.Load(store, key, context);
        }

        public void Save(IPropertyStore store, StoreKey key, SaveContext context)
        {
            owner.Save(store, key, context);
        }
    }
}

/// <summary>
/// A FilterCache's response: roes samples it at the centre frequencies of a band set, with the
/// bank's delay (seconds).
/// </summary>
internal class FilterResponse
{
    private readonly FilterCache filter;

    public FilterResponse(FilterCache filter)
    {
        this.filter = filter;
    }

    public SpectralTransform roes(BandSet bands)
    {
        // Samples the response once per centre frequency and splits each complex value into
        // parallel real and imaginary arrays of the same length. An empty band set gives empty
        // arrays. The delay passed on is in seconds, for example 0.0025 for a bank with 2.5 ms.
        double[] frequencies = bands.GetFrequencies();
        double[] realParts = new double[frequencies.Length];
        double[] imaginaryParts = new double[frequencies.Length];
        for (int i = 0; i < frequencies.Length; i++)
        {
            Complex value = filter.GetResponse(frequencies[i]);
            realParts[i] = value.Real;
            imaginaryParts[i] = value.Imaginary;
        }
        SpectralTransform transform = new SpectralTransform(bands);
        transform.SetSpectrum(bands, realParts, imaginaryParts, filter.Delay);
        return transform;
    }
}
