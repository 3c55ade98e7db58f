// The sources hand the export's save-file dialog factory on to ArrayResultExporter under the name
// IClock (SoundSourceFactory2 passes its IViewSettings where the sources take an IClock).
global using IClock = LineArrayPlugin.IViewSettings;
