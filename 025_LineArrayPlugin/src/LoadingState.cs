/*
 * Editor state that shows the toggle and the audience areas, clears the selecting-existing flag
 * and then routes by the mode source. Square goes to Right and Sine goes to Bottom. Any other mode
 * stays here until the mode changes or a venue item change checks it again. Starting a receiver
 * insert goes to Top.
 */
namespace LineArrayPlugin
{
    using Geometry;

    internal class LoadingState : EditorState
    {
        readonly IModeSource modeSource;
        readonly AudienceAreaCollection audienceAreas;
        readonly EditorContext states;
        readonly ToggleableItem toggle;
        readonly ViewState viewState;

        public LoadingState(IModeSource source, AudienceAreaCollection areas, EditorContext context, ToggleableItem toggleItem, ViewState state)
        {
            modeSource = source;
            audienceAreas = areas;
            states = context;
            toggle = toggleItem;
            viewState = state;
        }

        public override void Enter()
        {
            toggle.IsChecked = true;
            audienceAreas.IsSelected = true;
            viewState.IsSelectingExisting = false;
            modeSource.ModeChanged += OnModeChanged;
            // Checked right after subscribing, so entering while the mode is already Square or
            // Sine transitions immediately.
            OnModeChanged();
        }

        public override void OnStartInsertReceiver()
        {
            Leave(states.Top);
        }

        public override void OnSelectedVenueItemChanged()
        {
            OnModeChanged();
        }

        void OnModeChanged()
        {
            if (modeSource.Mode == Waveform.Square)
            {
                Leave(states.Right);
                return;
            }

            if (modeSource.Mode == Waveform.Sine)
                Leave(states.Bottom);
        }

        void Leave(EditorState next)
        {
            // Unsubscribed on every exit, so mode changes after leaving do not start transitions
            // from a state that is no longer current.
            modeSource.ModeChanged -= OnModeChanged;
            TransitionTo(next);
        }
    }
}
