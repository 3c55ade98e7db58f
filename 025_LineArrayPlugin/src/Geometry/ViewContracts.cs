using System;
using LineArrayPlugin;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// The side view's panel: it hosts the view (tayx), the two toolbars (tayy, tayz) and the
    /// calculation progress bar (taza); tazb is the panel itself.
    /// </summary>
    public interface ngev
    {
        void tayx(object view);

        void tayy(object primaryToolbar);

        void tayz(object secondaryToolbar);

        void taza(object progressBar);

        object tazb();
    }

    /// <summary>Finds a view part by its contract type.</summary>
    public interface ngfh
    {
        object pohv(Type contract);
    }

    /// <summary>
    /// The colour legend panel: its legend content (fykg), the frame around it (fykf), and
    /// whether the import hint shows (fykh, when nothing is selected).
    /// </summary>
    public interface ngeu
    {
        void fykg(object legend);

        void fykf(object frame);

        void fykh(bool showImportHint);
    }

    /// <summary>
    /// A list view whose items can be shown or hidden: tfvp when the user asks to activate it,
    /// knwq / knwr to show or hide, knws the items selected in it.
    /// </summary>
    public interface ngec
    {
        event Action tfvp;

        void knwq();

        void knwr();

        IEnumerable<object> knws();
    }

    /// <summary>A view with cut (ummi), copy (ummj) and paste (ummk) commands; dyig gives its selected items.</summary>
    public interface ngfs
    {
        event Action ummi;

        event Action ummj;

        event Action ummk;

        IEnumerable<object> dyig();
    }

    /// <summary>
    /// The label selection view: msnu is its lock toggle (fnoi when the user flips it), epeg the
    /// labels selected in it.
    /// </summary>
    public interface nged
    {
        bool msnu { get; set; }

        event Action fnoi;

        IEnumerable<object> epeg();
    }

    /// <summary>Makes the label selection view.</summary>
    public interface nggw
    {
        nged rgmn();
    }
}

namespace Geometry
{
    /// <summary>
    /// The background-image calibration dialog: lope fills it (the image, its width and height in
    /// model units, the shown section, the three calibration points); lopf is raised when the user
    /// confirms and lopg when the dialog is to close. kbfg tells whether an image is set, and
    /// kbfh..kbff are the edited image, width, height and the three points.
    /// </summary>
    public interface ngft
    {
        System.Action lopf { get; set; }

        System.Action lopg { get; set; }

        void lope(System.Drawing.Bitmap image, double width, double height, object section, Point2D primary, Point2D secondary, Point2D accent);

        bool kbfg { get; }

        System.Drawing.Bitmap kbfh { get; }

        double kbfi { get; }

        double kbfj { get; }

        Point2D kbfk { get; }

        Point2D kbfe { get; }

        Point2D kbff { get; }
    }
}

namespace Geometry
{
    /// <summary>
    /// The routing matrix view: a chart (Chart) with a row label list (Labels), the selected row
    /// (SelectedIndex; SelectionChanged when the user picks another) and a reset command
    /// (ResetRequested); GetControl gives the control to host.
    /// </summary>
    internal interface ChartView
    {
        event Action<int> SelectionChanged;

        event Action ResetRequested;

        IChartContainer Chart { get; }

        IEnumerable<string> Labels { get; set; }

        int SelectedIndex { get; set; }

        object GetControl();
    }
}

namespace Geometry
{
    /// <summary>Makes the project messages view.</summary>
    internal interface IViewFactory
    {
        IProjectMessagesView CreateProjectMessagesView();
    }

    /// <summary>Makes the beam steering dialog.</summary>
    internal interface IViewFactory2
    {
        IBeamPresenterView jdpf();
    }

    /// <summary>Makes the progress dialog of a long task.</summary>
    internal interface IProgressViewFactory
    {
        IProgressDialog CreateView();
    }
}

namespace Geometry
{
    /// <summary>
    /// The commit dialog of a filter export: it hosts the value control and, when offered, the
    /// option control; Confirmed / Aborted end it.
    /// </summary>
    public interface ActionControl
    {
        event Action Confirmed;

        event Action Aborted;

        void SetMainControl(object control);

        void SetOptionControl(object control);

        void Show();

        void Close();
    }
}
