// A decoded system definition is AcousticModel; the persistence and licence code names it
// SystemSpec.
global using SystemSpec = LineArrayPlugin.AcousticModel;
