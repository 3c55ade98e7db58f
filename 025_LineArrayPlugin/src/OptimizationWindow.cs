using System;
using LineArrayPlugin;

/// <summary>
/// An optimization run as a modal window: Hide opens it and waits until it closes, Show ends the
/// run; VisibilityChanged tells that the run changed the item's filters.
/// </summary>
internal interface IVisibility
{
    event Action VisibilityChanged;

    void Show();

    void Hide();
}

/// <summary>Makes the optimization run for an item.</summary>
internal interface IVisibilityFactory
{
    IVisibility Get(IWorkspaceItem item);
}

/// <summary>What an optimizer window is opened with: title, run, window name, and whether it is resizable.</summary>
public class WindowSpec
{
    public WindowSpec(string title, Geometry.IOptimization optimization, string name, bool resizable)
    {
        Title = title;
        Optimization = optimization;
        Name = name;
        Resizable = resizable;
    }

    public string Title { get; private set; }

    public Geometry.IOptimization Optimization { get; private set; }

    public string Name { get; private set; }

    public bool Resizable { get; private set; }
}

/// <summary>An open optimizer window.</summary>
public interface IOptimizerWindow
{
    /// <summary>Raised when the window's content changed (the view must be redrawn).</summary>
    event Action ContentChanged;

    void ShowDialog();

    void RefreshView();
}

/// <summary>Applies the optimization's results to the item.</summary>
public interface IFilterApplier
{
    void Apply();
}

/// <summary>Applies through the action it was made with.</summary>
public class DelegateFilterApplier : IFilterApplier
{
    private readonly Action apply;

    public DelegateFilterApplier(Action apply)
    {
        this.apply = apply;
    }

    public void Apply()
    {
        apply();
    }
}
