using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>Makes the project messages view (a new one each call).</summary>
    internal class ViewFactory : Geometry.IViewFactory
    {
        public Geometry.IProjectMessagesView CreateProjectMessagesView()
        {
            return new ProjectMessagesView();
        }
    }

    /// <summary>Makes the editor view of a line array (a new one each call).</summary>
    internal class ArrayEditorViewFactory : Geometry.GuiFactory
    {
        public Geometry.ArrayEditorView CreateArrayEditor()
        {
            return new Geometry.ArrayEditorView();
        }
    }

    /// <summary>
    /// The project's messages summary: one link a kind (errors, warnings, notes, successes) with
    /// its count; clicking any of them asks to open the list.
    /// </summary>
    internal class ProjectMessagesView : FlowLayoutPanel, Geometry.IProjectMessagesView
    {
        private readonly LinkLabel errors = CreateLink(Color.Firebrick);
        private readonly LinkLabel warnings = CreateLink(Color.DarkOrange);
        private readonly LinkLabel infos = CreateLink(Color.SteelBlue);
        private readonly LinkLabel successes = CreateLink(Color.ForestGreen);

        public ProjectMessagesView()
        {
            AutoSize = true;
            WrapContents = false;
            foreach (LinkLabel link in new[] { errors, warnings, infos, successes })
            {
                link.LinkClicked += (sender, e) => OpenRequested?.Invoke();
                Controls.Add(link);
            }
            SetErrorCount(0);
            SetWarningCount(0);
            SetInfoCount(0);
            SetSuccessCount(0);
        }

        public event Action OpenRequested;

        public object Control => this;

        public void SetErrorCount(int count)
        {
            errors.Text = count + " errors";
        }

        public void SetWarningCount(int count)
        {
            warnings.Text = count + " warnings";
        }

        public void SetInfoCount(int count)
        {
            infos.Text = count + " notes";
        }

        public void SetSuccessCount(int count)
        {
            successes.Text = count + " successes";
        }

        /// <summary>
        /// The status strip that hosts the view does not size it to its links (Mono's control host
        /// keeps a hosted control's own size), so the view takes the size its links need.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Size = PreferredSize;
        }

        private static LinkLabel CreateLink(Color color)
        {
            return new LinkLabel { AutoSize = true, LinkColor = color, Margin = new Padding(4, 2, 4, 2) };
        }
    }
}
