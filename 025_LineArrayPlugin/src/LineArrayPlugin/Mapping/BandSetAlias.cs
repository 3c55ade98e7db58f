// A band set (lowest frequency, bands per octave, count) is read under the name IOptions too
// (IPlacement.Start/End, `new IOptions(0d, 0, 0)`): it is BandSet.
global using IOptions = LineArrayPlugin.BandSet;
