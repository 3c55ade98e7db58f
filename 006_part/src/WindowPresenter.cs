/*
 * Drives one window view. Construction restores any bounds saved under the request's key, then
 * applies content, title and enabled state, and relays the view's close as Closed. SaveLayout
 * writes the current location and size back under that key and then closes the view.
 */
using System;
using System.Drawing;

public class WindowPresenter : Presenter
{
	private readonly PageRequest _viewParameter;
	private readonly LayoutStore _startup;
	private readonly IWindowView _view;

	public event Action Closed;

	public WindowPresenter(IWindowView view, PageRequest viewParameter, LayoutStore startup)
	{
		Guard.RequireNotNull(view, "view");
		Guard.RequireNotNull(startup, "startup");
		Guard.RequireNotNull(viewParameter, "viewParameter");

		_viewParameter = viewParameter;
		_startup = startup;
		_view = view;

		_initView();
		_view.SetContent(viewParameter.Content);
		_view.SetTitle(viewParameter.Title);
		_view.SetEnabled(viewParameter.IsEnabled);
		_view.Closed += _onViewClosed;
	}

	public void Show()
	{
		_view.Show();
	}

	public void SaveLayout()
	{
		Point location = _view.GetLocation();
		Size size = _view.GetSize();
		// Bounds are read before Close, while the view is still open, and stored under the key
		// that _initView later reads.
		_startup.SaveBounds(_viewParameter.Key, new WindowBounds { Left = location.X, Top = location.Y, Width = size.Width, Height = size.Height });
		_view.Close();
	}

	public bool IsShown => _view.IsShown;

	private void _initView()
	{
		var viewPoints = _startup.LoadBounds(_viewParameter.Key);
		// With no saved bounds for this key, the view keeps its own default placement and size.
		if (viewPoints.HasValue)
		{
			_view.SetLocation(viewPoints.Value.Left, viewPoints.Value.Top);
			_view.SetSize(viewPoints.Value.Width, viewPoints.Value.Height);
		}
	}

	private void _onViewClosed()
	{
		EventHelper.Raise(Closed);
	}
}
