using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LineArrayPlugin;
using Xunit;

// From the main window's own items: FIR transmission, the filter optimiser
// and the project status, and the help menu.
[Collection("Program parts")]
public class HelpAndTransmitJobTests
{
    /// <summary>A modal window as the user saw it: its kind, caption and text.</summary>
    internal sealed class Seen
    {
        public Type Kind;
        public string Caption;
        public string Text;
    }

    /// <summary>Runs an action and notes each modal window it shows, then confirms or closes it.</summary>
    internal static List<Seen> Windows(Action action)
    {
        var seen = new List<Seen>();
        ModalWindows.Visit(form =>
        {
            // Mono's message box draws its text itself.
            var message = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            seen.Add(new Seen
            {
                Kind = form.GetType(),
                Caption = form.Text,
                Text = message != null ? (string)message.GetValue(form) : string.Join("|", form.Controls.OfType<Label>().Select(l => l.Text)),
            });
        }, action);
        return seen;
    }

    /// <summary>Adds a source of a new definition to the window's project and selects it, as File >
    /// Add line array does, made by the source factory the licence check wraps (LicensedSourceFactory
    /// refuses every source here).</summary>
    private static IWorkspaceItem AddSource(MainWindowSession s, params string[] definition)
    {
        var source = s.NewSource(MappingTests.Definition(definition[0] + ".gll", new[] { "name = " + definition[0], "manufacturer = Acme" }.Concat(definition.Skip(1)).ToArray()), new StateStoreImpl());
        s.Add(source);
        return source;
    }

    [Fact]
    public void AnUnlicensedUserSendsNoFirFilterToTheAmplifiersOrTheDsp()
    {
        using (var s = new MainWindowSession())
        {
            var source = AddSource(s, "P1", "kind = loudspeaker", "box = P1, 100");
            Assert.Same(source, s.Field<AppServices>("services").mwar.Value);

            // Shift+Alt+A: the permission check refuses the selected source before the FIR
            // settings open; nothing is shown and nothing goes to the amplifier platform.
            Assert.Empty(Windows(() => s.Call("OnTransmitVirtualEqClick", s.Window, EventArgs.Empty)));

            // File > Transmit FIR (hidden): the permission check refuses every source, and says so.
            var refusal = Assert.Single(Windows(() => s.Call("OnTransmitFirClick", s.Window, EventArgs.Empty)));
            Assert.Equal("seha", refusal.Caption);
            Assert.Equal("segy sehb", refusal.Text);
        }
    }

    [Fact]
    public void TheProjectStatusShowsItsMessagesAndTheOptimiserRefusesAnUnlicensedArray()
    {
        using (var s = new MainWindowSession())
        {
            // F8: the project's messages, in a dialog.
            var status = Assert.Single(Windows(() => s.Call("OnShowProjectStatusClick", s.Window, EventArgs.Empty)));
            Assert.Equal("Project messages", status.Caption);

            // Ctrl+Shift+I on a line array whose definition can be optimised: its system has no
            // licence, so the optimisation refuses to start; the refusal goes to the program's
            // error handling (Application.ThreadException, which shows it), and the window stays.
            AddSource(s, "L1", "kind = line", "supportsOptimization = true", "box = L1, 130, 90, 10, 0.6, 0.4, 0.6", "splay = L1, 0, 2, 5");
            var shortcut = System.Windows.Forms.Message.Create(s.Window.Handle, 0x100, (IntPtr)Keys.I, IntPtr.Zero);
            var raised = Assert.Throws<InvalidOperationException>(() => s.Call("ProcessCmdKey", shortcut, Keys.Control | Keys.Shift | Keys.I));
            Assert.Equal("Cannot start optimization without license", raised.InnerException.Message);
            Assert.True(s.Window.Visible);
        }
    }

    // Help > Index, the website and the news sign-up hand their document or address to the desktop
    // (Process.Start). The help document is not shipped, and the addresses are the plain texts of
    // their readable keys, so each start fails, and the program warns that it could not open it.
    [Fact]
    public void HelpTheWebsiteAndTheNewsSignUpWarnWhenTheDesktopCannotOpenThem()
    {
        using (var s = new MainWindowSession())
        {
            IProjectInfo product = LineArrayPlugin.ServiceLocator.GetServices();
            var warnings = new Dictionary<string, string>
            {
                { "indexToolStripMenuItem", string.Format(BRASATRA.Focus.Strings.sehn, "\"" + product.Email + "\"") },
                { "easeFocusWebsiteToolStripMenuItem", string.Format(BRASATRA.Focus.Strings.seil, product.Address) },
                { "signUpForNewsToolStripMenuItem", string.Format(BRASATRA.Focus.Strings.ErrorOpeningLink, product.PostalCode) },
            };
            foreach (var item in warnings)
            {
                Assert.Equal(item.Value, Assert.Single(Windows(() => s.Click(item.Key))).Text);
            }
        }
    }

    [Fact]
    public void HelpShowsTheAboutBoxOfTheProductAndOfTheProjectsSystem()
    {
        using (var s = new MainWindowSession())
        {
            IProjectInfo product = LineArrayPlugin.ServiceLocator.GetServices();
            // The item names the product (its text is the profile's Phone resource).
            Assert.Equal("About " + product.Title, s.Field<ToolStripMenuItem>("aboutEASEFocus2ToolStripMenuItem").Text);
            var about = Assert.Single(Windows(() => s.Click("aboutEASEFocus2ToolStripMenuItem")));
            Assert.Equal(typeof(AboutDialog), about.Kind);
            Assert.Equal(string.Join("\r\n", product.Title, product.Version, product.Copyright, product.Address, product.Email), about.Text);

            // With a source, the logo panel names its system, and a click on it tells about it.
            AddSource(s, "P1", "kind = loudspeaker", "box = P1, 100");
            var system = Assert.Single(Windows(() => s.Call("OnAboutSystemClick", s.Field<LogoPanel>("_panelLogo"), EventArgs.Empty)));
            Assert.Equal(typeof(AboutSystemDialog), system.Kind);
            Assert.Equal("P1", system.Caption);
        }
    }
}
