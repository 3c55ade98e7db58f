using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// 006: opens a floating window at the bounds given (006 TITLE LEFT TOP WIDTH HEIGHT), saves its
/// layout under the title, then opens the same key as a modal window, which gets those bounds back.
/// </summary>
public static class WindowExample
{
    private class FormView : Form, IWindowView
    {
        public new event Action Closed;

        public bool IsShown => Visible;

        public FormView()
        {
            // StartPosition must be Manual, or Windows picks its own place on Show and the
            // location given through SetLocation is not kept.
            StartPosition = FormStartPosition.Manual;
            FormClosed += (s, e) => Closed?.Invoke();
        }

        public void SetContent(object content) => Controls.Add(new Label { Text = Convert.ToString(content), Dock = DockStyle.Fill });
        public void SetTitle(string title) => Text = title;
        public void SetEnabled(bool isEnabled) => Enabled = isEnabled;
        public void SetLocation(int left, int top) => Location = new Point(left, top);
        public void SetSize(int width, int height) => Size = new Size(width, height);
        public Point GetLocation() => Location;
        public Size GetSize() => Size;
        /// <summary>
        /// Application.DoEvents pumps the pending window messages, because Run has no message loop
        /// of its own; without it the window would not paint or react before the next step.
        /// </summary>
        public new void Show() { base.Show(); Application.DoEvents(); }
        public new void Close() { base.Close(); Application.DoEvents(); }
    }

    private class FormViews : IViewProvider
    {
        /// <summary>
        /// Holds the view made most recently by any of the three methods, so Run can reach the form
        /// a presenter was given just after creating and showing it.
        /// </summary>
        public FormView Last;
        public IWindowView DockedView() => Last = new FormView();
        public IWindowView FloatingView() => Last = new FormView();
        public IWindowView ModalView() => Last = new FormView();
    }

    public static int Run(string[] args)
    {
        // Exits with 2 unless exactly five arguments are given; a non-numeric bound later makes
        // int.Parse throw a FormatException.
        if (args.Length != 5)
        {
            Console.Error.WriteLine("usage: 006 TITLE LEFT TOP WIDTH HEIGHT");
            return 2;
        }
        var views = new FormViews();
        PresenterFactory factory = new WindowPresenterFactory(views, new LayoutStore());
        var request = new PageRequest(args[0], "Bounds are kept under the key " + args[0], args[0], true);

        var floating = factory.CreateFloating(request);
        floating.Closed += () => Console.WriteLine("floating window closed");
        floating.Show();
        // The bounds are set on the view after Show, so SaveLayout below stores these command-line
        // values and not the form's default size.
        views.Last.SetLocation(int.Parse(args[1]), int.Parse(args[2]));
        views.Last.SetSize(int.Parse(args[3]), int.Parse(args[4]));
        Print("floating", floating, views.Last);
        floating.SaveLayout();
        Console.WriteLine("floating shown after SaveLayout: " + floating.IsShown);

        var modal = factory.CreateModal(request);
        modal.Show();
        // views.Last is now the modal's form, because CreateModal asked FormViews for a new view.
        Print("modal", modal, views.Last);
        modal.SaveLayout();
        return 0;
    }

    private static void Print(string kind, Presenter presenter, FormView view)
    {
        Console.WriteLine("{0} window \"{1}\": shown {2}, at {3},{4}, size {5}x{6}", kind, view.Text, presenter.IsShown,
            view.GetLocation().X, view.GetLocation().Y, view.GetSize().Width, view.GetSize().Height);
    }
}
