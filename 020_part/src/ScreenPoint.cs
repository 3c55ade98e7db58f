/// <summary>
/// Immutable pair of 2d coordinates.
/// </summary>
public class ScreenPoint
{
    /// <summary>
    /// Only the constructor writes these fields, through the private setters, so a point never
    /// changes after creation.
    /// </summary>
    private double x;
    private double y;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="ScreenPoint"/> class.
    /// </summary>
    public ScreenPoint(double xValue, double yValue)
    {
        // The class does not override Equals, so two points with equal coordinates are still
        // compared by reference.
        X = xValue;
        Y = yValue;
    }

    /// <summary>
    /// Gets the x property.
    /// </summary>
    public double X
    {
        get
        {
            return x;
        }

        private set
        {
            x = value;
        }
    }

    /// <summary>
    /// Gets the y property.
    /// </summary>
    public double Y
    {
        get
        {
            return y;
        }

        private set
        {
            y = value;
        }
    }
}
