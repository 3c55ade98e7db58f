using Vector2 = Point2D;
/// <summary>Tracks a sequence of relative displacements that are used to move a view.</summary>
public class MoveTracker
{
	private readonly Bounds bounds;
	private Vector2 start;
	private Vector2 offset;

	/// <summary>Initializes a new instance of the MoveTracker class for the given bounds.</summary>
	/// <param name="bounds">The bounds of the view to be moved.</param>
	public MoveTracker(Bounds bounds)
	{
		this.bounds = bounds;
	}

	/// <summary>Starts moving at a new position (meant to be called from a mouse-down event).</summary>
	/// <param name="position">The screen coordinate where the control was clicked.</param>
	public void BeginMove(Vector2 position)
	{
		this.start = position;
		// The current offset of the bounds is recorded so that later moves are relative to where
		// the view was when the move began.
		this.offset = this.bounds.utvi(Vector2.remv());
	}

	/// <summary>Continues a move by updating the offset based on a new position.</summary>
	/// <param name="position">The screen coordinate of the current position.</param>
	public void ContinueMove(Vector2 position)
	{
		// Example: offset (10,0), start (100,100) and position (105,98) give (15,-2).
		this.bounds.chsv.dqde = this.offset - this.start + position;

		this.offset = this.bounds.utvi(Vector2.remv());
		this.start = position;
	}
}
