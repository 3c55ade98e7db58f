/*
 * Tests that WindowPresenter saves a window's location and size under the page key in a
 * LayoutStore, and that a later presenter with the same key restores them when it is constructed.
 * FakeWindowView records the bounds it is given, starts at -1 so that untouched values show, and
 * raises Closed from Close. FakeViewProvider hands out one fixed fake per window kind, so the
 * factory test can read what each presenter applied.
 */
using System;
using System.Drawing;
using Xunit;

public class WindowPresenterTests
{
    private class FakeWindowView : IWindowView
    {
        public Point Location = new Point(-1, -1);
        public Size Size = new Size(-1, -1);
        public bool Closes;
        public event Action Closed;
        public bool IsShown { get; private set; }
        public void SetContent(object content) { }
        public void SetTitle(string title) { }
        public void SetEnabled(bool isEnabled) { }
        public void SetLocation(int left, int top) { Location = new Point(left, top); }
        public void SetSize(int width, int height) { Size = new Size(width, height); }
        public Point GetLocation() => Location;
        public Size GetSize() => Size;
        public void Show() { IsShown = true; }
        public void Close() { IsShown = false; Closes = true; Closed?.Invoke(); }
    }

    private class FakeViewProvider : IViewProvider
    {
        public FakeWindowView Docked = new FakeWindowView(), Floating = new FakeWindowView(), Modal = new FakeWindowView();
        public IWindowView DockedView() => Docked;
        public IWindowView FloatingView() => Floating;
        public IWindowView ModalView() => Modal;
    }

    [Fact]
    public void SavedBoundsAreRestoredWhenTheSameKeyOpensAgain()
    {
        var store = new LayoutStore();
        var first = new FakeWindowView();
        // The third PageRequest argument is the layout key: "k" here and in the second presenter,
        // so the second one finds the saved bounds.
        var presenter = new WindowPresenter(first, new PageRequest("t", null, "k", true), store);
        bool closed = false;
        presenter.Closed += () => closed = true;
        presenter.Show();
        // The bounds change on the view after Show, so SaveLayout has to read them back through
        // GetLocation and GetSize.
        first.Location = new Point(10, 20);
        first.Size = new Size(300, 200);

        // SaveLayout also closes the view, and the view's Closed event reaches the presenter's
        // Closed event and clears IsShown.
        presenter.SaveLayout();
        Assert.True(first.Closes && closed && !presenter.IsShown);

        var second = new FakeWindowView();
        // Saved bounds are applied in the constructor; Show is never called on this presenter.
        new WindowPresenter(second, new PageRequest("t", null, "k", true), store);
        Assert.Equal(new Point(10, 20), second.Location);
        Assert.Equal(new Size(300, 200), second.Size);
    }

    [Fact]
    public void FactoryKindsShareBoundsAndAnUnknownKeyKeepsDefaults()
    {
        var views = new FakeViewProvider();
        var factory = new WindowPresenterFactory(views, new LayoutStore());
        var docked = factory.CreateDocked(new PageRequest("a", null, "x", true));
        docked.Show();
        views.Docked.Location = new Point(5, 6);
        docked.SaveLayout();

        // The docked and modal presenters share key "x", so the modal view gets the docked
        // window's saved location although it is a different kind of window.
        factory.CreateModal(new PageRequest("b", null, "x", true));
        Assert.Equal(new Point(5, 6), views.Modal.Location);
        factory.CreateFloating(new PageRequest("c", null, "other", true));
        // Nothing is stored for key "other", so the floating view is never moved and keeps the
        // fake's -1 marker.
        Assert.Equal(new Point(-1, -1), views.Floating.Location);
    }
}
