using System;

/// <summary>
/// A window opened by PresenterFactory: Show opens it, SaveLayout stores its bounds and closes it.
/// </summary>
public interface Presenter
{
	event Action Closed;

	bool IsShown { get; }

	void Show();

	void SaveLayout();
}

/// <summary>
/// Opens a PageRequest as a docked, floating or modal window.
/// </summary>
public interface PresenterFactory
{
	Presenter CreateDocked(PageRequest viewParameter);

	Presenter CreateFloating(PageRequest viewParameter);

	Presenter CreateModal(PageRequest viewParameter);
}
