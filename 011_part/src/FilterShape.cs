/// <summary>
/// Filter response families from Butterworth to Sallen-Key. Each member's EnumText matches its
/// EnumKey, and the enum itself carries the Shape key.
/// </summary>
[EnumKey("Shape")]
public enum FilterShape
{
    [EnumText("Butterworth")]
    [EnumKey("Butterworth")]
    Butterworth,
    [EnumText("Chebyshev I")]
    [EnumKey("Chebyshev I")]
    ChebyshevI,
    [EnumText("Chebyshev II")]
    [EnumKey("Chebyshev II")]
    ChebyshevII,
    [EnumText("Bessel")]
    [EnumKey("Bessel")]
    Bessel,
    [EnumText("Linkwitz-Riley")]
    [EnumKey("Linkwitz-Riley")]
    LinkwitzRiley,
    [EnumText("Sallen-Key")]
    [EnumKey("Sallen-Key")]
    SallenKey
}
