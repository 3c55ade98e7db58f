using System;
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using Vector2 = Point2D;

/// <summary>
/// A tool asks its host to hand control to another tool through SwitchTo.
/// </summary>
internal abstract class ToolElement
{
    internal event Action<ToolElement> SwitchRequested;

    protected void SwitchTo(ToolElement next) => EventHelper.Raise(SwitchRequested, next);
}

/// <summary>
/// Holds the current tool (rmfe) and follows its requests to switch.
/// </summary>
internal class ToolHost<T> where T : ToolElement
{
    private T current;

    public ToolHost(T initial)
    {
        Activate(initial);
    }

    public T rmfe => current;

    private void Activate(T tool)
    {
        if (current != null)
        {
            current.SwitchRequested -= OnSwitchRequested;
        }

        current = tool;
        current.SwitchRequested += OnSwitchRequested;
    }

    private void OnSwitchRequested(ToolElement next) => Activate((T)next);
}

/// <summary>
/// No button down: pointer moves hit-test the selected depths to find what is under the pointer,
/// and a press goes to the button state.
/// </summary>
internal class IdleState : ToolBase
{
    private readonly IStateSet tools;
    private readonly ISceneEditor registry;
    private readonly EditorState state;

    public IdleState(IStateSet tools, ISceneEditor registry, EditorState state)
    {
        this.tools = tools;
        this.registry = registry;
        this.state = state;
    }

    public override void OnDrag(Vector2 from, Vector2 to)
    {
        state.LastPoint = to;
        var hit = registry.HitTest(state.SelectedIds, false, to);
        state.HitNode = hit?.Item1;
        state.Hit = hit?.Item2;
    }

    public override void OnRelease()
    {
        state.HitNode = null;
        state.Hit = null;
    }

    public override void OnStart(MouseButton button)
    {
        if (state.Locked) return;
        state.Button = button;
        state.StartPoint = state.LastPoint;
        SwitchTo(tools.SelectedState);
    }

    public override bool TryGetHoverInfo(out Cursor cursor)
    {
        cursor = state.Hit != null ? Cursors.Hand : Cursors.Default;
        return state.Hit != null;
    }

    public override void OnObjectRemoved(ObjectId id)
    {
        if (state.HitNode != null && state.HitNode.ObjectId == id) OnRelease();
    }
}

/// <summary>
/// A button is down and the pointer has not moved yet: a move over an object starts dragging it,
/// and releasing the button is a click that returns to the idle state.
/// </summary>
internal class MouseButtonState : ToolBase
{
    private readonly IStateSet tools;
    private readonly EditorState state;

    public MouseButtonState(IStateSet tools, ISceneEditor registry, EditorState state)
    {
        this.tools = tools;
        this.state = state;
    }

    public override void OnDrag(Vector2 from, Vector2 to)
    {
        state.LastPoint = to;
        if (state.HitNode == null) return;
        SwitchTo(tools.CreateTool);
        tools.CreateTool.OnDrag(from, to);
    }

    public override void OnEnd(MouseButton button)
    {
        if (button == state.Button) OnCancel();
    }

    public override void OnCancel()
    {
        state.Button = MouseButton.None;
        SwitchTo(tools.DefaultState);
    }

    public override void OnObjectRemoved(ObjectId id)
    {
        if (state.HitNode == null || state.HitNode.ObjectId != id) return;
        state.HitNode = null;
        state.Hit = null;
        OnCancel();
    }
}

/// <summary>
/// Drags the object under the pointer: each move shifts its placement by the pointer's move
/// divided by the view scale. Releasing the button keeps the move, cancelling undoes it.
/// </summary>
internal class ScaledDragState : ToolBase
{
    private readonly IStateSet tools;
    private readonly EditorState state;
    private readonly IViewScale scale;
    private ISceneNode dragged;
    private Vector2 startOffset;

    public ScaledDragState(IStateSet tools, ISceneEditor registry, EditorState state, IViewScale scale)
    {
        this.tools = tools;
        this.state = state;
        this.scale = scale;
    }

    public override void OnDrag(Vector2 from, Vector2 to)
    {
        if (state.HitNode == null) return;
        if (dragged == null)
        {
            dragged = state.HitNode;
            startOffset = dragged.Bounds.chsv.dqde;
        }

        var move = to - from;
        dragged.Bounds.chsv.dqde += new Vector2(move.X / scale.ScaleX, move.Y / scale.ScaleY);
        state.LastPoint = to;
        state.IsDirty = true;
    }

    public override void OnEnd(MouseButton button)
    {
        if (button == state.Button) Finish();
    }

    public override void OnCancel()
    {
        if (dragged != null) dragged.Bounds.chsv.dqde = startOffset;
        Finish();
    }

    public override void OnObjectRemoved(ObjectId id)
    {
        if (dragged == null || dragged.ObjectId != id) return;
        state.HitNode = null;
        state.Hit = null;
        Finish();
    }

    private void Finish()
    {
        dragged = null;
        state.Button = MouseButton.None;
        SwitchTo(tools.DefaultState);
    }
}
