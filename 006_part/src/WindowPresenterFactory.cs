/*
 * Exported through MEF, it builds window presenters that all share one LayoutStore. The three
 * Create methods differ only in which view the IViewProvider supplies (docked, floating or modal),
 * and each call returns a new presenter.
 */
using System.ComponentModel.Composition;

[Export]
public class WindowPresenterFactory : PresenterFactory
{
	private readonly IViewProvider _exporter;
	private readonly LayoutStore _startup;

	[ImportingConstructor]
	public WindowPresenterFactory(IViewProvider exporter, LayoutStore startup)
	{
		_exporter = exporter;
		_startup = startup;
	}

	public Presenter CreateDocked(PageRequest viewParameter)
	{
		return new WindowPresenter(_exporter.DockedView(), viewParameter, _startup);
	}

	public Presenter CreateFloating(PageRequest viewParameter)
	{
		return new WindowPresenter(_exporter.FloatingView(), viewParameter, _startup);
	}

	public Presenter CreateModal(PageRequest viewParameter)
	{
		return new WindowPresenter(_exporter.ModalView(), viewParameter, _startup);
	}
}
