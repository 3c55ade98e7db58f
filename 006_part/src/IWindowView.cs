using System;
using System.Drawing;

/// <summary>
/// The window a WindowPresenter drives.
/// </summary>
public interface IWindowView
{
	event Action Closed;

	bool IsShown { get; }

	void SetContent(object content);

	void SetTitle(string title);

	void SetEnabled(bool isEnabled);

	void SetLocation(int left, int top);

	void SetSize(int width, int height);

	Point GetLocation();

	Size GetSize();

	void Show();

	void Close();
}

/// <summary>
/// Gives a new view for each kind of window WindowPresenterFactory opens.
/// </summary>
public interface IViewProvider
{
	IWindowView DockedView();

	IWindowView FloatingView();

	IWindowView ModalView();
}
