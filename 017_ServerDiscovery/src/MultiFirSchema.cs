/*
 * Groups several FirSchema entries under one channel position and one availability. The
 * constructor copies the passed schemas into a HashSet, and GetFirs returns that set as is rather
 * than a copy. Load reads the availability, then the nested ChannelPosition and the FIR list
 * through DataSerializers. Save writes the same three keys. Register must run first so Create can
 * supply the empty instances that loading needs.
 */
using System;
using System.Collections.Generic;
using LoadSave;
using LoadSave.Interface;
using IReferenceHousekeeping = SaveContext;
using IReferenceProvider = LoadContext;
using IStorage = IPropertyStore;
using BRASATRA.VirtualDSP.Schema;

namespace BRASATRA.VirtualDSP.Schema;

public class MultiFirSchema : ISerializableData, IFromSerialized, SerializableStreamed
{
    ChannelPosition channelPosition;
    BlockAvailability blockAvailability;
    HashSet<FirSchema> firSchemas;

    const string channelPositionKey = "ChannelPosition";
    const string availabilityKey = "Availability";
    const string firsKey = "FIRs";

    const string typeIdentifier = "BRASATRA.VirtualDSP.Schema.MultiFIRSchema";
    static readonly Version typeVersion = new Version(1, 0);
    /// <summary>
    /// Each instance gets a new id. Load and Save build their keys from the uuid passed to them,
    /// not from this id.
    /// </summary>
    readonly UUId id = UUId.New();

    public MultiFirSchema(ChannelPosition channelPosition, BlockAvailability availability, IEnumerable<FirSchema> firSchemas)
    {
        this.channelPosition = channelPosition;
        blockAvailability = availability;
        this.firSchemas = new HashSet<FirSchema>(firSchemas);
    }

    MultiFirSchema() {}

    public ChannelPosition ChannelPosition => channelPosition;
    public BlockAvailability Availability => blockAvailability;
    public IEnumerable<FirSchema> GetFirs()
    {
        return firSchemas;
    }

    public UUId Id => id;

    public void Load(IStorage data, UUId uuid, IReferenceProvider referenceProvider)
    {
        var availability = 2;
        // A missing key yields the availability that the int 2 casts to.
        data.Read(uuid + availabilityKey, out availability, 2);
        blockAvailability = (BlockAvailability)availability;

        // Nested keys are the uuid plus a fixed suffix, so Save and Load must receive the same
        // uuid to find each other's data.
        channelPosition = (ChannelPosition)DataSerializers.TryRead(data, uuid + channelPositionKey, referenceProvider);

        // A fresh set is created before TryReadList fills it, so repeated loads do not accumulate
        // schemas.
        firSchemas = new HashSet<FirSchema>();
        DataSerializers.TryReadList(firSchemas, data, uuid + firsKey, referenceProvider);
    }

    public void Save(IStorage data, UUId uuid, IReferenceHousekeeping referenceHousekeeping)
    {
        DataSerializers.TryWrite(channelPosition, data, uuid + channelPositionKey, referenceHousekeeping);
        data.Write(uuid + availabilityKey, (int)blockAvailability);
        DataSerializers.TryWriteList(firSchemas, data, uuid + firsKey, referenceHousekeeping);
    }

    public string TypeId => typeIdentifier;
    public Version TypeVersion => typeVersion;

    internal static void Register()
    {
        DataSerializers.TryRegister(typeIdentifier, typeVersion, Create);
    }

    static ISerializableData Create()
    {
        return new MultiFirSchema();
    }
}
