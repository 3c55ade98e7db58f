// The compatibility and licence checks give their results as DataMember; it is the host's
// metadata entry (AppHost.MetadataEntry).
global using DataMember = AppHost.MetadataEntry;
