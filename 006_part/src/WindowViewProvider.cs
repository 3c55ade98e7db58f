using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Gives the windows WindowPresenterFactory opens: a docked view is a tool window kept over the
/// application's main window, a floating view a plain resizable window, a modal view a dialog
/// that Show keeps open until it is closed.
/// </summary>
public class WindowViewProvider : IViewProvider
{
	public IWindowView DockedView()
	{
		return new WindowView(FormBorderStyle.SizableToolWindow, false, true);
	}

	public IWindowView FloatingView()
	{
		return new WindowView(FormBorderStyle.Sizable, false, false);
	}

	public IWindowView ModalView()
	{
		return new WindowView(FormBorderStyle.Sizable, true, false);
	}
}

/// <summary>
/// A window around one content control. Closed is raised once the window is closed, by the user
/// or by Close; a closed window is not shown again.
/// </summary>
public class WindowView : IWindowView
{
	private readonly Form _form;
	private readonly bool _modal;
	private readonly bool _owned;

	public WindowView(FormBorderStyle border, bool modal, bool owned)
	{
		_modal = modal;
		_owned = owned;
		_form = new Form { FormBorderStyle = border, ShowInTaskbar = !modal && !owned, StartPosition = FormStartPosition.CenterParent };
		_form.FormClosed += (sender, e) => EventHelper.Raise(Closed);
	}

	public event Action Closed;

	public bool IsShown => _form.Visible;

	public void SetContent(object content)
	{
		var control = content as Control;
		if (control == null)
		{
			return;
		}
		_form.Controls.Clear();
		_form.ClientSize = control.Size;
		control.Dock = DockStyle.Fill;
		_form.Controls.Add(control);
	}

	public void SetTitle(string title)
	{
		_form.Text = title;
	}

	public void SetEnabled(bool isEnabled)
	{
		_form.Enabled = isEnabled;
	}

	public void SetLocation(int left, int top)
	{
		_form.StartPosition = FormStartPosition.Manual;
		_form.Location = new Point(left, top);
	}

	public void SetSize(int width, int height)
	{
		_form.Size = new Size(width, height);
	}

	public Point GetLocation()
	{
		return _form.Location;
	}

	public Size GetSize()
	{
		return _form.Size;
	}

	public void Show()
	{
		var owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
		if (_modal)
		{
			_form.ShowDialog(owner);
			return;
		}
		if (_owned && owner != null && owner != _form)
		{
			_form.Owner = owner;
		}
		_form.Show();
	}

	public void Close()
	{
		_form.Close();
	}
}
