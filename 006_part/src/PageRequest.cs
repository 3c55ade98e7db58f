/// <summary>
/// Carries a window's title, content, layout key and enabled flag, all set only through the
/// constructor.
/// </summary>
public class PageRequest
{
	public PageRequest(string title, object content, string key, bool isEnabled)
	{
		Title = title;
		Content = content;
		Key = key;
		IsEnabled = isEnabled;
	}

	public string Title { get; private set; }

	public object Content { get; private set; }

	public string Key { get; private set; }

	public bool IsEnabled { get; }
}
