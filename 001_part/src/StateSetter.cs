/*
 * Declares a callback taking CompressedBytes state, which UndoHistory applies on Undo and Redo.
 */
using EASE.SB.Base;

public delegate void StateSetter(CompressedBytes state);
