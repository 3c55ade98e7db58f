/*
 * Filter response types from low-pass to high-shelf. Every member's EnumText equals its EnumKey,
 * the type-level key is Type, and member order sets the underlying values 0 to 6.
 */
using System;

[EnumKey("Type")]
public enum FilterType
{
    [EnumText("Low-Pass")]
    [EnumKey("Low-Pass")]
    LowPass,
    [EnumText("High-Pass")]
    [EnumKey("High-Pass")]
    HighPass,
    [EnumText("All-Pass")]
    [EnumKey("All-Pass")]
    AllPass,
    [EnumText("Peak")]
    [EnumKey("Peak")]
    Peak,
    [EnumText("Peak Sym")]
    [EnumKey("Peak Sym")]
    PeakSymmetric,
    [EnumText("Low-Shelf")]
    [EnumKey("Low-Shelf")]
    LowShelf,
    [EnumText("High-Shelf")]
    [EnumKey("High-Shelf")]
    HighShelf
}
