// A sound-source section's layout setting (ISectionItem.Layout, IPathCollection.Settings) is how
// the source may tilt: the implementers (SceneController, SoundSourceSession, SoundSourceModel)
// return TiltHandling.
global using IPathSettings = LineArrayPlugin.TiltHandling;

// The controller of a sound source (IWorkspaceItem.Controller, Acoustics' GetParent/Locate) is its
// document view: SceneController sets itself, SoundArray/SourceChainFactory return IDocumentView.
global using ISourceModel = LineArrayPlugin.IDocumentView;
