using System.Collections.Generic;
using System.Linq;
using BRASATRA.VirtualDSP.Schema;

namespace LineArrayPlugin
{
    /// <summary>
    /// One device of a DSP type (017's DspDescriptor) as it is filled before sending: a slot for
    /// each output. 018 reads the outputs' FIR taps and gains through DspNode.
    /// </summary>
    internal class Cabinet : DspNode
    {
        public Cabinet(DspDescriptor schema)
            : base(schema, null, null, null)
        {
            Slots = Enumerable.Range(0, schema.SlotCount).Select(index => new CabinetSlot(new SlotDefinition(schema, index))).ToList();
        }

        public string Name
        {
            get { return Label; }
            set { Label = value; }
        }

        public IList<CabinetSlot> Slots { get; }

        public CabinetSlot GetSlot(int index)
        {
            return Slots[index];
        }

        /// <summary>A bypassed FIR, or one without taps, sends none.</summary>
        public override IList<double[]> OutputFirs
        {
            get
            {
                return Slots.Select(slot => slot.GetEntry(0))
                    .Select(entry => entry.Bypassed || entry.Filter == null || entry.Filter.TapCount == 0 ? null : entry.Filter.Coefficients.ToArray())
                    .ToList();
            }
        }

        public override IList<double> OutputGains
        {
            get { return Slots.Select(slot => slot.GetEntry(1).Attenuation).ToList(); }
        }
    }

    /// <summary>Whether a slot's output has a channel schema, and so takes a channel.</summary>
    internal enum SlotKind
    {
        Inactive = 0,
        Active = 1
    }

    /// <summary>The channel schema of one output of a DSP type: the one with its channel number.</summary>
    internal class SlotDefinition
    {
        public SlotDefinition(DspDescriptor schema, int index)
        {
            Index = index;
            Schema = schema.Channels.FirstOrDefault(channel => channel.ChannelNumber == index);
        }

        public int Index { get; }

        public ChannelSchema Schema { get; }

        public SlotKind Kind
        {
            get { return Schema == null ? SlotKind.Inactive : SlotKind.Active; }
        }
    }

    /// <summary>
    /// One output of a cabinet: the inputs linked to it, its FIR block, its multi-FIR block and its
    /// chain, entry 0 the FIR and entry 1 the gain.
    /// </summary>
    internal class CabinetSlot
    {
        private readonly SlotEntry[] entries;

        public CabinetSlot(SlotDefinition definition)
        {
            Definition = definition;
            Inputs = new List<InputNode>();
            FirSchema fir = definition.Schema?.FIRSchemas.FirstOrDefault();
            MultiFirSchema multiFir = definition.Schema?.MultiFIRSchemas.FirstOrDefault();
            Filter = fir == null ? null : new FirStage(fir);
            Group = multiFir == null ? null : new FirStageGroup(multiFir);
            entries = new[] { Filter ?? new SlotEntry(), new SlotEntry() };
        }

        public SlotDefinition Definition { get; }

        public List<InputNode> Inputs { get; set; }

        public FirStageGroup Group { get; }

        public FirStage Filter { get; }

        public SlotEntry GetEntry(int index)
        {
            return entries[index];
        }
    }

    /// <summary>A block of a slot's chain: a FIR filter and a gain in dB, each may be bypassed.</summary>
    internal class SlotEntry
    {
        public ChannelTarget Filter { get; set; }

        public double Attenuation { get; set; }

        public bool Bypassed { get; set; }
    }

    /// <summary>
    /// A FIR block. Its target starts as an empty filter for the block's schema, which gives the
    /// sample rates and tap ranges a designed filter may use.
    /// </summary>
    internal class FirStage : SlotEntry
    {
        public FirStage(FirSchema schema)
        {
            Filter = new ChannelTarget(schema);
        }

        public ChannelTarget Target
        {
            get { return Filter; }
            set { Filter = value; }
        }
    }

    /// <summary>A multi-FIR block: one FIR block for each FIR schema of its own.</summary>
    internal class FirStageGroup
    {
        public FirStageGroup(MultiFirSchema schema)
        {
            Filters = schema.GetFirs().Select(fir => new FirStage(fir)).ToList();
        }

        public bool Bypassed { get; set; }

        public IList<FirStage> Filters { get; }
    }

    /// <summary>What an input node of a slot stands for.</summary>
    internal enum NodeKind
    {
        Source = 0,
        Path = 1,
        Input = 2
    }

    /// <summary>An input linked to a slot: a source, its path, then the path's input.</summary>
    internal class InputNode
    {
        public string Name { get; set; }

        public long Id { get; set; }

        public NodeKind Kind { get; set; }

        public InputNode Child { get; set; }
    }
}
