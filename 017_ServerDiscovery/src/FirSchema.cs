/*
 * Describes one FIR block: the channel position it may occupy, its availability, and a set of
 * FirLimit entries, each tied to one sample rate. GetLargestSampleRate and GetLimitsForSampleRate
 * choose among those limits by comparing sample rates. Load and Save move the nested position and
 * the limits through DataSerializers under fixed keys prefixed by the uuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LoadSave;
using LoadSave.Interface;
using IReferenceHousekeeping = SaveContext;
using IReferenceProvider = LoadContext;
using IStorage = IPropertyStore;
using BRASATRA.VirtualDSP.Schema;

namespace BRASATRA.VirtualDSP.Schema;

public class FirSchema : ISerializableData, IFromSerialized, SerializableStreamed
{
    ChannelPosition channelPosition;
    BlockAvailability blockAvailability;
    HashSet<FirLimit> limits;

    const string channelPositionKey = "ChannelPosition";
    const string availabilityKey = "Availability";
    const string limitsKey = "Limits";

    const string typeIdentifier = "BRASATRA.VirtualDSP.Schema.FIRSchema";
    static readonly Version typeVersion = new Version(1, 0);
    readonly UUId id = UUId.New();

    public FirSchema(ChannelPosition channelPosition, BlockAvailability availability, IEnumerable<FirLimit> limits)
    {
        this.channelPosition = channelPosition;
        blockAvailability = availability;
        this.limits = new HashSet<FirLimit>(limits);
    }

    FirSchema() {}

    public ChannelPosition ChannelPosition => channelPosition;
    public BlockAvailability Availability => blockAvailability;

    public nssz GetLargestSampleRate()
    {
        nssz defaultRate = default(nssz);
        // Starting at -1 lets any limit whose lwpn exceeds -1 win. With no limits the method
        // returns default(nssz), and on a tie the first limit met in set order is kept.
        var maxRate = -1.0;

        foreach (var limit in limits)
        {
            if (limit.SampleRate.lwpn > maxRate)
            {
                defaultRate = limit.SampleRate;
                maxRate = limit.SampleRate.lwpn;
            }
        }

        return defaultRate;
    }

    public IEnumerable<FirLimit> GetLimitsForSampleRate(nssz sampleRate)
    {
        // Keeps each limit whose nssz.uwvf value against the requested rate is below 0.00001,
        // instead of testing equality. The result is lazy and is evaluated again on every
        // enumeration.
        return limits.Where(f => nssz.uwvf(f.SampleRate, sampleRate) < 0.00001);
    }

    /// <summary>The names 025 calls GetLimitsForSampleRate and GetLargestSampleRate by.</summary>
    public IEnumerable<FirLimit> GetRanges(nssz sampleRate) => GetLimitsForSampleRate(sampleRate);

    public nssz GetDefaultUnit() => GetLargestSampleRate();

    public UUId Id => id;

    public void Load(IStorage data, UUId uuid, IReferenceProvider referenceProvider)
    {
        // A missing availability key falls back to the int 2.
        var availability = 2;
        data.Read(uuid + availabilityKey, out availability, 2);
        blockAvailability = (BlockAvailability)availability;

        channelPosition = (ChannelPosition)DataSerializers.TryRead(data, uuid + channelPositionKey, referenceProvider);

        // The set is replaced before it is filled, so limits from an earlier state never mix with
        // loaded ones.
        limits = new HashSet<FirLimit>();
        DataSerializers.TryReadList(limits, data, uuid + limitsKey, referenceProvider);
    }

    public void Save(IStorage data, UUId uuid, IReferenceHousekeeping referenceHousekeeping)
    {
        DataSerializers.TryWrite(channelPosition, data, uuid + channelPositionKey, referenceHousekeeping);
        data.Write(uuid + availabilityKey, (int)blockAvailability);

        DataSerializers.TryWriteList(limits, data, uuid + limitsKey, referenceHousekeeping);
    }

    public string TypeId => typeIdentifier;
    public Version TypeVersion => typeVersion;

    internal static void Register()
    {
        DataSerializers.TryRegister(typeIdentifier, typeVersion, Create);
    }

    static ISerializableData Create()
    {
        return new FirSchema();
    }
}
