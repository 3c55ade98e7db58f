/// <summary>
/// Associates a data value with a label and display priorities.
/// </summary>
public struct PriorityLabel
{
    /// <summary>
    /// Defines the value of the chosen data point
    /// </summary>
    public float Value;
    /// <summary>
    /// Defines the label associated with this value.
    /// </summary>
    public string Label;
    /// <summary>
    /// Mode of this value; always initialized to <see cref="global::Mode.Off"/>.
    /// </summary>
    public Mode Mode;
    /// <summary>
    /// Gets or sets a value indicating the priority for what Axis should be the major tick marks.
    /// </summary>
    public Features Priority;
    /// <summary>
    /// Gets or sets a value indicating whether the grid line is higher priority.
    /// </summary>
    public Features GridPriority;
    /// <summary>
    /// Initializes a new instance of this struct
    /// </summary>
    /// <param name="value">The data value</param>
    /// <param name="label">Label assigned to this data point</param>
    /// <param name="priority">Priority to display one axis tick marks instead of the other</param>
    /// <param name="gridPriority">Value indicating whether the grid line is higher priority</param>
    public PriorityLabel(double value, string label, Features priority, Features gridPriority)
    {
        // The shorter constructors chain here with priority 0 and grid priority 0.
        Label = label;
        // Narrowing to float rounds values beyond float precision, and Equals compares the rounded
        // value.
        Value = (float)value;
        Priority = priority;
        GridPriority = gridPriority;
        // Every constructor leaves Mode Off; only a later assignment changes it.
        Mode = global::Mode.Off;
    }
    /// <summary>
    /// Initializes a new instance of this struct
    /// </summary>
    /// <param name="value">The data value</param>
    /// <param name="label">Data name assigned to this value</param>
    /// <param name="priority">Priority to display one axis tick marks instead of the other</param>
    public PriorityLabel(double value, string label, Features priority) 
        : this(value, label, priority, 0)
    {
    }

    /// <summary>
    /// Initializes a new instance of this struct
    /// </summary>
    /// <param name="value">The data value</param>
    /// <param name="label">Data name assigned to this value</param>
    public PriorityLabel(double value, string label)
        : this(value, label, 0, 0)
    {
    }

    /// <summary>
    /// Over-ridden, returns a string useful for debugging.
    /// </summary>
    /// <returns>String useful for debugging</returns>
    public override string ToString()
    {
        // Mode is left out here even though Equals compares it.
        return "Value=" + Value
        + " Label=" + Label
        + " Priority=" + Priority
        + " GridPriority=" + GridPriority;
    }

    /// <summary>
    /// Over-ridden, determines equality between two constructs.
    /// </summary>
    /// <param name="obj">Object to evaluate</param>
    /// <returns>True if all properties are equal, false otherwise</returns>
    public override bool Equals(object obj)
    {
        // obj must be a boxed PriorityLabel; null or any other type returns false.
        if (!(obj is PriorityLabel))
            return false;
        PriorityLabel evaluated = (PriorityLabel)obj;

        // Value uses float equality, so a NaN value is never equal, even to itself.
        return
            this.GridPriority == evaluated.GridPriority &&
            this.Priority == evaluated.Priority &&
            this.Label == evaluated.Label &&
            this.Mode == evaluated.Mode &&
            this.Value == evaluated.Value;
    }
}
