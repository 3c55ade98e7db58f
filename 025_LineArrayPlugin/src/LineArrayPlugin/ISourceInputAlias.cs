// ISourceInput: what PassThroughSpectrumProcessor is made from (a loudspeaker definition it
// clones as the processor target) is the IPathSink (agreed with h2 in NOTES.md).
global using ISourceInput = LineArrayPlugin.IPathSink;
