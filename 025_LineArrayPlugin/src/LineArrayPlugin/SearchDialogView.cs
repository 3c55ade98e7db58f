using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The content of a sound-source search dialog: it places the search box, the prefilter, the
    /// result list and the flag filter it is given, and offers "use selected" (enabled by the
    /// controller) and "cancel".
    /// </summary>
    internal interface ISearchDialogView
    {
        object View { get; }

        event Action UseSelectedItems;

        event Action CancelSelection;

        void ShowSearchTermFilterView(object view);

        void ShowPrefilterView(object view);

        void ShowQueryResultView(object view);

        void ShowFlagFilterView(object view);

        void EnableUseSelectedItems(bool enabled);
    }

    /// <summary>The search dialog that picks a system to add (CreateSoundSourceController).</summary>
    internal interface ISelectSystemDefinitionView : ISearchDialogView
    {
    }

    /// <summary>The search dialog that picks a system to change to (SoundSourceSearchController).</summary>
    internal interface IChangeSystemView : ISearchDialogView
    {
    }

    internal interface ISelectSystemDefinitionViewFactory
    {
        ISelectSystemDefinitionView CreateView();
    }

    internal interface IChangeSystemViewFactory
    {
        IChangeSystemView Create();
    }

    internal interface ISoundSourceSearchViewFactory : IChangeSystemViewFactory
    {
    }

    internal class SearchDialogView : ISelectSystemDefinitionView, IChangeSystemView
    {
        private readonly TableLayoutPanel layout;
        private readonly Panel searchArea = new Panel { Dock = DockStyle.Fill, Height = 28 };
        private readonly Panel prefilterArea = new Panel { Dock = DockStyle.Fill, Width = 200 };
        private readonly Panel resultArea = new Panel { Dock = DockStyle.Fill };
        private readonly Panel flagArea = new Panel { Dock = DockStyle.Fill, Height = 28 };
        private readonly Button useSelected = new Button { Text = "Use selected", AutoSize = true, Enabled = false };
        private readonly Button cancel = new Button { Text = "Cancel", AutoSize = true };

        public SearchDialogView()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(useSelected);
            layout = CreateLayout(searchArea, prefilterArea, resultArea, flagArea, buttons);

            useSelected.Click += (sender, e) => EventHelper.Raise(UseSelectedItems);
            cancel.Click += (sender, e) => EventHelper.Raise(CancelSelection);
        }

        public object View => layout;

        public event Action UseSelectedItems;

        public event Action CancelSelection;

        public void ShowSearchTermFilterView(object view)
        {
            Show(searchArea, view);
        }

        public void ShowPrefilterView(object view)
        {
            Show(prefilterArea, view);
        }

        public void ShowQueryResultView(object view)
        {
            Show(resultArea, view);
        }

        public void ShowFlagFilterView(object view)
        {
            Show(flagArea, view);
        }

        public void EnableUseSelectedItems(bool enabled)
        {
            useSelected.Enabled = enabled;
        }

        /// <summary>
        /// A search dialog's layout: the search box across the top, the filter area left of the
        /// results, and at the bottom the buttons (right of the bottom-left area, or across the
        /// whole width without one).
        /// </summary>
        internal static TableLayoutPanel CreateLayout(Panel searchArea, Panel filterArea, Panel resultArea, Panel bottomLeftArea, FlowLayoutPanel buttons)
        {
            var layout = new TableLayoutPanel { ColumnCount = 2, RowCount = 3, Size = new System.Drawing.Size(760, 520) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 210));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40));
            layout.Controls.Add(searchArea, 0, 0);
            layout.SetColumnSpan(searchArea, 2);
            layout.Controls.Add(filterArea, 0, 1);
            layout.Controls.Add(resultArea, 1, 1);
            if (bottomLeftArea != null)
            {
                layout.Controls.Add(bottomLeftArea, 0, 2);
                layout.Controls.Add(buttons, 1, 2);
            }
            else
            {
                layout.Controls.Add(buttons, 0, 2);
                layout.SetColumnSpan(buttons, 2);
            }
            return layout;
        }

        /// <summary>Puts the control into the area, in place of what it showed; a non-control is ignored.</summary>
        internal static void Show(Panel area, object view)
        {
            var control = view as Control;
            if (control == null)
                return;
            area.Controls.Clear();
            control.Dock = DockStyle.Fill;
            area.Controls.Add(control);
        }
    }

    [Export]
    internal class SearchDialogViewFactory : ISelectSystemDefinitionViewFactory, ISoundSourceSearchViewFactory
    {
        public ISelectSystemDefinitionView CreateView()
        {
            return new SearchDialogView();
        }

        public IChangeSystemView Create()
        {
            return new SearchDialogView();
        }
    }
}
