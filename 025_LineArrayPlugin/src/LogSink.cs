using System;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// The object properties view: a dock window that shows the editor of the project's selected
    /// object and follows the selection (the project's Reloaded). A line array gets the line array
    /// editor, a plugin source its own properties panel, an audience zone the zone editor (with
    /// links to its background image calibration and the project settings), a receiver the
    /// receiver editor and a line its background image calibration; nothing selected leaves it
    /// empty. The title is the selected object's name. jflf tells that the line array editor
    /// changed the source (the main window then recalculates).
    /// </summary>
    internal class LogSink : DockContent
    {
        private readonly ProjectModel project;
        private readonly IItemCollection2<IItemContainer> audienceZones;
        private readonly Action calibration;
        private readonly IActivator settingsActivator;
        private readonly IOpenerUntyped nameWatches;
        private readonly IDockPanel theme;
        private readonly Geometry.GuiFramework guiFramework;
        private readonly LinearrayEditor linearrayEditor;
        private readonly AudienceZonePropertiesControl zoneEditor;
        private readonly ReceiverControl receiverEditor;
        private readonly Panel content = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly FlowLayoutPanel links = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
        private readonly LinkLabel calibrationLink = new LinkLabel { AutoSize = true };
        private readonly LinkLabel settingsLink = new LinkLabel { AutoSize = true };
        private readonly Label emptyLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
        private INotice nameWatch;
        private object shown;

        public LogSink(
            ProjectModel project,
            IObjectCollection primaryObjects,
            IObjectCollection secondaryObjects,
            IItemCollection2<ISectionItem> sections,
            IItemCollection2<IConnection> connections,
            IEnabledSession enabledSession,
            IItemCollection2<IItemContainer> audienceZones,
            Action calibration,
            IRunnerFactory2 runnerFactory,
            IActivator settingsActivator,
            Geometry.IViewFactory2 viewFactory,
            IResolver resolver,
            IHandleFactory handleFactory,
            ISourceRefProvider sourceRefProvider,
            IOpenerUntyped nameWatches,
            IDockPanel theme,
            Geometry.GuiFramework guiFramework,
            IStateSourceFactory stateSourceFactory,
            ISessionProvider2 sessionProvider)
        {
            Guard.NotNull(project, "project");
            Guard.NotNull(calibration, "calibration");
            this.project = project;
            this.audienceZones = audienceZones;
            this.calibration = calibration;
            this.settingsActivator = settingsActivator;
            this.nameWatches = nameWatches;
            this.theme = theme;
            this.guiFramework = guiFramework;

            // The editors follow the project's selection themselves (Reloaded), so each is made
            // once and only shown while an object of its kind is selected.
            linearrayEditor = new LinearrayEditor(project, primaryObjects, secondaryObjects, sections, connections, enabledSession, calibration, runnerFactory, viewFactory, resolver, handleFactory, stateSourceFactory, sessionProvider) { Dock = DockStyle.Fill };
            linearrayEditor.SettingsChanged += (sender, e) => RaiseChanged();
            linearrayEditor.ContentChanged += RaiseChanged;
            zoneEditor = new AudienceZonePropertiesControl(project, audienceZones, primaryObjects, sourceRefProvider) { Dock = DockStyle.Fill };
            receiverEditor = new ReceiverControl(project) { Dock = DockStyle.Fill };

            calibrationLink.LinkClicked += (sender, e) => this.calibration();
            settingsLink.LinkClicked += (sender, e) => ActivateZoneSettings();
            links.Controls.Add(calibrationLink);
            links.Controls.Add(settingsLink);
            Controls.Add(content);
            Controls.Add(links);

            HideOnClose = true;
            DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight;
            ApplyTexts();
            theme.laxy += ApplyTexts;
            project.Reloaded += OnSelectionChanged;
            ifrt(false);
        }

        /// <summary>
        /// Raised when the line array editor changed the selected source.
        /// </summary>
        public event Action jflf;

        /// <summary>
        /// Shows the editor of the selected object; with focus, the editor also takes the input
        /// focus.
        /// </summary>
        public void ifrt(bool focus)
        {
            object selected = project.Parameters;
            Control editor = EditorOf(selected);
            if (!ReferenceEquals(shown, editor) || content.Controls.Count == 0)
            {
                content.Controls.Clear();
                content.Controls.Add(editor ?? emptyLabel);
                shown = editor;
            }
            calibrationLink.Visible = selected is AudienceZoneBase || selected is LineSegment;
            settingsLink.Visible = selected is AudienceZoneBase && settingsActivator != null && ZoneItem() != null;
            links.Visible = calibrationLink.Visible || settingsLink.Visible;
            WatchName(selected);
            if (focus && editor != null)
            {
                editor.Select();
            }
        }

        protected override string GetPersistString()
        {
            // DockPanel Suite matches saved layouts to windows by this string.
            return ViewNames.ObjectPropertiesName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                project.Reloaded -= OnSelectionChanged;
                theme.laxy -= ApplyTexts;
                UnwatchName();
                // The editors not shown are no children now, so they are disposed here.
                foreach (Control editor in new Control[] { linearrayEditor, zoneEditor, receiverEditor }.Where(c => c.Parent == null))
                {
                    editor.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private Control EditorOf(object selected)
        {
            ExternalSoundSource external = selected as ExternalSoundSource;
            if (external != null)
            {
                object gui = external.WinFormsGui;
                return gui == null ? null : guiFramework.WrapView(gui) as Control;
            }
            if (selected is IToolWorkspace)
            {
                return linearrayEditor;
            }
            if (selected is AudienceZoneBase)
            {
                return zoneEditor;
            }
            if (selected is ReceiverModel)
            {
                return receiverEditor;
            }
            return null;
        }

        private IItemContainer ZoneItem()
        {
            object zone = project.Root;
            return audienceZones == null || zone == null ? null : audienceZones.Items.FirstOrDefault(item => ReferenceEquals(item.Payload, zone));
        }

        private void ActivateZoneSettings()
        {
            IItemContainer item = ZoneItem();
            if (item != null)
            {
                settingsActivator.GetActivatable(item).Activate();
            }
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            ifrt(false);
        }

        private void RaiseChanged()
        {
            EventHelper.Raise(jflf);
        }

        /// <summary>
        /// The title follows the selected object's name while it is selected.
        /// </summary>
        private void WatchName(object selected)
        {
            UnwatchName();
            if (selected != null && nameWatches != null)
            {
                nameWatch = nameWatches.Open(selected);
                nameWatch.Message += OnNameChanged;
                OnNameChanged(nameWatch.Label);
            }
            else
            {
                OnNameChanged(null);
            }
        }

        private void UnwatchName()
        {
            if (nameWatch != null)
            {
                nameWatch.Message -= OnNameChanged;
                (nameWatch as IDisposable)?.Dispose();
                nameWatch = null;
            }
        }

        private void OnNameChanged(string name)
        {
            Text = string.IsNullOrEmpty(name) ? Strings.ObjectPropertiesTitle : Strings.ObjectPropertiesTitle + " - " + name;
            TabText = Strings.ObjectPropertiesTitle;
        }

        private void ApplyTexts()
        {
            emptyLabel.Text = Strings.HintNoSelection;
            calibrationLink.Text = Strings.BackgroundImageLink;
            settingsLink.Text = Strings.ProjectSettingsLink;
            OnNameChanged(nameWatch == null ? null : nameWatch.Label);
        }
    }
}
