/*
 * Writes FIR filter coefficients into named cabinet sets through a schema repository that is
 * created lazily from the injected channel provider. WriteFirCabinets finds the schema by name and
 * reads its Bounds and tap count from the first source. It checks every filter against both, packs
 * the filters into cabinets of the schema's slot count, and writes the result under a static lock.
 * The other public methods answer queries about schemas by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    using Bounds = BRASATRA.VirtualDSP.Schema.nssz;
    using CabinetSet = ChannelGroupSource;
    using ChannelFactory = ChannelProvider;
    using ChannelSchemaSource = DspSchemaRepository;
    using FirSource = BRASATRA.VirtualDSP.Schema.ChannelSchema;
    using ISchemaSource = SchemaRepositoryBase;
    using Schema2 = BRASATRA.VirtualDSP.Schema.DspDescriptor;

    [Export]
    class ImpulseResponseService : ITableWriter
    {

        private readonly ChannelFactory m_ChannelFactory;
        private readonly IProjectInfo m_Customization;
        private static readonly object s_Locker = new object();
        private ISchemaSource m_reader;
        /// <summary>
        /// Each access asks the repository again; nothing is cached.
        /// </summary>
        IEnumerable<Schema2> SchemaList
        {
            get
            {
                return Reader.GetSchemas();
            }
        }


        public ImpulseResponseService(ChannelFactory channelFactory, IProjectInfo appCustomization)
        {
            Guard.NotNull(channelFactory, "channelFactory");
            Guard.NotNull(appCustomization, "appCustomization");

            m_ChannelFactory = channelFactory;
            m_Customization = appCustomization;
        }

        public void WriteFirCabinets(IList<ChannelTarget> filters, IEnumerable<double> offsetAttenuations, string schemaName, string cabinetName)
        {
            // Writing is refused unless the project info reports IsVisible.
            if (!m_Customization.IsVisible)
                throw new InvalidOperationException();

            Schema2 schema = GetSchema(schemaName);
            Bounds param = GetBounds(schema);
            // GetTapCount resolves the schema by name a second time and uses the first range of
            // the first group of the first source.
            int order = GetTapCount(schemaName, param);
            double[] aten = offsetAttenuations.ToArray();

            lock (s_Locker)
            {
                List<Cabinet> systemGroups = new List<Cabinet>();
                // Attenuations are applied only when exactly one value exists per filter; any
                // other count leaves every attenuation untouched.
                bool differentAttenuation = filters.Count == aten.Count();
                int lastGroup = schema.SlotsPerCabinet;
                var group = new Cabinet(schema);
                int groupId = 1;
                group.Name = cabinetName + " Cabinet " + groupId;
                int i = 0;
                for (int index = 0; index < filters.Count; index++)
                {
                    if (filters[index].TapCount != order)
                        throw new Exception("Tried to set FIR with invalid tap count");
                    // A filter whose Bounds differs from the schema's by more than 0.00001 is
                    // rejected.
                    if (Bounds.GetDifference(new Bounds(filters[index].SampleRate), param) > 0.00001)
                        throw new Exception("Sample rate mismatch.");

                    // A full cabinet is stored and a new one started. With SlotsPerCabinet 4 and
                    // 10 filters, this gives cabinets 1, 2 and 3 holding 4, 4 and 2 filters.
                    if (i == lastGroup)
                    {
                        systemGroups.Add(group);
                        groupId++;

                        var gCol = new Cabinet(schema);
                        gCol.Name = cabinetName + " Cabinet " + groupId;
                        group = gCol;
                        i = 0;
                    }
                    var fir = group.GetSlot(i);
                    // The filter goes into entry 0 of the slot and the attenuation into entry 1.
                    fir.GetEntry(0).Filter = filters[index];
                    if (differentAttenuation)
                        fir.GetEntry(1).Attenuation = aten[index];

                    i++;
                }
                // The last cabinet is always added, so an empty filter list still yields one empty
                // cabinet.
                systemGroups.Add(group);

                CabinetSet coefficient
                    = new CabinetSet(cabinetName.GetHashCode(), cabinetName, systemGroups);
                Reader.WriteCabinetSet(coefficient);
            }
        }

        public int GetTapCount(string schemaName, Bounds param)
        {
            // Each First call throws when the schema has no source, group or range.
            return GetSchema(schemaName).Sources.First().Groups.First().GetRanges(param).First().GetTapCount();
        }


        public Bounds GetSchemaSettings(string schemaName)
        {
            Schema2 schema = GetSchema(schemaName);
            return GetBounds(schema);
        }

        /// <summary>
        /// Gets the Bounds of the first FIR source of the given schema
        /// </summary>
        private Bounds GetBounds(Schema2 schema)
        {
            FirSource source = schema.Sources.First();
            return source.TapBounds[source.TapKey];
        }

        public bool HasSchema(string schemaName)
        {
            // Names are compared exactly and case-sensitively.
            return SchemaList.Any(schema => schema.Name == schemaName);
        }

        private Schema2 GetSchema(string schemaName)
        {

            // SingleOrDefault throws if two schemas share the name; a missing name yields null and
            // the exception below.
            Schema2 schema = SchemaList.SingleOrDefault(value => value.Name == schemaName);
            if (schema is null)
                throw new Exception(string.Format("No schema matching the name '{0}' available", schemaName));

            return schema;
        }



        private ISchemaSource Reader
        {
            get {
                // The repository is built on first use and then reused.
                if(m_reader is null)
                {
                    m_reader = new ChannelSchemaSource(m_ChannelFactory);
                }
               return m_reader;
            }
        }
    }
}
