// The frequencies a sound source's solver chain works at (SourceBase's default channel) are the
// chain's Spectrum, made from a list of frequencies in Hz.
global using FrequencySpectrum = Spectrum;
