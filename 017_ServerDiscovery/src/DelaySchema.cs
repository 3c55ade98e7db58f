/*
 * Describes a delay block: the channel position it may take, its availability, and a maximum and a
 * resolution stored as doubles. The position is a nested ChannelPosition that goes through
 * DataSerializers under its own key. The other values are written directly under the uuid plus
 * fixed suffixes. Register must run before any load so Create can supply the empty instance that
 * Load fills.
 */
using System;
using LoadSave;
using LoadSave.Interface;
using IReferenceHousekeeping = SaveContext;
using IReferenceProvider = LoadContext;
using IStorage = IPropertyStore;
using BRASATRA.VirtualDSP.Schema;

namespace BRASATRA.VirtualDSP.Schema;

public class DelaySchema : ISerializableData, IFromSerialized, SerializableStreamed
{
    BlockAvailability blockAvailability;
    double maximum;
    ChannelPosition channelPosition;
    double resolution;

    const string channelPositionKey = "ChannelPosition";
    const string availabilityKey = "Availability";
    const string maximumKey = "Maximum";
    const string resolutionKey = "Resolution";

    const string typeIdentifier = "BRASATRA.VirtualDSP.Schema.DelaySchema";
    static readonly Version typeVersion = new Version(1, 0);
    readonly UUId id = UUId.New();

    public DelaySchema(ChannelPosition channelPosition, BlockAvailability availability, double maximum, double resolution)
    {
        this.channelPosition = channelPosition;
        blockAvailability = availability;
        this.maximum = maximum;
        this.resolution = resolution;
    }

    DelaySchema() {}

    public ChannelPosition ChannelPosition => channelPosition;
    public BlockAvailability Availability => blockAvailability;
    public double Maximum => maximum;
    public double Resolution => resolution;
    public UUId Id => id;

    public void Load(IStorage data, UUId uuid, IReferenceProvider referenceProvider)
    {
        // The int 2 is both the starting value and the read default, so a missing key yields the
        // BlockAvailability that 2 casts to.
        var availability = 2;
        data.Read(uuid + availabilityKey, out availability, 2);
        blockAvailability = (BlockAvailability)availability;

        // This is a hard cast: any object type other than ChannelPosition returned by TryRead
        // throws InvalidCastException.
        channelPosition = (ChannelPosition)DataSerializers.TryRead(data, uuid + channelPositionKey, referenceProvider);
        // A missing maximum or resolution reads as 0.
        data.Read(uuid + maximumKey, ref maximum, 0d);
        data.Read(uuid + resolutionKey, ref resolution, 0d);
    }

    public void Save(IStorage data, UUId uuid, IReferenceHousekeeping referenceHousekeeping)
    {
        DataSerializers.TryWrite(channelPosition, data, uuid + channelPositionKey, referenceHousekeeping);
        data.Write(uuid + availabilityKey, (int)blockAvailability);
        data.Write(uuid + maximumKey, maximum);
        data.Write(uuid + resolutionKey, resolution);
    }

    public string TypeId => typeIdentifier;
    public Version TypeVersion => typeVersion;

    internal static void Register()
    {
        DataSerializers.TryRegister(typeIdentifier, typeVersion, Create);
    }

    static ISerializableData Create()
    {
        return new DelaySchema();
    }
}
