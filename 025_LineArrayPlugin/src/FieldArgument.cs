/// <summary>
/// A value with the label a list shows for it (a gain step "+3", a splay angle).
/// </summary>
public class FieldArgument
{
    public FieldArgument(double value, string label)
    {
        Value = value;
        Label = label;
    }

    public double Value { get; private set; }

    public string Label { get; private set; }

    /// <summary>The index of the entry holding <paramref name="value"/>, or -1.</summary>
    public static int IndexOf(double value, FieldArgument[] entries)
    {
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].Value == value)
            {
                return i;
            }
        }
        return -1;
    }

    public override string ToString()
    {
        return Label;
    }
}
