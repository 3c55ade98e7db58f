/// <summary>
/// Filter alignment options, each carrying EnumText and EnumKey strings; these differ only for
/// PhaseMatched.
/// </summary>
[EnumKey("Alignment")]
public enum FilterAlignment
{
    [EnumText("None")]
    [EnumKey("None")]
    None,
    [EnumText("-3dB")]
    [EnumKey("-3dB")]
    Minus3dB,
    [EnumText("-6dB")]
    [EnumKey("-6dB")]
    Minus6dB,
    [EnumText("Phase")]
    [EnumKey("Phase-Matched")]
    PhaseMatched
}
