/*
 * Produces a color for each highlight state by passing one base color and the state to a strategy
 * object, and persists both through a property store. Load and Save handle the strategy under one
 * key and the base color as four separate integer channels under others. Each key is built by
 * appending a suffix to the given path, so the two methods must keep the same suffixes.
 */
using PropertyPath = StoreKey;
using System.Drawing;

/// <summary>
/// Decorator over a given highlight color strategy that depends on a single
/// color.
/// </summary>
public class HighlightColorDecorator : IStateColorMap, IRegisteredObject, IIdentifiable, ILoadable, IBinaryPersistable
{
    #region ISerializable
    /// <summary>
    /// Suffixes appended to the store path. Changing one means Load no longer finds entries saved
    /// under the old key.
    /// </summary>
    private const string StrategyKey = "_strategy";

    private const string ColorAlphaKey = "_color.A";

    private const string ColorRedKey = "_color.R";

    private const string ColorGreenKey = "_color.G";

    private const string ColorBlueKey = "_color.B";

    public const string DecoratorTypeName = "BRASATRA.Drawing.HighlightColorDecorator";

    public static readonly ClassVersion registrationDescriptor
        = new ClassVersion(1, 0);
    #endregion

    #region HighlightColorDecorator
    private Color color;

    private IHighlightStrategy strategy;

    /// <summary>
    /// A fresh id for each instance; neither Load nor Save touches it.
    /// </summary>
    private readonly ObjectId id
        = new ObjectId();

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="HighlightColorDecorator"/> class.
    /// </summary>
    public HighlightColorDecorator(Color baseColor, IHighlightStrategy highlightStrategy)
    {
        color = baseColor;
        strategy = highlightStrategy;
    }

    /// <summary>
    /// Every read calls the strategy again with the stored base color; nothing is cached between
    /// reads.
    /// </summary>
    public Color this[HighlightState state]
    {
        get
        {
            return strategy.Apply(color, state);
        }
    }
    #endregion

    #region ISerializable

    public ObjectId Id
    {
        get
        {
            return id;
        }
    }

    public string TypeName
    {
        get
        {
            return DecoratorTypeName;
        }
    }

    public ClassVersion Descriptor
    {
        get
        {
            return registrationDescriptor;
        }
    }

    public void Load(IPropertyStore store, PropertyPath path, LoadContext context)
    {
        strategy = (IHighlightStrategy)PropertySerializer.atku(
            store,
            path + StrategyKey,
            context);

        // Channels start at 0 and are passed by reference to store.trhd. Color.FromArgb throws
        // ArgumentException if any of them ends up outside 0 to 255.
        int a = 0;
        int r = 0;
        int g = 0;
        int b = 0;

        store.trhd(path + ColorAlphaKey, ref a, 0);
        store.trhd(path + ColorRedKey, ref r, 0);
        store.trhd(path + ColorGreenKey, ref g, 0);
        store.trhd(path + ColorBlueKey, ref b, 0);

        color = Color.FromArgb(
            a,
            r,
            g,
            b);
    }

    public void Save(IPropertyStore store, PropertyPath path, SaveContext context)
    {
        // Save requires the strategy to implement IBinaryPersistable; otherwise the cast throws
        // InvalidCastException before any color channel is written.
        PropertySerializer.atku((IBinaryPersistable)strategy, store, path + StrategyKey, context);

        // Byte channels are written separately, read back as ints by Load and recombined there
        // with Color.FromArgb.
        store.trfh(path + ColorAlphaKey, color.A);
        store.trfh(path + ColorRedKey, color.R);
        store.trfh(path + ColorGreenKey, color.G);
        store.trfh(path + ColorBlueKey, color.B);
    }
    #endregion
}
