// 025's names for lower-part types that are the same thing.
// IPosition: a 3-D point (X, Y, Z) is 014's Point3D.
global using IPosition = Point3D;
// SimulationResult: a level in dB (sqkj = the dB value) is 003's Decibels, as FilterBank.GlobalGain takes it.
global using SimulationResult = Decibels;
// ChannelDefinition: a block of the signal network taken as a stage of a convolution chain.
global using ChannelDefinition = IDataObjectSource;
// SpectrumData: a frequency axis (Spectrum), as BandConverter reads it.
global using SpectrumData = Spectrum;
// BeamCalculation: the splay fit of a line array to target points is 023's PathSmoother (gahz = Run);
// its input (BeamCalculationInput) is a FitArguments made from the array (SystemPath.cs).
global using BeamCalculation = PathSmoother;
// ExecutionContext: the frequency axis a chain of channel buffers computes on is a Spectrum.
global using ExecutionContext = Spectrum;
// ChannelLayoutImpl: what a FilterCache (003's FilterBank) is made with is 003's FilterBankFactory.
global using ChannelLayoutImpl = FilterBankFactory;
// ComplexSpectrum: a channel's complex spectrum on its frequency axis is a SoundPath (h10).
global using ComplexSpectrum = SoundPath;
// ChannelInfo: one channel's filter response (an element of IChannelModel.Layers, a preset's
// filter, a transfer-function export channel) is a PathAttenuation (h10).
global using ChannelInfo = PathAttenuation;
