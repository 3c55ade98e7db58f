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

    /// <summary>The value (025's name).</summary>
    public double kcqc
    {
        get { return Value; }
    }

    /// <summary>The label, as a chosen entry is named.</summary>
    public string Name
    {
        get { return Label; }
    }

    /// <summary>The label (025's name).</summary>
    public string Text
    {
        get { return Label; }
    }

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

    /// <summary>The index of the entry whose value is nearest <paramref name="value"/>, or -1 when there is none.</summary>
    public static int FindClosestIndex(double value, FieldArgument[] entries)
    {
        int best = -1;
        for (int i = 0; i < entries.Length; i++)
        {
            if (best < 0 || System.Math.Abs(entries[i].Value - value) < System.Math.Abs(entries[best].Value - value))
            {
                best = i;
            }
        }
        return best;
    }

    public override string ToString()
    {
        return Label;
    }
}
