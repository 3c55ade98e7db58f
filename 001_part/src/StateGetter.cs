/*
 * Declares a parameterless callback returning CompressedBytes state, which UndoHistory's Record
 * captures.
 */
using EASE.SB.Base;

public delegate CompressedBytes StateGetter();
