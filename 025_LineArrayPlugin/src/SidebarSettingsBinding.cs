/*
 * Binds a sidebar settings view to its sources: the legend toggle flows both ways through aarz,
 * the ready state flows one way into aasa, and every agfk event reports an nkit change. GetValue
 * returns the view's jbkn result.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    class SidebarSettingsBinding : IValueProvider2
    {
        private readonly Geometry.ngdy view;

        private readonly IReadyState readyState;

        private readonly IToggle2 legendToggle;

        private readonly IChangeReceiver changeReceiver;

        public SidebarSettingsBinding(Geometry.ngdy settingsView, IReadyState ready, IToggle2 toggle, ISelectableItem selectable, IChangeReceiver receiver)
        {
            view = settingsView;
            readyState = ready;
            legendToggle = toggle;
            changeReceiver = receiver;
            view.jbko(selectable.End);
            // aarz is set before the agfj handler is attached, so even if the assignment raises
            // agfj, the value is not written back to the toggle.
            view.aarz = legendToggle.IsOn;
            view.agfk += OnSettingChanged;
            UpdateReady();
            readyState.ReadyChanged += OnReadyChanged;
            view.agfj += OnLegendToggled;
        }

        public object GetValue()
        {
            return view.jbkn();
        }

        private void OnLegendToggled()
        {
            legendToggle.IsOn = view.aarz;
        }

        private void OnReadyChanged()
        {
            view.aasa = readyState.IsReady;
        }

        private void OnSettingChanged()
        {
            changeReceiver.ReceiveChange(ChangeKind.nkit);
        }

        private void UpdateReady()
        {
            view.aasa = readyState.IsReady;
        }
    }
}
