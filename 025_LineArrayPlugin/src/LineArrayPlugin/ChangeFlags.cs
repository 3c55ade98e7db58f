using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// What changed on a project item, passed with each update; the kinds combine.
    /// </summary>
    [Flags]
    internal enum ChangeFlags
    {
        None = 0,
        Data = 1,
        Size = 2,
        Rotation = 4,
        Label = 8,
        Text = 16,
        Layout = 32,
        Style = 64,
        Group = 128,
        Lock = 256,
        Color = 512,
        Selection = 1024,
        /// <summary>Marks an update sent while an edit is still going on (a drag, typing).</summary>
        Interim = 2048,
        AllChanges = Data | Size | Rotation | Label | Text | Layout | Style | Group | Lock | Color | Selection,
    }
}
