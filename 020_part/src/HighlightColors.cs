/*
 * Maps highlight states to colors in a dictionary, returning pink for any state without an entry,
 * and persists the map through a property store. Save writes four channels per state under a key
 * that embeds the state's integer value, then writes the list of those integers. Load reads that
 * list first and uses it to find each state's channels. Register supplies a factory so the
 * serializer can create an empty instance, which Load then fills.
 */
using PropertyPath = StoreKey;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Colors for the different highlight states of decorated objects.
/// </summary>
public class HighlightColors : IStateColorMap, IRegisteredObject, IIdentifiable, ILoadable, IBinaryPersistable
{
    #region ISerializable
    /// <summary>
    /// This private constant shares the name TypeName with the interface property, which is why
    /// that property is implemented explicitly below.
    /// </summary>
    private const string TypeName = "BRASATRA.Drawing.HighlightColor";

    private const string MapKey = "_map";

    private const string KeysKey = "Keys";

    private const string StateKey = "HighlightState";

    private const string AlphaKey = "A";

    private const string RedKey = "R";

    private const string GreenKey = "G";

    private const string BlueKey = "B";

    private static readonly ClassVersion Version
        = new ClassVersion(1, 0);
    #endregion

    #region HighlightColor

    private readonly ObjectId id
        = new ObjectId();

    /// <summary>
    /// The getter returns Color.Pink for a state with no entry instead of throwing, so unset states
    /// stand out; the setter adds or replaces an entry.
    /// </summary>
    public Color this[HighlightState hs]
    {
        get
        {
            if (colors.TryGetValue(hs, out Color color))
            {
                return color;
            }
            else
            {
                return Color.Pink;
            }
        }

        set
        {
            colors[hs] = value;
        }
    }

    private Dictionary<HighlightState, Color> colors
        = new Dictionary<HighlightState, Color>();
    #endregion

    #region ISerializable

    public ObjectId Id
    {
        get
        {
            return id;
        }
    }

    string IPersistableObject.TypeName
    {
        get
        {
            return TypeName;
        }
    }

    public ClassVersion Descriptor
    {
        get
        {
            return Version;
        }
    }

    public void Load(
        IPropertyStore store,
        PropertyPath path,
        LoadContext context)
    {
        // Load starts from an empty map, so states that were present before loading but are absent
        // from the store are dropped.
        colors = new Dictionary<HighlightState, Color>();
        int[] modifiers = null;
        // The key list holds the states as ints. Each int is concatenated to StateKey as text, so
        // state 2 produces the segment HighlightState2 under _map.
        store.trhd(path + MapKey + KeysKey, ref modifiers, new int[0]);
        foreach (int modi in modifiers)
        {
            int a = 0;
            int r = 0;
            int g = 0;
            int b = 0;

            store.trhd(path + MapKey + (StateKey + modi) + AlphaKey, ref a, 0);
            store.trhd(path + MapKey + (StateKey + modi) + RedKey, ref r, 0);
            store.trhd(path + MapKey + (StateKey + modi) + GreenKey, ref g, 0);
            store.trhd(path + MapKey + (StateKey + modi) + BlueKey, ref b, 0);

            // Add throws ArgumentException if the stored key list repeats a state.
            colors.Add(
                (HighlightState)modi,
                Color.FromArgb(
                    a,
                    r,
                    g,
                    b));
        }
    }

    public void Save(
        IPropertyStore store,
        PropertyPath path,
        SaveContext context)
    {
        // Channels are written per state inside the loop and the key list is written last; Load
        // needs that list to find any of the channels.
        List<int> modifiers = new List<int>();
        foreach (HighlightState key in colors.Keys)
        {
            modifiers.Add((int)key);

            store.trfh(
                path + MapKey + (StateKey + (int)key) + AlphaKey,
                colors[key].A);

            store.trfh(
                path + MapKey + (StateKey + (int)key) + RedKey,
                colors[key].R);

            store.trfh(
                path + MapKey + (StateKey + (int)key) + GreenKey,
                colors[key].G);

            store.trfh(
                path + MapKey + (StateKey + (int)key) + BlueKey,
                colors[key].B);
        }

        store.trfh(path + MapKey + KeysKey, modifiers.ToArray());
    }

    public static void Register()
    {
        PropertySerializer
            .atku(TypeName, Version, new TypeFactory(CreateInstance));
    }

    /// <summary>
    /// Returns an empty map, so every state reads as pink until colors are set or loaded.
    /// </summary>
    private static IRegisteredObject CreateInstance()
    {
        return new HighlightColors();
    }
    #endregion
}
