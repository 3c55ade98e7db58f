/*
 * Wraps a SoundSourceNetwork2 and three processor arrays, for delays, gains and output filters,
 * into one document session that can be saved, loaded and edited. Both constructors create the
 * arrays first, hand them to the inner network as its levelled components, and forward the
 * network's StateChanged to this object's Changed event. Most members pass straight through to the
 * inner network; the rest read or write the arrays, converting gains between decibels and
 * amplitude. RegisterModel gives FileStore a factory for this type and registers the three
 * collection types it persists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Scalar = LowerBound;

namespace LineArrayPlugin
{
    internal class SoundSourceNetwork : IDocumentSession, IPersistable, global::IKeyed, IContainer2, IMatrixContainer, System.IDisposable
    {
        private readonly SoundSourceNetwork2 network;
        /// <summary>
        /// Load replaces each array's collection through its Source setter, while the inner network
        /// keeps the same array objects.
        /// </summary>
        private ProcessorArray<MappingPoint> delays;
        private ProcessorArray<SimulationOutput> gains;
        private ProcessorArray<FilterEntry> outputFilters;
        private System.Action<SoundSourceNetwork2.ChangeFlags> changed;

        /// <summary>
        /// Used by CreateInstance when FileStore builds an instance; it takes no group or spectrum.
        /// </summary>
        internal SoundSourceNetwork()
        {
            // The arrays must exist before the inner network is built, because their references go
            // into its list; otherwise the list would hold nulls.
            CreateProcessors();
            network = new SoundSourceNetwork2(new List<ILevelled> { delays, gains, outputFilters });
            network.StateChanged += OnStateChanged;
        }

        public SoundSourceNetwork(IFlowGroup group, Spectrum spectrum)
        {
            CreateProcessors();
            network = new SoundSourceNetwork2(group, spectrum, new List<ILevelled> { delays, gains, outputFilters });
            network.StateChanged += OnStateChanged;
        }

        /// <summary>
        /// Read through the array each time, so after Load it returns the loaded collection.
        /// </summary>
        public MappingPointCollection<FilterEntry> Cache
        {
            get
            {
                return outputFilters.Source;
            }
        }

        public FilterList<FilterEntry> OutputFilterItems
        {
            get
            {
                return network.FilterBlock;
            }
        }

        public FrameInfo Id
        {
            get
            {
                return network.Id;
            }
        }

        public string TypeName
        {
            get
            {
                return network.TypeName;
            }
        }

        /// <summary>
        /// Explicit, so callers through IContainer2 get the network's model version, while the
        /// public Version property below means the active filter set id.
        /// </summary>
        ModelVersion IContainer2.Version
        {
            get
            {
                return network.Version;
            }
        }

        public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
        {
            // The network is saved first, then each collection under the prefix plus a fixed
            // suffix; Load reads the same three keys.
            network.Save(source, prefix, callback);
            FileStore.Save(delays.Source, source, $"{prefix}Delays", callback);
            FileStore.Save(gains.Source, source, $"{prefix}Gains", callback);
            FileStore.Save(outputFilters.Source, source, $"{prefix}OutputFilter", callback);
        }

        public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
        {
            // Each cast throws InvalidCastException if the stored object is not a FilterList of
            // the matching type, and delays and gains are read without checking that their keys
            // exist.
            delays.Source = (FilterList<MappingPoint>)FileStore.Load(source, $"{prefix}Delays", callback);
            gains.Source = (FilterList<SimulationOutput>)FileStore.Load(source, $"{prefix}Gains", callback);
            // Output filters are optional: without the key, the collection created in
            // CreateProcessors stays in place.
            if (FileStore.Contains(source, $"{prefix}OutputFilter")) outputFilters.Source = (FilterList<FilterEntry>)FileStore.Load(source, $"{prefix}OutputFilter", callback);
            // The network loads last, after all three arrays hold their loaded collections.
            network.Load(source, prefix, callback);
        }

        public void Dispose()
        {
            network.Detach();
        }

        public IList<PathAttenuation> Layers
        {
            get
            {
                return network.Filters;
            }
        }

        /// <summary>The output channels' filters: Layers by the name the DSP export reads.</summary>
        public IList<PathAttenuation> Channels
        {
            get
            {
                return Layers;
            }
        }

        /// <summary>The input matrix: Model by the name the DSP export reads.</summary>
        public SoundSourceInputMatrix InputMatrix
        {
            get
            {
                return Model;
            }
        }

        /// <summary>The filter bank of the source's output, its VEQ.</summary>
        public OutputElement Output
        {
            get
            {
                return Palette;
            }
        }

        /// <summary>The gain of each output in dB, in order.</summary>
        public IEnumerable<double> ryhf()
        {
            // Builds the list eagerly through GetValue, one entry per gain processor; with no
            // gains it is empty.
            var gainsInDb = new List<double>();
            for (int index = 0; index < gains.Source.Count; index++)
            {
                gainsInDb.Add(GetValue(index));
            }

            return gainsInDb;
        }

        public MappingPointCollection<MappingPoint> Bindings
        {
            get
            {
                return delays.Source;
            }
        }

        public SourceLevel Palette
        {
            get
            {
                return network.VirtualEQ;
            }
        }

        public SoundSourceNetwork2.FilterMode Mode
        {
            get
            {
                return network.ActiveFilterMode;
            }

            set
            {
                network.ActiveFilterMode = value;
            }
        }

        public IList<IDataObjectSource> Sources
        {
            get
            {
                return network.PlaybackActivePropertyContainers;
            }
        }

        public IList<IDataObjectSource> Outputs
        {
            get
            {
                return network.InputBlocks;
            }
        }

        public IList<IDataObjectSource> Inputs
        {
            get
            {
                return network.SourceBlocks;
            }
        }

        public IList<FrameInfo> Ids
        {
            get
            {
                return network.FilterIDs;
            }
        }

        public SimulationOutput Options
        {
            get
            {
                return network.MaxGain;
            }
        }

        public SoundSourceInputMatrix Model
        {
            get
            {
                return network.SoundSourceInMatrix;
            }
        }

        public IFlowGroup Context
        {
            get
            {
                return network.SoundSource;
            }
        }

        /// <summary>
        /// Pairs of filter set id and name; the ids are the values taken by Version, SetMode and
        /// Delete.
        /// </summary>
        public IEnumerable<Tuple<ulong, string>> Names
        {
            get
            {
                return network.FilterSetIDsAndNames;
            }
        }

        /// <summary>
        /// Distinct from the explicit IContainer2.Version: this gets or sets which filter set is
        /// active.
        /// </summary>
        public ulong Version
        {
            get
            {
                return network.ActiveFilterSetId;
            }

            set
            {
                network.ActiveFilterSetId = value;
            }
        }

        public event System.Action<SoundSourceNetwork2.ChangeFlags> Changed
        {
            add
            {
                System.Action<SoundSourceNetwork2.ChangeFlags> b;
                b = changed;

                System.Action<SoundSourceNetwork2.ChangeFlags> a;
                do
                {
                    a = b;
                    // Lock-free subscribe: CompareExchange is retried until no other thread has
                    // replaced the delegate between the read and the swap.
                    b = System.Threading.Interlocked.CompareExchange(ref changed, (System.Action<SoundSourceNetwork2.ChangeFlags>)System.Delegate.Combine(a, value), a);
                }
                while (b != a);
            }

            remove
            {
                System.Action<SoundSourceNetwork2.ChangeFlags> b;
                b = changed;

                System.Action<SoundSourceNetwork2.ChangeFlags> a;
                do
                {
                    a = b;
                    b = System.Threading.Interlocked.CompareExchange(ref changed, (System.Action<SoundSourceNetwork2.ChangeFlags>)System.Delegate.Remove(a, value), a);
                }
                while (b != a);
            }
        }

        public SimulationSource Snapshot()
        {
            return network.GetInputPorts();
        }

        public void SetWeights(IList<double> weights)
        {
            // Writes the weights into the delays by index: a shorter list leaves later delays
            // unchanged, and every index used must exist in the delay collection.
            for (int index = 0; index < weights.Count; index++)
            {
                delays.Source[index].Delay = weights[index];
            }
        }

        public IList<double> GetWeights()
        {
            var weights = new List<double>();
            // Reads every delay in order, so the result can be passed back to SetWeights
            // unchanged.
            for (int index = 0; index < delays.Source.Count; index++)
            {
                weights.Add(delays.Source[index].Delay);
            }

            return weights;
        }

        public OptimizerSettings GetStatus()
        {
            return network.GetOptSettings();
        }

        public void SetMode(ulong filterSetId, SoundSourceNetwork2.FilterMode mode)
        {
            // Sets the active filter set and its mode together in one call to the network.
            network.SetState(filterSetId, mode);
        }

        public ulong Import(string name, IDictionary<FrameInfo, PathAttenuation> filters, OptimizerSettings settings)
        {
            // Returns the id the network assigns to the new filter set.
            return network.AddFilterSet(name, filters, settings);
        }

        public void Delete(ulong filterSetId)
        {
            network.RemoveFilterSet(filterSetId);
        }

        public void Apply(SoundSourceNetwork other)
        {
            // Copies the other session's inner network into this one; other must not be null,
            // because its network field is read.
            network.CopyFrom(other.network);
        }

        public void Load(IPathSink sink)
        {
            network.ProcessAudio(sink);
        }

        public double GetValue(int index)
        {
            // Converts the stored linear amplitude of one output's gain to decibels.
            return DecibelConverter.AmplitudeToDb(gains.Source[index].Gain.Value);
        }

        public void SetValue(int index, double value)
        {
            // Converts decibels to amplitude as 10^(dB/20): 0 dB gives 1, −6 dB about 0.501 and 20
            // dB gives 10, wrapped in a Scalar, the alias for LowerBound.
            gains.Source[index].Gain = new Scalar(System.Math.Pow(10, value / 20));
        }

        private void CreateProcessors()
        {
            delays = new ProcessorArray<MappingPoint>(new ArrayFactory(), new DelayProcessorFactory());
            gains = new ProcessorArray<SimulationOutput>(new ArrayFactory(), new GainProcessorFactory());
            outputFilters = new ProcessorArray<FilterEntry>(new ArrayFactory(), new OutputFilterProcessorFactory());
        }

        private void OnStateChanged(SoundSourceNetwork2.ChangeFlags flags)
        {
            // Reads the field once; with no subscribers nothing is invoked.
            changed?.Invoke(flags);
        }

        internal static void RegisterModel()
        {
            // Registers the model key with its default version and CreateInstance as factory, then
            // each collection type under the Name of a throwaway element.
            FileStore.Register("S4.Focus.Model.SoundSourceNetwork", SoundSourceNetwork2.ParamNames.DefaultVersion, CreateInstance);
            FilterList<MappingPoint>.Register(new MappingPoint().Name);
            FilterList<SimulationOutput>.Register(new SimulationOutput().Name);
            // The entry built here is used only to read its Name.
            FilterList<FilterEntry>.Register(new FilterEntry(new FilterSource(new PathAttenuation(new RegularSpectrum(1, 1, 2)))).Name);
        }

        private static IPersistable CreateInstance()
        {
            return new SoundSourceNetwork();
        }
    }
}
