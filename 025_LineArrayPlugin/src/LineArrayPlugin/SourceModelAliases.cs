// A cluster's definition (each box placed on its own) is named ArrayLayout where its box points
// are read.
global using ArrayLayout = LineArrayPlugin.ClusterDefinition;
// A catalog entry's input configurations are named EaseFolder (abmz where the loudspeaker box
// counts them); each is an ActionGroup.
global using EaseFolder = LineArrayPlugin.ActionGroup;
global using abmz = LineArrayPlugin.ActionGroup;
// An element of a source group's stream is abnu where the loudspeaker box writes it.
global using abnu = LineArrayPlugin.StreamEntry;
// The catalog node of a line array's frame (profile) is a catalog entry.
global using ControlDefinition = LineArrayPlugin.EaseEntry;
// The loudspeaker box writes its group's stream through abnd.
global using abnd = LineArrayPlugin.SourceGroupWriter;
// A sound source's network block speaks of 009's outputs (ykew) and signals (nssm).
global using ykew = Output;
global using nssm = ComplexSignal;
// A channel's filter response is a ChannelRecord where the line-array geometry is applied.
global using ChannelRecord = PathAttenuation;
