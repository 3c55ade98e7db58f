/// <summary>
/// Filter implementation kinds, each tagged with identical EnumText and EnumKey strings.
/// </summary>
[EnumKey("Kind of Filter")]
public enum FilterKind
{
    [EnumText("IIR Filter")]
    [EnumKey("IIR Filter")]
    Iir,
    [EnumText("1/3rd Spectrum")]
    [EnumKey("1/3rd Spectrum")]
    ThirdOctave,
    [EnumText("FIR Filter")]
    [EnumKey("FIR Filter")]
    Fir
}
