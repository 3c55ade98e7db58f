/*
 * Connects a settings dialog to a set of option flags. The constructor loads the defaults, creates
 * the view, subscribes to its events, shows or hides the style option, sets the mixed hint, and
 * copies the current flags into the view. Reset loads the defaults into the view only, while Apply
 * first stores the view's values into the settings and then has the batch writer copy the selected
 * parts of the layout state to every writer. The mixed hint is worked out again whenever the
 * selection changes.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class FilterSettingsBinder
    {
        private readonly bool includeStyle;
        private readonly Geometry.IFilterSettingsView view;
        private readonly IOptionsFlags settings;
        private readonly IBatchWriter batchWriter;
        private readonly ILayoutState state;
        private readonly IEnumerable<ILayoutWriter> writers;

        /// <summary>
        /// The defaults are read once, at construction, and every reset uses this same object.
        /// </summary>
        private readonly IOptionsFlags defaults;

        internal FilterSettingsBinder(Geometry.IFilterSettingsViewFactory viewFactory, ILayoutState layoutState, IEnumerable<ILayoutWriter> layoutWriters, IOptionsFlags currentSettings, IOptionsProvider defaultsProvider, IBatchWriter writer, bool withStyle)
        {
            defaults = defaultsProvider.GetOptions();
            settings = currentSettings;
            batchWriter = writer;
            state = layoutState;
            writers = layoutWriters;
            includeStyle = withStyle;
            view = viewFactory.Create();
            view.ApplyRequested += OnApplyRequested;
            view.SelectionChanged += OnSelectionChanged;
            view.ResetRequested += OnResetRequested;
            view.CloseRequested += CloseView;
            if (includeStyle)
            {
                view.ShowStyleOption();
            }
            else
            {
                view.HideStyleOption();
            }
            // The mixed hint is shown when ModeResolver finds the content flags neither all on nor
            // all off, taking the style option into account.
            if (ModeResolver.IsPlainCurve(settings, includeStyle))
            {
                view.ShowMixedHint();
            }
            else
            {
                view.HideMixedHint();
            }
            view.IsSoloed = settings.IsSoloed;
            view.IsMuted = settings.IsMuted;
            view.IsArmed = settings.IsArmed;
            view.IsLocked = settings.IsLocked;
            view.IsPinned = settings.IsPinned;
            view.IsSnapEnabled = settings.IsSnapEnabled;
            view.IsGridVisible = settings.IsGridVisible;
            view.IsLabelShown = settings.IsLabelShown;
            view.IsLinked = settings.IsLinked;
            view.IsMirrored = settings.IsMirrored;
            view.IsSmoothed = settings.IsSmoothed;
            // IsInverted is loaded into the view only when the style option is in use, so without
            // it the view keeps its own value.
            if (includeStyle)
            {
                view.IsInverted = settings.IsInverted;
            }
            view.IsAnimated = settings.IsAnimated;
        }

        public void Refresh()
        {
            view.Show();
        }

        private void OnResetRequested()
        {
            // Only the view changes here. The stored settings stay as they were until Apply is
            // pressed, and IsInverted is reset even when the style option is hidden.
            view.IsSoloed = defaults.IsSoloed;
            view.IsMuted = defaults.IsMuted;
            view.IsArmed = defaults.IsArmed;
            view.IsLocked = defaults.IsLocked;
            view.IsPinned = defaults.IsPinned;
            view.IsSnapEnabled = defaults.IsSnapEnabled;
            view.IsGridVisible = defaults.IsGridVisible;
            view.IsLabelShown = defaults.IsLabelShown;
            view.IsLinked = defaults.IsLinked;
            view.IsMirrored = defaults.IsMirrored;
            view.IsInverted = defaults.IsInverted;
            view.IsSmoothed = defaults.IsSmoothed;
            view.IsAnimated = defaults.IsAnimated;
        }

        private void CloseView()
        {
            view.Close();
        }

        private void OnApplyRequested()
        {
            // The view values must be stored before WriteBatch runs, because the batch reads the
            // flags from settings. The view closes only after writing has finished.
            StoreViewValues();
            batchWriter.WriteBatch(state, writers, settings, includeStyle);
            CloseView();
        }

        private void OnSelectionChanged()
        {
            // A temporary FilterSettings is built from the view's current checkboxes, so the hint
            // reflects choices that have not been applied yet.
            if (ModeResolver.IsPlainCurve(new FilterSettings(view.IsSoloed, view.IsMuted, view.IsArmed, view.IsLocked, view.IsPinned, view.IsSnapEnabled, view.IsGridVisible, view.IsLabelShown, view.IsLinked, view.IsMirrored, view.IsInverted, view.IsSmoothed, view.IsAnimated), includeStyle))
            {
                view.ShowMixedHint();
                return;
            }
            view.HideMixedHint();
        }

        private void StoreViewValues()
        {
            settings.IsSoloed = view.IsSoloed;
            settings.IsMuted = view.IsMuted;
            settings.IsArmed = view.IsArmed;
            settings.IsLocked = view.IsLocked;
            settings.IsPinned = view.IsPinned;
            settings.IsSnapEnabled = view.IsSnapEnabled;
            settings.IsGridVisible = view.IsGridVisible;
            settings.IsLabelShown = view.IsLabelShown;
            settings.IsLinked = view.IsLinked;
            settings.IsMirrored = view.IsMirrored;
            // IsInverted is saved only when the style option is in use, so without it the stored
            // value is kept.
            if (includeStyle)
            {
                settings.IsInverted = view.IsInverted;
            }
            settings.IsSmoothed = view.IsSmoothed;
            settings.IsAnimated = view.IsAnimated;
        }
    }
}
