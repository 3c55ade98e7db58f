/*
 * Holds the label of one output and stores it under the uuid plus "Label". Register gives
 * DataSerializers the factory that builds the empty instance Load fills.
 */
using System;
using LoadSave;
using LoadSave.Interface;
using IReferenceHousekeeping = SaveContext;
using IReferenceProvider = LoadContext;
using IStorage = IPropertyStore;

namespace BRASATRA.VirtualDSP.Schema;

public class OutputSchema : ISerializableData, IFromSerialized, SerializableStreamed
{
    string label;

    const string labelKey = "Label";
    const string typeIdentifier = "BRASATRA.VirtualDSP.Schema.OutputSchema";
    static readonly Version typeVersion = new Version(1, 0);
    /// <summary>
    /// Each instance gets a new id; it is neither saved nor restored.
    /// </summary>
    readonly UUId id = UUId.New();

    public OutputSchema(string label)
    {
        this.label = label;
    }

    OutputSchema() {}

    public string Label => label;
    public UUId Id => id;

    public void Load(IStorage data, UUId uuid, IReferenceProvider referenceProvider)
    {
        // A missing label loads as an empty string rather than null.
        data.Read(uuid + labelKey, ref label, "");
    }

    public void Save(IStorage data, UUId uuid, IReferenceHousekeeping referenceHousekeeping)
    {
        data.Write(uuid + labelKey, label);
    }

    public string TypeId => typeIdentifier;
    public Version TypeVersion => typeVersion;

    internal static void Register()
    {
        DataSerializers.TryRegister(typeIdentifier, typeVersion, Create);
    }

    static ISerializableData Create()
    {
        return new OutputSchema();
    }
}
