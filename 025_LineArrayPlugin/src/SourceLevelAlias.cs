// The source level the filter reports read is the filter cache (the VEQ block): one class, two names.
global using SourceLevel = FilterCache;
