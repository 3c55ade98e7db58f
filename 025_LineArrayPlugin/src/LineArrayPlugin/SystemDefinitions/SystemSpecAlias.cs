// A decoded system definition is h2's AcousticModel; the persistence and licence code names it
// SystemSpec.
global using SystemSpec = LineArrayPlugin.AcousticModel;
