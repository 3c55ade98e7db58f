// The dialog controllers name the host's settings ModalHostOptions and DialogDefinition too.
global using ModalHostOptions = LineArrayPlugin.ModalHostSettings;
global using DialogDefinition = LineArrayPlugin.ModalHostSettings;

using System;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the windows that host a dialog's view: modal, plain, resizable or as a tool window.
    /// </summary>
    internal interface IAuditLogger
    {
        ModalHost CreateModalHost(ModalHostSettings settings);

        ModalHost CreateHost(ModalHostSettings settings);

        ModalHost CreateResizableHost(ModalHostSettings settings);

        ModalHost CreateToolHost(ModalHostSettings settings);

        /// <summary>The window of a FIR (middle-stage) optimization.</summary>
        IOptimizerWindow CreateStandardWindow(WindowSpec spec);

        /// <summary>The window of a vendor optimization.</summary>
        IOptimizerWindow CreateVendorWindow(WindowSpec spec);
    }

    /// <summary>
    /// What a host window shows: its title, the view (a control), the window's name and whether
    /// it can be resized.
    /// </summary>
    internal class ModalHostSettings
    {
        public ModalHostSettings(string title, object view, string name, bool resizable)
        {
            Title = title;
            View = view;
            Name = name;
            IsResizable = resizable;
        }

        public string Title { get; }

        public object View { get; }

        public string Name { get; }

        public bool IsResizable { get; }
    }

    internal class ModalHostFactory : IAuditLogger
    {
        public ModalHost CreateModalHost(ModalHostSettings settings)
        {
            return new ModalHost(settings, settings.IsResizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog);
        }

        public ModalHost CreateHost(ModalHostSettings settings)
        {
            return new ModalHost(settings, settings.IsResizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog);
        }

        public ModalHost CreateResizableHost(ModalHostSettings settings)
        {
            return new ModalHost(settings, FormBorderStyle.Sizable);
        }

        public ModalHost CreateToolHost(ModalHostSettings settings)
        {
            return new ModalHost(settings, settings.IsResizable ? FormBorderStyle.SizableToolWindow : FormBorderStyle.FixedToolWindow);
        }

        public IOptimizerWindow CreateStandardWindow(WindowSpec spec)
        {
            return new OptimizerWindow(spec);
        }

        public IOptimizerWindow CreateVendorWindow(WindowSpec spec)
        {
            return new OptimizerWindow(spec);
        }
    }

    /// <summary>
    /// An optimization's modal window: it shows the optimization when that is a control;
    /// RefreshView redraws it.
    /// </summary>
    internal class OptimizerWindow : IOptimizerWindow
    {
        private readonly ModalHost host;
        private readonly Control view;

        public OptimizerWindow(WindowSpec spec)
        {
            view = spec.Optimization as Control;
            host = new ModalHost(new ModalHostSettings(spec.Title, view, spec.Name, spec.Resizable), spec.Resizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog);
        }

        /// <summary>
        /// The window only shows the optimization's own control, which redraws itself, so it
        /// reports no content change of its own.
        /// </summary>
        public event Action ContentChanged
        {
            add { }
            remove { }
        }

        public void ShowDialog()
        {
            host.ShowModal();
        }

        public void RefreshView()
        {
            view?.Invalidate(true);
        }
    }

    /// <summary>
    /// A window around a dialog's view. Closing it by the user raises Closing and CloseRequested
    /// and leaves the decision to the owner (who calls Hide or Close); with no one listening to
    /// CloseRequested it closes itself. Close hides the window and raises Closed, once per showing;
    /// the window is kept, so it can be shown again.
    /// </summary>
    internal class ModalHost
    {
        private readonly Form form;

        public ModalHost(ModalHostSettings settings, FormBorderStyle border)
        {
            form = new Form
            {
                Text = settings.Title,
                Name = settings.Name,
                FormBorderStyle = border,
                StartPosition = FormStartPosition.CenterParent,
                ShowInTaskbar = false,
                MinimizeBox = false,
                MaximizeBox = border == FormBorderStyle.Sizable,
            };
            var view = settings.View as Control;
            if (view != null)
            {
                // A view that sizes itself (the move tool's button table) is shown at its preferred size.
                form.ClientSize = view.AutoSize ? view.PreferredSize : view.Size;
                view.Dock = DockStyle.Fill;
                form.Controls.Add(view);
            }
            form.FormClosing += OnFormClosing;
        }

        public event Action Closing;

        public event Action Closed;

        public event Action CloseRequested;

        public bool IsVisible => form.Visible;

        /// <summary>Shows a tool window beside the main window; any other window is a dialog,
        /// which returns once it is hidden or closed (its callers read the view afterwards).</summary>
        public void Show()
        {
            if (form.FormBorderStyle == FormBorderStyle.FixedToolWindow || form.FormBorderStyle == FormBorderStyle.SizableToolWindow)
                form.Show();
            else
                ShowDialog();
        }

        /// <summary>Shows the window and returns once it is hidden or closed.</summary>
        public void ShowModal()
        {
            ShowDialog();
        }

        /// <summary>Mono's ShowDialog disables the other windows and enables them again only when
        /// the dialog closes with a result, not when it is hidden (as Close does): the windows
        /// enabled before are enabled again once it returns.</summary>
        private void ShowDialog()
        {
            var enabled = Application.OpenForms.Cast<Form>().Where(f => f.Enabled).ToArray();
            form.ShowDialog();
            foreach (var window in enabled)
                window.Enabled = true;
        }

        public void Hide()
        {
            form.Hide();
        }

        public void Close()
        {
            if (!form.Visible)
                return;
            form.Hide();
            EventHelper.Raise(Closed);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            EventHelper.Raise(Closing);
            if (CloseRequested == null)
            {
                Close();
                return;
            }
            CloseRequested();
        }
    }
}
