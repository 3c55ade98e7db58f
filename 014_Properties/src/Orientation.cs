/// <summary>
/// Encapsulates a triple of three angles and provides some useful methods on triples.
/// All angles are in degrees.
/// </summary>
public class Orientation : Spatial
{
    /// <summary>
    /// These are the same factors Angle uses: π/180 and 180/π.
    /// </summary>
    public const double DegToRad = 0.017453292519943295;
    public const double RadToDeg = 57.29577951308232;

    private Angle horizontal;
    private Angle rotation;
    private Angle vertical;

    #region Init

    /// <summary>
    /// Creates a new angle triple with all angles set to zero.
    /// </summary>
    public Orientation() : this(0, 0, 0)
    {
    }

    /// <summary>
    /// Creates a new angle triple with the given angles.
    /// </summary>
    public Orientation(double horizontalDegrees, double verticalDegrees, double rotationDegrees)
    {
        // Each angle is wrapped into (-180, 180] and uses the signed range.
        horizontal = new Angle(horizontalDegrees);
        vertical = new Angle(verticalDegrees);
        rotation = new Angle(rotationDegrees);
    }

    /// <summary>
    /// Creates a new angle triple with the given angles.
    /// </summary>
    public Orientation(Angle horizontalAngle, Angle verticalAngle, Angle rotationAngle) : this(horizontalAngle.Degrees, verticalAngle.Degrees, rotationAngle.Degrees)
    {

    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the horizontal angle, positiv is right.
    /// </summary>
    public Angle Horizontal
    {
        get
        {
            return horizontal;
        }
        set
        {
            // Keeps the caller's instance, so later changes to it show up here. An instance with
            // equal reported degrees is not adopted, and the old one stays.
            if (horizontal != value)
            {
                horizontal = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the rotation angle, positiv is clockwise.
    /// </summary>
    public Angle Rotation
    {
        get
        {
            return rotation;
        }
        set
        {
            if (rotation != value)
            {
                rotation = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the vertical angle, positiv is up.
    /// </summary>
    public Angle Vertical
    {
        get
        {
            return vertical;
        }
        set
        {
            if (vertical != value)
            {
                vertical = value;
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a cloned copy of this anlge triple.
    /// </summary>
    public Orientation Clone()
    {
        // Builds new Angle instances from the reported degrees. UsePositiveRange is not carried
        // over.
        return new Orientation(horizontal, vertical, rotation);
    }

    /// <summary>
    /// Copies this anlge triple to the specified target triple.
    /// </summary>
    /// <param name="target">The target triple.</param>
    public void CopyTo(Orientation target)
    {
        // Writes into the target's existing Angle instances, so anyone holding those instances
        // sees the change.
        target.Vertical.Degrees = Vertical.Degrees;
        target.Rotation.Degrees = Rotation.Degrees;
        target.Horizontal.Degrees = Horizontal.Degrees;
    }

    /// <summary>
    /// Copies the specified source triple into this triple.
    /// </summary>
    /// <param name="source">The source triple.</param>
    public void CopyFrom(Orientation source)
    {
        Horizontal.Degrees = source.Horizontal.Degrees;
        Vertical.Degrees = source.Vertical.Degrees;
        Rotation.Degrees = source.Rotation.Degrees;
    }

    /// <summary>
    /// Returns a string representation of this angle triple.
    /// </summary>
    /// <returns>The string representation.</returns>
    public override string ToString()
    {
        // Angle does not implement IFormattable, so F2 is ignored and each part prints through
        // Angle.ToString.
        return string.Format("H={0:F2}, V={1:F2}, R={2:F2}", Horizontal, Vertical, Rotation);
    }

    public void Load(SettingsStore store, string key)
    {
        // The keys are the given key plus .Hor, .Ver and .Rot, for example cam.Hor, and they must
        // match Save. Loaded values pass through the Degrees setter and are wrapped.
        Horizontal.Degrees = store.miuk(key + ".Hor", Horizontal.Degrees);
        Vertical.Degrees = store.miuk(key + ".Ver", Vertical.Degrees);
        Rotation.Degrees = store.miuk(key + ".Rot", Rotation.Degrees);
    }

    public void Save(SettingsStore store, string key)
    {
        store.miuz(key + ".Hor", Horizontal.Degrees);
        store.miuz(key + ".Ver", Vertical.Degrees);
        store.miuz(key + ".Rot", Rotation.Degrees);
    }
    #endregion
}
