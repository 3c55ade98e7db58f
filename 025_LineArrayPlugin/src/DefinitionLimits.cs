/// <summary>
/// A limit a system definition sets on one of its entries (the catalog tile lists it as a finding
/// about a source built from it): its kind, which picks the finding's kind, and its value.
/// </summary>
internal class FieldRecord
{
    public enum FieldKind
    {
        None,
        Primary,
        Secondary,
        Tertiary,
        Quaternary,
        Quinary
    }

    public FieldRecord(FieldKind kind, double value)
    {
        Kind = kind;
        Value = value;
    }

    public FieldKind Kind { get; }

    public double Value { get; }
}

/// <summary>
/// How a system definition asks the catalog to show one of its entries as a finding: its kind,
/// the label of the source it belongs to (Owner) and its value.
/// </summary>
internal class ElementDefinition
{
    public enum ElementDisplayKind
    {
        None,
        Secondary,
        Tertiary,
        Quaternary,
        Quinary
    }

    public ElementDefinition(ElementDisplayKind kind, string owner, double value)
    {
        Kind = kind;
        Owner = owner ?? "";
        Value = value;
    }

    public ElementDisplayKind Kind { get; }

    public string Owner { get; }

    public double Value { get; }
}
