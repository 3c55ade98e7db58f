/// <summary>
/// Defines a class that encapsulates additional parameters of a mouse event notification on a chart.
/// </summary>
public class ChartMouseEventArgs : System.EventArgs
{
    /// <summary>
    /// Associated chart area control.
    /// </summary>
    public Direction ChartArea;
    /// <summary>
    /// Mouse event arguments.
    /// </summary>
    public System.Windows.Forms.MouseEventArgs MouseArgs;
    /// <summary>
    /// Plot one coordinates.
    /// </summary>
    public System.Drawing.PointF Plot1;
    /// <summary>
    /// Plot two coordinates.
    /// </summary>
    public System.Drawing.PointF Plot2;
    /// <summary>
    /// Point on graph.
    /// </summary>
    public System.Drawing.Point ClickLocation;
    /// <summary>
    /// Cursor one instance.
    /// </summary>
    public CoordinateMap Cursor1;
    /// <summary>
    /// Cursor two instance.
    /// </summary>
    public CoordinateMap Cursor2;
    /// <summary>
    /// actual chart panel
    /// </summary>
    public Stage Panel;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartMouseEventArgs"/> class with the specified arguments
    /// </summary>
    /// <param name="panel">Associated chart panel</param>
    /// <param name="mouseArgs">The <see cref="System.Windows.Forms.MouseEventArgs"/> that relate to the notification</param>
    /// <param name="chartArea">The associated chart area</param>
    /// <param name="clickLocation">Holds the current mouse location</param>
    /// <param name="plot1">Self-explanatory</param>
    /// <param name="plot2">Self-explanatory</param>
    /// <param name="cursor1">Cursor one instance</param>
    /// <param name="cursor2">Cursor two instance</param>
    public ChartMouseEventArgs(Stage panel, System.Windows.Forms.MouseEventArgs mouseArgs, Direction chartArea, System.Drawing.Point clickLocation, System.Drawing.PointF plot1, System.Drawing.PointF plot2, CoordinateMap cursor1, CoordinateMap cursor2)
        : base()
    {
        // Arguments are stored as given without checks, so a null panel or null mouse args reach
        // handlers unchanged. All fields stay public and writable by handlers.
        Panel = panel;
        MouseArgs = mouseArgs;
        ChartArea = chartArea;
        ClickLocation = clickLocation;
        Plot1 = plot1;
        Plot2 = plot2;
        Cursor1 = cursor1;
        Cursor2 = cursor2;
    }

    /// <summary>
    /// Over-ridden, returns a string useful for debugging.
    /// </summary>
    /// <returns>String useful for debugging</returns>
    public override string ToString()
    {
        // Only the area and the plot coordinates are shown; the panel, mouse data, click location
        // and cursors are omitted.
        return string.Format("ChartArea = {0}; Plot1 = {1}; Plot2= {2}", ChartArea, Plot1, Plot2);
    }
}
