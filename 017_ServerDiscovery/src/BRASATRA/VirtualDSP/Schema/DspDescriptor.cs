/*
 * Describes a DSP type: a numeric descriptor id, an output count, channel schemas, a type name and
 * one output schema per output name. Several properties read the same field under other names:
 * OutputCount, SlotCount and SlotsPerCabinet give outputCount, pesn and Name give typeName, and
 * Channels and Sources give the channel list. Register binds the type identifier to Create, which
 * makes an empty instance whose Load fills every field. Save writes the same keys, each appended
 * to the uuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LoadSave;
using LoadSave.Interface;

namespace BRASATRA.VirtualDSP.Schema
{
    /// <summary>
    /// A DSP type as a server describes it: its type name (pesn), its outputs and the capabilities
    /// of its channels.
    /// </summary>
    public class DspDescriptor : ISerializableData, IFromSerialized, SerializableStreamed
    {
        ulong descriptorId;
        int outputCount;
        List<ChannelSchema> channels;
        string typeName;
        List<OutputSchema> outputs;

        const string descriptorIdKey = "DescriptorId";
        const string outputCountKey = "OutputCount";
        const string channelsKey = "Channels";
        const string typeNameKey = "TypeName";
        const string outputsKey = "Outputs";

        const string typeIdentifier = "BRASATRA.VirtualDSP.Schema.DspDescriptor";
        static readonly Version typeVersion = new Version(1, 0);
        /// <summary>
        /// Each instance gets a new UUId; Save does not write it and Load does not restore it.
        /// </summary>
        readonly UUId id = UUId.New();

        public DspDescriptor(ulong descriptorId, int outputCount, IEnumerable<ChannelSchema> channels, string typeName, IEnumerable<string> outputNames)
        {
            this.descriptorId = descriptorId;
            this.outputCount = outputCount;
            // The channels are copied into a list owned by this object.
            this.channels = new List<ChannelSchema>(channels);
            this.typeName = typeName;
            outputs = outputNames.Select(name => new OutputSchema(name)).ToList();
        }

        /// <summary>
        /// Only Create uses this constructor, and every field stays unset until Load runs.
        /// </summary>
        DspDescriptor() {}

        public ulong DescriptorId => descriptorId;
        public int OutputCount => outputCount;
        public IEnumerable<ChannelSchema> Channels => channels;
        public IEnumerable<OutputSchema> Outputs => outputs;

        /// <summary>The DSP type's unique name.</summary>
        public string pesn => typeName;

        /// <summary>The name 025 looks a schema up by: the DSP type's name.</summary>
        public string Name => typeName;

        /// <summary>How many output channels (slots) one device of this type has.</summary>
        public int SlotCount => outputCount;

        public int SlotsPerCabinet => outputCount;

        /// <summary>The channel schemas, as 025 reads them.</summary>
        public IEnumerable<ChannelSchema> Sources => channels;

        public UUId Id => id;

        public void Load(IPropertyStore data, UUId uuid, LoadContext referenceProvider)
        {
            string idText = null;
            // The id is stored as decimal text. A missing key leaves null, and text that is not a
            // ulong also fails TryParse; both cases throw.
            data.Read(uuid + descriptorIdKey, ref idText, null);
            if (!ulong.TryParse(idText, out descriptorId))
                throw new Exception("Failed to load DspDescriptor. No id found.");
            // A missing output count reads as 0, and a missing type name reads as empty.
            data.Read(uuid + outputCountKey, out outputCount, 0);
            data.Read(uuid + typeNameKey, ref typeName, "");

            // These are fresh lists because TryReadList adds to its target rather than replacing
            // it.
            channels = new List<ChannelSchema>();
            DataSerializers.TryReadList(channels, data, uuid + channelsKey, referenceProvider);
            outputs = new List<OutputSchema>();
            DataSerializers.TryReadList(outputs, data, uuid + outputsKey, referenceProvider);
        }

        public void Save(IPropertyStore data, UUId uuid, SaveContext referenceHousekeeping)
        {
            // ToString gives the decimal text that Load parses back, so 42 is stored as "42".
            data.Write(uuid + descriptorIdKey, descriptorId.ToString());
            data.Write(uuid + outputCountKey, outputCount);
            data.Write(uuid + typeNameKey, typeName);
            DataSerializers.TryWriteList(channels, data, uuid + channelsKey, referenceHousekeeping);
            DataSerializers.TryWriteList(outputs, data, uuid + outputsKey, referenceHousekeeping);
        }

        public string TypeId => typeIdentifier;
        public Version TypeVersion => typeVersion;

        /// <summary>
        /// Binds the type identifier and version 1.0 to Create.
        /// </summary>
        internal static void Register()
        {
            DataSerializers.TryRegister(typeIdentifier, typeVersion, Create);
        }

        static ISerializableData Create()
        {
            return new DspDescriptor();
        }
    }
}
