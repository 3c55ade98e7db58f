// An update of a project item (a sound source's Updated2, the workspace's ItemMoved): who caused
// it, what changed and at which stage of the edit, is the one ChangeEventArgs.
global using ProjectChangeArgs = LineArrayPlugin.ChangeEventArgs;
