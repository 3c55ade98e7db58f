/*
 * Describes one channel: its local number, its remote channel identifier, the supported sample
 * rates with the index of the default rate, and sets of FIR, multi-FIR and delay schemas. The
 * constructor copies every collection it receives, and SampleRates hands out a fresh copy on each
 * read. Load rebuilds the rates from a stored count plus one indexed key per rate and checks both
 * the count and the default index. It then fills the three sets through DataSerializers, and Save
 * writes the same keys in the same shape. Register must run before loading so DataSerializers can
 * call Create.
 */
using System;
using System.Collections.Generic;
using LoadSave;
using LoadSave.Interface;
using IReferenceHousekeeping = SaveContext;
using IReferenceProvider = LoadContext;
using IStorage = IPropertyStore;

namespace BRASATRA.VirtualDSP.Schema;

public class ChannelSchema : ISerializableData, IFromSerialized, SerializableStreamed
{
    List<nssz> sampleRates;
    /// <summary>
    /// Each rate gets its own key: the uuid, then this prefix, then the rate's index as a string,
    /// for example index 2 for the third rate.
    /// </summary>
    static string sampleRatesKey = "SampleRates";
    static string sampleRateCountKey = "SampleRateCount";
    static string defaultSampleRateIndexKey = "DefaultSampleRateIndex";

    static string firsKey = "FIRs";
    static string multiFirsKey = "MultiFIRs";
    static string delaysKey = "Delays";

    int defaultSampleRateIndex;
    HashSet<FirSchema> firSchemas;
    HashSet<MultiFirSchema> multiFirSchemas;
    HashSet<DelaySchema> delaySchemas;

    /// <summary>
    /// Builds a new list on every read, so callers cannot change the stored rates through it.
    /// </summary>
    public IList<nssz> SampleRates => new List<nssz>(sampleRates);
    public int DefaultSampleRateIndex => defaultSampleRateIndex;
    public IEnumerable<FirSchema> FIRSchemas => firSchemas;
    public IEnumerable<MultiFirSchema> MultiFIRSchemas => multiFirSchemas;
    public IEnumerable<DelaySchema> DelaySchemas => delaySchemas;

    /// <summary>The sample rates and the default one's index, as 025 reads them.</summary>
    public IList<nssz> TapBounds => SampleRates;
    public int TapKey => defaultSampleRateIndex;
    public IEnumerable<FirSchema> Groups => firSchemas;

    /// <summary>
    /// Only the public constructor sets channelNumber and channel. Load and Save never touch them,
    /// so a loaded instance keeps their default values.
    /// </summary>
    readonly int channelNumber;
    readonly crmy channel;
    static string typeIdentifier = "BRASATRA.VirtualDSP.Schema.ChannelSchema";
    static readonly Version typeVersion = new Version(1, 0);
    readonly UUId id = UUId.New();

    public ChannelSchema(int localChannel, crmy remoteChannelIndentifier, IList<nssz> sampleRates, int defaultSampleRateIndex, IEnumerable<FirSchema> firSchemas, IEnumerable<MultiFirSchema> multiFIRSchemas, IEnumerable<DelaySchema> delaySchemas)
    {
        channelNumber = localChannel;
        channel = remoteChannelIndentifier;
        this.sampleRates = new List<nssz>(sampleRates);
        this.defaultSampleRateIndex = defaultSampleRateIndex;
        this.firSchemas = new HashSet<FirSchema>(firSchemas);
        multiFirSchemas = new HashSet<MultiFirSchema>(multiFIRSchemas);
        this.delaySchemas = new HashSet<DelaySchema>(delaySchemas);
    }

    ChannelSchema() {}

    public UUId Id => id;

    public void Load(IStorage data, UUId uuid, IReferenceProvider referenceProvider)
    {
        var sampleRateCount = 0;
        data.Read(uuid + sampleRateCountKey, out sampleRateCount, 0);
        // A missing count reads as 0 and fails here, so every loaded schema holds at least one
        // rate.
        if(sampleRateCount <= 0)
            throw new Exception("Failed to load ChannelSchema. No sample rates found.");

        sampleRates = new List<nssz>();
        for (var i = 0; i < sampleRateCount; i++)
        {
            nssz sampleRate = default(nssz);
            // A missing entry for a single rate falls back to new nssz(0d).
            data.Read(uuid + sampleRatesKey + i.ToString(), ref sampleRate, new nssz(0d));
            sampleRates.Add(sampleRate);
        }

        data.Read(uuid + defaultSampleRateIndexKey, out defaultSampleRateIndex, 0);
        // With 3 rates, an index of 3 or more throws, while indices 0 to 2 pass.
        if(defaultSampleRateIndex >= sampleRateCount)
            throw new Exception("Failed to load ChannelSchema. Default index out of bounds.");

        // Each set is replaced before TryReadList fills it, so calling Load again on an instance
        // does not merge in old entries.
        firSchemas = new HashSet<FirSchema>();
        DataSerializers.TryReadList(firSchemas, data, uuid + firsKey, referenceProvider);

        multiFirSchemas = new HashSet<MultiFirSchema>();
        DataSerializers.TryReadList(multiFirSchemas, data, uuid + multiFirsKey, referenceProvider);

        delaySchemas = new HashSet<DelaySchema>();
        DataSerializers.TryReadList(delaySchemas, data, uuid + delaysKey, referenceProvider);
    }

    public void Save(IStorage data, UUId uuid, IReferenceHousekeeping referenceHousekeeping)
    {
        data.Write(uuid + sampleRateCountKey, sampleRates.Count);

        for (var i = 0; i < sampleRates.Count; i++)
            data.Write(uuid + sampleRatesKey + i.ToString(), sampleRates[i]);

        data.Write(uuid + defaultSampleRateIndexKey, defaultSampleRateIndex);

        DataSerializers.TryWriteList(firSchemas, data, uuid + firsKey, referenceHousekeeping);
        DataSerializers.TryWriteList(multiFirSchemas, data, uuid + multiFirsKey, referenceHousekeeping);
        DataSerializers.TryWriteList(delaySchemas, data, uuid + delaysKey, referenceHousekeeping);
    }

    public string TypeId => typeIdentifier;
    public Version TypeVersion => typeVersion;
    public int ChannelNumber => channelNumber;
    public crmy Channel => channel;

    internal static void Register()
    {
        DataSerializers.TryRegister(typeIdentifier, typeVersion, Create);
    }

    static ISerializableData Create()
    {
        return new ChannelSchema();
    }
}
