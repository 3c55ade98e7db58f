// The sound paths of a line-array source for beam steering and the height presets
// (PathCollection, SystemAdapter) are the splayable system the beam steering reads: one thing,
// named IPathCollection by its holders and ISystemView by the beam steering.
global using IPathCollection = ISystemView;
