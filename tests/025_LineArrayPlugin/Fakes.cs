using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Castle.DynamicProxy;

/// <summary>
/// Stand-ins for the program's interfaces in the tests: a member named in the values answers with
/// its value (a delegate is called with the arguments); any other answers with its type's default.
/// </summary>
static class Fake
{
    private static readonly ProxyGenerator Generator = new ProxyGenerator();

    public static T Of<T>(params (string Member, object Value)[] values) where T : class
    {
        return (T)Generator.CreateInterfaceProxyWithoutTarget(typeof(T), new Answers(values.ToDictionary(v => v.Member, v => v.Value)));
    }

    private sealed class Answers : IInterceptor
    {
        private readonly Dictionary<string, object> values;

        public Answers(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public void Intercept(IInvocation invocation)
        {
            var name = invocation.Method.Name.StartsWith("get_") ? invocation.Method.Name.Substring(4) : invocation.Method.Name;
            var type = invocation.Method.ReturnType;
            if (values.TryGetValue(name, out var value))
                invocation.ReturnValue = value is Delegate call && !type.IsInstanceOfType(value) ? call.DynamicInvoke(invocation.Arguments) : value;
            else if (type.IsValueType && type != typeof(void))
                invocation.ReturnValue = Activator.CreateInstance(type);
        }
    }
}

/// <summary>
/// Runs an action that shows modal windows (message boxes, file dialogs) and confirms each: its
/// accept button is pressed, or it is closed when it has none. Only windows of the calling thread
/// are touched; the tests that use it run one at a time (their collection).
/// </summary>
[Xunit.CollectionDefinition(nameof(ModalWindows), DisableParallelization = true)]
public class ModalWindowsCollection
{
}

static class ModalWindows
{
    public static void Confirm(Action action)
    {
        Answer(DialogResult.OK, action);
    }

    /// <summary>Runs an action and answers each modal window it shows with the button that gives
    /// the result; a window without one is confirmed (its accept button) or closed.</summary>
    public static void Answer(DialogResult answer, Action action)
    {
        using (var timer = new Timer { Interval = 200 })
        {
            int ticks = 0;
            timer.Tick += (sender, e) =>
            {
                // A window still open after five seconds is closed, so that a test never hangs.
                ticks++;
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f.Modal && f.Visible).ToArray())
                {
                    // Mono's message boxes set no result on their Yes button and Cancel on No: a
                    // button is found by its text first.
                    var buttons = Descendants(form).OfType<Button>().ToArray();
                    var button = buttons.FirstOrDefault(b => b.Text.Replace("&", "") == answer.ToString()) ?? buttons.FirstOrDefault(b => b.DialogResult == answer);
                    if (button != null && ticks < 25)
                        button.PerformClick();
                    else if (form.AcceptButton != null && ticks < 25)
                        form.AcceptButton.PerformClick();
                    else
                        form.Close();
                }
            };
            timer.Start();
            action();
        }
    }

    /// <summary>Runs an action and answers the modal windows it shows, one after another: a file
    /// dialog (Mono's open and save dialogs are forms) gets the path typed into its file name box,
    /// as a user types it, any other window its accept button. Two timers, so that a window opened
    /// from an answer is answered too.</summary>
    public static void ChooseFile(string path, Action action)
    {
        // Mono's dialogs open in the folder the last one closed in (its config's LastFolder), and
        // refuse to save while that folder is gone (another test's deleted temporary folder): the
        // dialog starts in the folder of the path, as a user browses there first.
        typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", System.IO.Path.GetDirectoryName(path) });
        var ticks = new System.Collections.Generic.Dictionary<Form, int>();
        EventHandler answer = (sender, e) =>
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f.Modal && f.Visible).ToArray())
            {
                ticks[form] = ticks.TryGetValue(form, out var n) ? n + 1 : 1;
                var fileName = Descendants(form).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (ticks[form] > 50 || form.AcceptButton == null)
                {
                    form.Close();
                }
                else if (fileName == null || ticks[form] == 10)
                {
                    // Answered once, after a second (Mono's file dialog hangs when it is closed
                    // while it still makes the thumbnails of the pictures in its folder).
                    ticks[form] = 40;
                    if (fileName != null)
                        fileName.Text = path;
                    form.AcceptButton.PerformClick();
                }
            }
        };
        using (var first = new Timer { Interval = 100 })
        using (var second = new Timer { Interval = 100 })
        {
            first.Tick += answer;
            second.Tick += answer;
            first.Start();
            second.Start();
            action();
        }
    }

    /// <summary>Runs an action and hands each modal window it shows to <paramref name="look"/>,
    /// then confirms the window (its accept button) or closes it when it has none.</summary>
    public static void Visit(Action<Form> look, Action action)
    {
        using (var timer = new Timer { Interval = 200 })
        {
            timer.Tick += (sender, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
                {
                    look(form);
                    if (form.AcceptButton != null)
                        form.AcceptButton.PerformClick();
                    else
                        form.Close();
                }
            };
            timer.Start();
            action();
        }
    }

    /// <summary>A window's controls and all the controls inside them.</summary>
    public static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
    {
        return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
