using System;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// The progress bar of a calculation: bqqq shows it anew (a run starts), bqqr hides it, bqqs shows the
    /// current stage's and the whole run's progress (0 to 1) with their estimated remaining times.
    /// </summary>
    internal interface ngeq
    {
        void bqqq();

        void bqqr();

        void bqqs(float stageProgress, float totalProgress, TimeSpan stageRemaining, TimeSpan totalRemaining);
    }

    /// <summary>Makes the progress bar of a calculation.</summary>
    internal interface IProgressBarFactory
    {
        ngeq CreateProgressBar();
    }

    /// <summary>
    /// A view's toolbar: byhl sets where separators go (item positions), byhk fills it with the
    /// items, byhm gives the toolbar control.
    /// </summary>
    internal interface ngfr
    {
        void byhl(IEnumerable<int> separatorPositions);

        void byhk(IEnumerable<object> items);

        object byhm();
    }

    /// <summary>Makes the editor views of a source.</summary>
    internal interface GuiFactory
    {
        ArrayEditorView CreateArrayEditor();
    }

    /// <summary>Makes the chart view of an array's inputs.</summary>
    internal interface ChartViewSource
    {
        ChartView CreateView();
    }

    /// <summary>
    /// The ruler round a view: wsgv gives it the view's content, wsgw gives the control to host
    /// (the content with the ruler beside it), mkyz is the width the ruler takes, wsgr/wsgs show
    /// and hide it, wsgu sets the measured section (x1, y1, x2, y2) and wsgt the display units a
    /// metre.
    /// </summary>
    internal interface IRulerView
    {
        int mkyz { get; }

        void wsgv(object content);

        object wsgw();

        void wsgr();

        void wsgs();

        void wsgu(double x1, double y1, double x2, double y2);

        void wsgt(double unitsPerMetre);
    }

    /// <summary>A modal progress dialog: its range, its value, shown and closed by its presenter.</summary>
    internal interface IProgressDialog
    {
        int Maximum { get; set; }

        int Value { get; set; }

        void Show();

        void Close();
    }

    /// <summary>
    /// The project's messages summary: the number of errors, warnings, notes and successes, and a
    /// request to open the list.
    /// </summary>
    internal interface IProjectMessagesView
    {
        event Action OpenRequested;

        object Control { get; }

        void SetErrorCount(int count);

        void SetWarningCount(int count);

        void SetInfoCount(int count);

        void SetSuccessCount(int count);
    }

    /// <summary>A node of the project tree whose messages a panel shows: its title.</summary>
    internal interface ISourceNode : LineArrayPlugin.ISourceEntry
    {
    }

    /// <summary>
    /// The panel a form view sits in: its title, its content control, and the indicator that
    /// there are messages.
    /// </summary>
    internal interface IFormViewHost
    {
        void SetTitle(string title);

        void SetContent(object content);

        void ShowMessagesIndicator();

        void HideMessagesIndicator();
    }
}
