/*
 * Describes which channel indices a schema element may occupy: any index, one fixed index counted
 * from the first or from the last channel, or an inclusive range. Static factories set the kind
 * and index through the private constructor, and IsValid tests a concrete position against them.
 * Load and Save store both indices and the kind as ints under the given uuid plus fixed suffixes.
 * RegisterType hands Create to DataSerializers, which lets a loader build an empty instance and
 * then call Load on it.
 */
using System;
using LoadSave;
using LoadSave.Interface;
using IReferenceHousekeeping = SaveContext;
using IReferenceProvider = LoadContext;
using IStorage = IPropertyStore;
using BRASATRA.VirtualDSP.Schema;

namespace BRASATRA.VirtualDSP.Schema;

public class ChannelPosition : ISerializableData, IFromSerialized, SerializableStreamed
{
    int firstIndex;
    int secondIndex;
    ChannelPositionType positionType;

    const string firstIndexKey = ".FirstIndex";
    const string secondIndexKey = ".SecondIndex";
    const string typeKey = ".Type";

    const string typeIdentifier = "BRASATRA.VirtualDSP.Schema.ChannelPosition";

    static readonly Version typeVersion = new Version(1, 0);

    /// <summary>
    /// Each instance gets a fresh identifier when constructed, including instances made by Create
    /// for loading; Load does not restore it.
    /// </summary>
    readonly UUId id = UUId.New();

    ChannelPosition() {}

    public static ChannelPosition CreateFree()
    {
        return new ChannelPosition
        {
            positionType = ChannelPositionType.Free
        };
    }

    /// <summary>
    /// Index 0 from the start, so only the first channel passes IsValid.
    /// </summary>
    public static ChannelPosition CreateFixedFromBegin()
    {
        return new ChannelPosition
        {
            positionType = ChannelPositionType.FixedFromBegin,
            firstIndex = 0,
        };
    }

    /// <summary>
    /// Index 0 from the end, so only the last channel passes IsValid.
    /// </summary>
    public static ChannelPosition CreateFixedFromEnd()
    {
        return new ChannelPosition
        {
            positionType = ChannelPositionType.FixedFromEnd,
            firstIndex = 0,
        };
    }

    public static ChannelPosition CreateFixedFromBeginAt(int value)
    {
        return new ChannelPosition
        {
            positionType = ChannelPositionType.FixedFromBegin,
            firstIndex = value
        };
    }

    public static ChannelPosition CreateFixedFromEndAt(int value)
    {
        return new ChannelPosition
        {
            positionType = ChannelPositionType.FixedFromEnd,
            firstIndex = value
        };
    }

    public bool IsValid(int position, int channelCount)
    {
        switch (positionType)
        {
            case (ChannelPositionType.Free):
            {
                return true;
            }
            case (ChannelPositionType.FixedFromBegin):
            {
                return position == firstIndex;
            }
            case (ChannelPositionType.FixedFromEnd):
            {
                // Counts from the end: with channelCount 8, position 7 maps to 0 and position 5
                // maps to 2, so firstIndex 2 accepts the third channel from the end.
                return (channelCount - position - 1) == firstIndex;
            }
            case (ChannelPositionType.RangeFromBegin):
            {
                // Both range bounds are inclusive. Only Load produces the two range kinds, because
                // no factory here sets secondIndex.
                return position >= firstIndex && position <= secondIndex;
            }
            case (ChannelPositionType.RangeFromEnd):
            {
                var index = channelCount - position - 1;
                return index >= firstIndex && index <= secondIndex;
            }
        }

        // Reached for any enum value outside the five handled cases, such as an unknown int read
        // back by Load.
        throw new Exception("Unknown channel position type: " + positionType.ToString());
    }

    public UUId Id => id;

    public void Load(IStorage data, UUId uuid, IReferenceProvider referenceProvider)
    {
        data.Read(uuid + firstIndexKey, out firstIndex, 0);
        data.Read(uuid + secondIndexKey, out secondIndex, 0);
        var type = 0;
        data.Read(uuid + typeKey, out type, 0);

        // The stored int is cast as is. A value outside the known kinds makes IsValid throw later.
        positionType = (ChannelPositionType) type;
    }

    public void Save(IStorage data, UUId uuid, IReferenceHousekeeping referenceHousekeeping)
    {
        data.Write(uuid + firstIndexKey, firstIndex);
        data.Write(uuid + secondIndexKey, secondIndex);
        data.Write(uuid + typeKey, (int)positionType);
    }

    public string TypeId => typeIdentifier;
    public Version TypeVersion => typeVersion;

    internal static void RegisterType()
    {
        DataSerializers.TryRegister(typeIdentifier, typeVersion, Create);
    }

    static ISerializableData Create()
    {
        return new ChannelPosition();
    }
}
