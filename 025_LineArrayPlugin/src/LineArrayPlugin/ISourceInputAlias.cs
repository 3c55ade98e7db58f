// ISourceInput: what PassThroughSpectrumProcessor is made from (a loudspeaker definition it
// clones as the processor target) is the IPathSink.
global using ISourceInput = LineArrayPlugin.IPathSink;
