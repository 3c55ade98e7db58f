// Block: the block of sound-source channels a flow group is (its keys Sources, the SurfaceMaterial
// channels) is the loudspeaker's SoundSourceProcessor (h10).
global using Block = LineArrayPlugin.SoundSourceProcessor;
