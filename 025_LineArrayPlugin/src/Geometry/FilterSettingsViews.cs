namespace Geometry
{
    using System;

    /// <summary>
    /// The filter display settings dialog: one check box a flag (IsSoloed ... IsSmoothed; the
    /// style flag IsInverted only while its option is shown), a hint that the loaded settings were
    /// mixed, and the Apply, Reset and Close buttons; SelectionChanged is raised when a box is
    /// ticked or cleared.
    /// </summary>
    internal interface IFilterSettingsView
    {
        event Action ApplyRequested;

        event Action SelectionChanged;

        event Action ResetRequested;

        event Action CloseRequested;

        bool IsSoloed { get; set; }

        bool IsMuted { get; set; }

        bool IsArmed { get; set; }

        bool IsLocked { get; set; }

        bool IsPinned { get; set; }

        bool IsSnapEnabled { get; set; }

        bool IsGridVisible { get; set; }

        bool IsLabelShown { get; set; }

        bool IsLinked { get; set; }

        bool IsAnimated { get; set; }

        bool IsMirrored { get; set; }

        bool IsSmoothed { get; set; }

        bool IsInverted { get; set; }

        void ShowStyleOption();

        void HideStyleOption();

        void ShowMixedHint();

        void HideMixedHint();

        void Show();

        void Close();
    }

    /// <summary>Makes the filter display settings dialog.</summary>
    internal interface IFilterSettingsViewFactory
    {
        IFilterSettingsView Create();
    }
}
