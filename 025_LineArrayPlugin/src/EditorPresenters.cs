/*
 * Presenters and view models that tie editable geometry items and line-array data to their views.
 * AreaPresenter copies an item's values into a new view, writes each view edit back to the item
 * and calls Update, and pushes item, playback-state, highlight and dialog changes back to the view
 * until Dispose undoes the wiring. InputConfigurationPresenter lists configuration names and
 * rebuilds one filter presenter per child of the selected item whenever the selection changes.
 * SpeakerConfigurationViewModel creates one PresetChoiceViewModel per choice of the selected input
 * configuration, each reading and writing the item's Tags at its own index. LinearrayPresenter
 * keeps one ElementViewModel per array element, reusing them by position, and enables optimization
 * only while its state source reports Idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
	/// <summary>
	/// One edit transaction per item: the constructor does all the wiring between item, view,
	/// dialog, flag set and highlight source, and Dispose removes it again.
	/// </summary>
	internal class AreaPresenter : IEditTransaction, IDisposable
	{
		private readonly IEditableItem area;
		private readonly IDialog dialog;
		/// <summary>
		/// Created for this item by the factory; the view's six boolean change streams each write
		/// one of its flags.
		/// </summary>
		private readonly IFlagSet2 flags;
		private readonly IObjectCollection highlightedObject;
		private readonly global::Geometry.IAreaEditView view;
		private readonly IHistory history;
		/// <summary>
		/// Holds the disposables returned by the view's change-stream subscriptions so Dispose can
		/// end each one.
		/// </summary>
		private readonly ICollection<IDisposable> subscriptions = new List<IDisposable>();

		/// <summary>
		/// Every argument is checked for null before any factory is called, so a bad call creates
		/// no flag set, dialog or view.
		/// </summary>
		public AreaPresenter(IEditableItem area, IHistory zoneOperations, global::Geometry.IAreaViewFactory viewFactory, IDialogFactory areaPointLabelFactory, IFlagSetFactory coordinateHighlightingFactory, IObjectCollection highlightedObject)
		{
			if (area == null)
			{
				throw new ArgumentNullException("area");
			}

			if (zoneOperations == null)
			{
				throw new ArgumentNullException("zoneOperations");
			}

			if (viewFactory == null)
			{
				throw new ArgumentNullException("viewFactory");
			}

			if (areaPointLabelFactory == null)
			{
				throw new ArgumentNullException("areaPointLabelFactory");
			}

			if (coordinateHighlightingFactory == null)
			{
				throw new ArgumentNullException("coordinateHighlightingFactory");
			}

			if (highlightedObject == null)
			{
				throw new ArgumentNullException("highlightedObject");
			}

			this.area = area;
			history = zoneOperations;
			flags = coordinateHighlightingFactory.Create(this.area);
			this.highlightedObject = highlightedObject;
			// The dialog must exist before UpdateTitles runs below, because that method reads its
			// Title and Subtitle.
			dialog = areaPointLabelFactory.Open(this.area);

			// The view gets its initial values before any handler is attached, so these setters
			// run with no presenter handler listening.
			view = viewFactory.CreateView();
			view.SetText(this.area.Text);
			view.SetBackgroundX(this.area.Background.X);
			view.SetBackgroundY(this.area.Background.Y);
			view.SetForegroundX(this.area.Foreground.X);
			view.SetForegroundY(this.area.Foreground.Y);
			// The item's Alignment3 style is turned into the view's alignment through the shared
			// two-way map.
			view.SetAlignment(ModeMapping.ToViewShape(this.area.Style));
			view.SetLength(LineSegmentExtensions.GetLength(this.area));
			view.SetAngle(LineSegmentExtensions.GetAngle(this.area));
			UpdateTitles();

			view.TextEdited += OnTextEdited;
			view.BackgroundXEdited += OnBackgroundXEdited;
			view.BackgroundYEdited += OnBackgroundYEdited;
			view.ForegroundXEdited += OnForegroundXEdited;
			view.ForegroundYEdited += OnForegroundYEdited;
			view.AlignmentEdited += OnAlignmentEdited;
			view.LengthEdited += OnLengthEdited;
			view.AngleEdited += OnAngleEdited;
			view.DeleteRequested += OnDeleteRequested;

			subscriptions.Add(view.VisibleChanges.Subscribe(SetVisible));
			subscriptions.Add(view.EnabledChanges.Subscribe(SetEnabled));
			subscriptions.Add(view.HiddenChanges.Subscribe(SetHidden));
			subscriptions.Add(view.GroupedChanges.Subscribe(SetGrouped));
			subscriptions.Add(view.PinnedChanges.Subscribe(SetPinned));
			subscriptions.Add(view.ExpandedChanges.Subscribe(SetExpanded));

			this.area.TextChanged += OnTextChanged;
			this.area.StateChanged += OnStateChanged;
			this.highlightedObject.ValueChanged += OnHighlightedObjectChanged;
			// Titles are read again each time the dialog closes.
			dialog.Closed += UpdateTitles;
		}

		public global::Geometry.IAreaView Result
		{
			get
			{
				return view;
			}
		}

		public IEditableItem Target
		{
			get
			{
				return area;
			}
		}

		/// <summary>
		/// Undo and Redo are passed straight to the view.
		/// </summary>
		public void Undo()
		{
			view.Undo();
		}

		public void Redo()
		{
			view.Redo();
		}

		/// <summary>
		/// Ends every stream subscription and removes every handler added in the constructor, then
		/// disposes the dialog and the view this presenter created.
		/// </summary>
		public void Dispose()
		{
			foreach (IDisposable subscription in subscriptions)
			{
				subscription.Dispose();
			}

			area.TextChanged -= OnTextChanged;
			area.StateChanged -= OnStateChanged;

			view.TextEdited -= OnTextEdited;
			view.BackgroundXEdited -= OnBackgroundXEdited;
			view.BackgroundYEdited -= OnBackgroundYEdited;
			view.ForegroundXEdited -= OnForegroundXEdited;
			view.ForegroundYEdited -= OnForegroundYEdited;
			view.AlignmentEdited -= OnAlignmentEdited;
			view.LengthEdited -= OnLengthEdited;
			view.AngleEdited -= OnAngleEdited;
			view.DeleteRequested -= OnDeleteRequested;

			highlightedObject.ValueChanged -= OnHighlightedObjectChanged;
			dialog.Closed -= UpdateTitles;
			dialog.Dispose();
			view.Dispose();
		}

		/// <summary>
		/// Highlights only when the value is a ProfileLine that is the very object stored as the
		/// item's Payload; null, a non-ProfileLine value or a different line all clear the
		/// highlight.
		/// </summary>
		private void OnHighlightedObjectChanged(object value)
		{
			ProfileLine line = value as ProfileLine;

			if (line == null)
			{
				view.Unhighlight();
				return;
			}

			if (line == area.Payload)
			{
				view.Highlight();
				return;
			}

			view.Unhighlight();
		}

		/// <summary>
		/// Asks the history to undo this item, then disposes this presenter so no further view or
		/// item events reach it.
		/// </summary>
		private void OnDeleteRequested()
		{
			history.Undo(area);
			Dispose();
		}

		/// <summary>
		/// Each edit writes one property and then calls Update on the item.
		/// </summary>
		private void OnTextEdited(string text)
		{
			area.Text = text;
			area.Update();
		}

		/// <summary>
		/// Negative values are refused: the view is reset to the item's current value and the item
		/// is left alone. With Background.X at 3, an edit of -2 shows 3 again; 0 is accepted.
		/// </summary>
		private void OnBackgroundXEdited(double value)
		{
			if (value < 0)
			{
				view.SetBackgroundX(area.Background.X);
				return;
			}

			// A new point is built so the Y part is kept unchanged.
			area.Background = new Point2D(value, area.Background.Y);
			area.Update();
		}

		private void OnBackgroundYEdited(double value)
		{
			if (value < 0)
			{
				view.SetBackgroundY(area.Background.Y);
				return;
			}

			area.Background = new Point2D(area.Background.X, value);
			area.Update();
		}

		/// <summary>
		/// No range check here; the view value is mapped back to an Alignment3.
		/// </summary>
		private void OnAlignmentEdited(global::Geometry.AreaAlignment alignment)
		{
			area.Style = ModeMapping.ToShapeKind(alignment);
			area.Update();
		}

		private void OnForegroundXEdited(double value)
		{
			if (value < 0)
			{
				view.SetForegroundX(area.Foreground.X);
				return;
			}

			area.Foreground = new Point2D(value, area.Foreground.Y);
			area.Update();
		}

		private void OnForegroundYEdited(double value)
		{
			if (value < 0)
			{
				view.SetForegroundY(area.Foreground.Y);
				return;
			}

			area.Foreground = new Point2D(area.Foreground.X, value);
			area.Update();
		}

		/// <summary>
		/// Unlike length and coordinates, any angle is passed on, including negative ones.
		/// </summary>
		private void OnAngleEdited(double value)
		{
			LineSegmentExtensions.SetAngle(area, value);
			area.Update();
		}

		/// <summary>
		/// A negative length resets the view to the length computed from the item; otherwise the
		/// length is set through the extension method.
		/// </summary>
		private void OnLengthEdited(double value)
		{
			if (value < 0)
			{
				view.SetLength(LineSegmentExtensions.GetLength(area));
				return;
			}

			LineSegmentExtensions.SetLength(area, value);
			area.Update();
		}

		/// <summary>
		/// Each playback state refreshes a different set of view fields from the item: Idle
		/// refreshes background, length and angle, Starting refreshes foreground, length and angle,
		/// Running refreshes only alignment, and any other state changes nothing. Text has its own
		/// handler and is not refreshed here.
		/// </summary>
		private void OnStateChanged(PlaybackState state)
		{
			switch (state)
			{
				default:
				{
					break;
				}

				case PlaybackState.Idle:
				{
					view.SetBackgroundX(area.Background.X);
					view.SetBackgroundY(area.Background.Y);
					view.SetLength(LineSegmentExtensions.GetLength(area));
					view.SetAngle(LineSegmentExtensions.GetAngle(area));
					break;
				}

				case PlaybackState.Starting:
				{
					view.SetForegroundX(area.Foreground.X);
					view.SetForegroundY(area.Foreground.Y);
					view.SetLength(LineSegmentExtensions.GetLength(area));
					view.SetAngle(LineSegmentExtensions.GetAngle(area));
					break;
				}

				case PlaybackState.Running:
				{
					view.SetAlignment(ModeMapping.ToViewShape(area.Style));
					break;
				}
			}
		}

		/// <summary>
		/// Copies both title strings from the dialog into the view; also used as the dialog's
		/// Closed handler.
		/// </summary>
		private void UpdateTitles()
		{
			view.SetTitle(dialog.Title);
			view.SetSubtitle(dialog.Subtitle);
		}

		private void OnTextChanged(string text)
		{
			view.SetText(text);
		}

		public override string ToString()
		{
			return string.Format("Default Ctrl: {0}", area.Text);
		}

		/// <summary>
		/// Each of these setters maps one view stream onto one flag of the set.
		/// </summary>
		private void SetVisible(bool value)
		{
			flags.IsVisible = value;
		}

		private void SetEnabled(bool value)
		{
			flags.IsEnabled = value;
		}

		private void SetHidden(bool value)
		{
			flags.IsHidden = value;
		}

		private void SetGrouped(bool value)
		{
			flags.IsGrouped = value;
		}

		private void SetPinned(bool value)
		{
			flags.IsPinned = value;
		}

		private void SetExpanded(bool value)
		{
			flags.IsExpanded = value;
		}
	}

	/// <summary>
	/// Two-way map between the view's alignment and Alignment3, holding three pairs: Left, Center
	/// and Right.
	/// </summary>
	internal static class ModeMapping
	{
		private static readonly TwoWayDictionary<global::Geometry.AreaAlignment, Alignment3> map;

		public static Alignment3 ToShapeKind(global::Geometry.AreaAlignment alignment)
		{
			return map.Get(alignment);
		}

		public static global::Geometry.AreaAlignment ToViewShape(Alignment3 alignment)
		{
			return map.Get(alignment);
		}

		/// <summary>
		/// Runs once before first use of the class, so both lookups always see the filled map.
		/// </summary>
		static ModeMapping()
		{
			TwoWayDictionary<global::Geometry.AreaAlignment, Alignment3> mapping = new TwoWayDictionary<global::Geometry.AreaAlignment, Alignment3>();
			mapping.Add(global::Geometry.AreaAlignment.Left, Alignment3.Left);
			mapping.Add(global::Geometry.AreaAlignment.Center, Alignment3.Center);
			mapping.Add(global::Geometry.AreaAlignment.Right, Alignment3.Right);
			map = mapping;
		}
	}

	/// <summary>
	/// Checks the shared dependencies once; each BeginEdit builds a new presenter from them, and a
	/// null item is refused by the presenter's own constructor.
	/// </summary>
	internal class AreaPresenterFactory : IEditTransactionFactory
	{
		private readonly IFlagSetFactory coordinateHighlightingFactory;
		private readonly IObjectCollection highlightedObject;
		private readonly IDialogFactory labelsFactory;
		private readonly global::Geometry.IAreaViewFactory viewFactory;
		private readonly IHistory zoneOperations;

		public AreaPresenterFactory(global::Geometry.IAreaViewFactory viewFactory, IHistory zoneOperations, IDialogFactory labelsFactory, IFlagSetFactory coordinateHighlightingFactory, IObjectCollection highlightedObject)
		{
			if (viewFactory == null)
			{
				throw new ArgumentNullException("viewFactory");
			}

			if (zoneOperations == null)
			{
				throw new ArgumentNullException("zoneOperations");
			}

			if (highlightedObject == null)
			{
				throw new ArgumentNullException("highlightedObject");
			}

			if (labelsFactory == null)
			{
				throw new ArgumentNullException("labelsFactory");
			}

			if (coordinateHighlightingFactory == null)
			{
				throw new ArgumentNullException("coordinateHighlightingFactory");
			}

			this.viewFactory = viewFactory;
			this.zoneOperations = zoneOperations;
			this.highlightedObject = highlightedObject;
			this.labelsFactory = labelsFactory;
			this.coordinateHighlightingFactory = coordinateHighlightingFactory;
		}

		public IEditTransaction BeginEdit(IEditableItem area)
		{
			return new AreaPresenter(area, zoneOperations, viewFactory, labelsFactory, coordinateHighlightingFactory, highlightedObject);
		}
	}

	/// <summary>
	/// Shows the names from an item selector, keeps the view's selected name in step, and owns the
	/// filter presenters built for the selected item's children.
	/// </summary>
	internal class InputConfigurationPresenter : IResource, IDisposable
	{
		private readonly IItemSelector inputConfigurations;
		private readonly global::Geometry.IInputConfigurationView view;
		private readonly IFinder finder;
		private readonly UndoRedoHandler undoRedoHandler;
		private readonly IConnectionChecker connectionChecker;
		private readonly IList<IFilterSelectionPresenter> filterPresenters = new List<IFilterSelectionPresenter>();

		public InputConfigurationPresenter(IItemSelector inputConfigurations, global::Geometry.IInputConfigurationViewFactory viewFactory, IFinder finder, UndoRedoHandler undoRedoHandler, IConnectionChecker connectionChecker)
		{
			Guard.NotNull(inputConfigurations, "inputConfigurations");
			Guard.NotNull(viewFactory, "viewFactory");
			Guard.NotNull(finder, "inputFilterSettingsControllerFactory");
			Guard.NotNull(undoRedoHandler, "undoRedoHandler");
			Guard.NotNull(connectionChecker, "inputConfigurationsHasAnyChoices");

			this.inputConfigurations = inputConfigurations;
			view = viewFactory.CreateView();
			this.finder = finder;
			this.undoRedoHandler = undoRedoHandler;
			this.connectionChecker = connectionChecker;

			// Names are listed once, at construction; later changes to Items are not shown.
			view.SetNames(this.inputConfigurations.Items.Select(item => item.Name));
			// Called by hand once so the view shows the current selection and its filters before
			// the change handler is attached.
			OnSelectedChanged(this.inputConfigurations.Selected);
			view.NameSelected += OnNameSelected;
			this.inputConfigurations.SelectedChanged += OnSelectedChanged;
		}

		public object Handle
		{
			get
			{
				return view.GetHandle();
			}
		}

		/// <summary>
		/// Removes both handlers and disposes the current filter presenters.
		/// </summary>
		public void Dispose()
		{
			view.NameSelected -= OnNameSelected;
			inputConfigurations.SelectedChanged -= OnSelectedChanged;
			DisposeFilters();
		}

		/// <summary>
		/// On each selection: show the name, drop the old filters, then either add one filter
		/// presenter per child or show that there are no choices, depending on the checker's answer
		/// for the whole selector.
		/// </summary>
		private void OnSelectedChanged(ITreeItem selected)
		{
			view.SetSelectedName(selected.Name);
			ClearFilters();

			if (connectionChecker.HasAnyConnectionTarget(inputConfigurations))
			{
				AddFilters(selected);
			}
			else
			{
				view.ShowNoChoices();
			}
		}

		/// <summary>
		/// The view's filter views are removed first, then the presenters are disposed and
		/// forgotten, so none of them stays shown or referenced.
		/// </summary>
		private void ClearFilters()
		{
			view.ClearFilterViews();
			DisposeFilters();
			filterPresenters.Clear();
		}

		/// <summary>
		/// One presenter per child, obtained through the finder, added in child order to both the
		/// list and the view.
		/// </summary>
		private void AddFilters(ITreeItem selected)
		{
			foreach (IFilterSelectionPresenter presenter in selected.Children.Select(CreateFilterPresenter))
			{
				filterPresenters.Add(presenter);
				view.AddFilterView(presenter.View);
			}
		}

		/// <summary>
		/// Single throws when no item or more than one item has the chosen name; after the
		/// selection is set, the handler commits it.
		/// </summary>
		private void OnNameSelected(string name)
		{
			inputConfigurations.Selected = inputConfigurations.Items.Single(item => item.Name == name);
			undoRedoHandler.Commit();
		}

		private void DisposeFilters()
		{
			foreach (IFilterSelectionPresenter presenter in filterPresenters)
			{
				presenter.Dispose();
			}
		}

		private IFilterSelectionPresenter CreateFilterPresenter(IMenuEntry entry)
		{
			return finder.Find(entry);
		}
	}

	/// <summary>
	/// Exported for composition. The constructor does not check its arguments; they go to each new
	/// presenter, whose constructor runs its Guard checks.
	/// </summary>
	[global::System.ComponentModel.Composition.Export]
	internal class InputConfigurationPresenterFactory : IResourceFactory
	{
		private readonly global::Geometry.IInputConfigurationViewFactory viewFactory;
		private readonly IFinder finder;
		private readonly UndoRedoHandler undoRedoHandler;
		private readonly IConnectionChecker connectionChecker;

		public InputConfigurationPresenterFactory(global::Geometry.IInputConfigurationViewFactory viewFactory, IFinder finder, UndoRedoHandler undoRedoHandler, IConnectionChecker connectionChecker)
		{
			this.viewFactory = viewFactory;
			this.finder = finder;
			this.undoRedoHandler = undoRedoHandler;
			this.connectionChecker = connectionChecker;
		}

		public IResource OpenResource(IItemSelector inputConfigurations)
		{
			return new InputConfigurationPresenter(inputConfigurations, viewFactory, finder, undoRedoHandler, connectionChecker);
		}
	}

	/// <summary>
	/// Binds one element position to a view resolved from the service locator; the index stays
	/// fixed while the element behind it can be swapped.
	/// </summary>
	internal class ElementViewModel
	{
		private readonly int index;
		private readonly global::Geometry.IElementView view;
		private IElementState element;

		public ElementViewModel(IElementState element, int index)
		{
			this.index = index;
			this.element = element;
			this.element.PropertyChanged += OnElementPropertyChanged;

			view = ServiceLocator.GetCurrent().Resolve(typeof(global::Geometry.IElementView)) as global::Geometry.IElementView;
			view.SetName(this.index, this.element.Name);
			view.SetMode(this.element.Mode);
		}

		public global::Geometry.IElementView View
		{
			get
			{
				return view;
			}
		}

		/// <summary>
		/// Does nothing for the same element reference; otherwise moves the property handler from
		/// the old element to the new one and refreshes name and mode. The index is kept.
		/// </summary>
		public void SetElement(IElementState newElement)
		{
			if (element == newElement)
			{
				return;
			}

			element.PropertyChanged -= OnElementPropertyChanged;
			element = newElement;
			element.PropertyChanged += OnElementPropertyChanged;

			view.SetName(index, element.Name);
			view.SetMode(element.Mode);
		}

		/// <summary>
		/// Called when the element's position is removed, so the element no longer calls into this
		/// object.
		/// </summary>
		public void Unsubscribe()
		{
			element.PropertyChanged -= OnElementPropertyChanged;
		}

		/// <summary>
		/// Only two properties matter: BoxTypeLabel refreshes the name, InputConfig refreshes the
		/// mode, and every other property is ignored.
		/// </summary>
		private void OnElementPropertyChanged(global::BRASATRA.Focus.Model.SoundSources.Linearray.ElementProperty property)
		{
			if (property == global::BRASATRA.Focus.Model.SoundSources.Linearray.ElementProperty.BoxTypeLabel)
			{
				view.SetName(index, element.Name);
				return;
			}

			if (property == global::BRASATRA.Focus.Model.SoundSources.Linearray.ElementProperty.InputConfig)
			{
				view.SetMode(element.Mode);
			}
		}
	}

	/// <summary>
	/// Copies name, display name and the values of the filter pairs when built; later changes to
	/// the source definition are not seen.
	/// </summary>
	internal class FilterDefinitionViewModel : global::Geometry.FilterDefinition
	{
		public string Name { get; private set; }

		public string DisplayName { get; private set; }

		public IList<ChannelInfo> Filters { get; private set; }

		public FilterDefinitionViewModel(global::FilterDefinition filterDefinition)
		{
			Guard.NotNull(filterDefinition, "filterDefinition");

			Name = filterDefinition.Name;
			DisplayName = filterDefinition.DisplayName;
			Filters = filterDefinition.Filters.Select(pair => pair.Value).ToList();
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}

	/// <summary>
	/// One choice slot of an item: its selected value lives in the item's Tags at this slot's
	/// index.
	/// </summary>
	internal class PresetChoiceViewModel : global::Geometry.FilterDefinitionSet, IDisposable
	{
		private readonly IItemModel item;
		private readonly Action onChanged;
		private readonly ChoiceDefinition choice;
		private readonly int index;

		internal PresetChoiceViewModel(IItemModel item, int index, ChoiceDefinition choice, Action onChanged)
		{
			this.item = item;
			this.index = index;
			this.choice = choice;
			this.onChanged = onChanged;

			// A rename of the item raises Changed; Dispose removes this handler.
			this.item.Renamed += RaiseChanged;
		}

		public string Name
		{
			get
			{
				return choice.Name;
			}
		}

		public IList<global::Geometry.FilterDefinition> Filters
		{
			get
			{
				// Builds new wrappers and a new list on every get.
				return choice.FilterDefinitions.Select(pair => new FilterDefinitionViewModel(pair.Value)).Cast<global::Geometry.FilterDefinition>().ToList();
			}
		}

		public string SelectedValue
		{
			get
			{
				return item.Tags[index];
			}

			// Acts only on a real change: writes the tag, calls the owner's shared callback, then
			// raises Changed. Setting Tags[1] from "A" to "B" does all three; setting "B" again
			// does nothing.
			set
			{
				if (item.Tags[index] != value)
				{
					item.Tags[index] = value;
					onChanged();
					RaiseChanged();
				}
			}
		}

		/// <summary>
		/// Another name for SelectedValue.
		/// </summary>
		public string FilterName
		{
			get { return SelectedValue; }
			set { SelectedValue = value; }
		}

		public event Action Changed
		{
			add
			{
				changed += value;
			}

			remove
			{
				changed -= value;
			}
		}

		public void Dispose()
		{
			item.Renamed -= RaiseChanged;
		}

		private event Action changed;

		/// <summary>
		/// The delegate is copied to a local before the null check and call.
		/// </summary>
		private void RaiseChanged()
		{
			Action handler = changed;
			
			if (handler != null)
			{
				handler();
			}
		}
	}

	/// <summary>
	/// Exposes the item's input configurations for its box type, the selected configuration (stored
	/// as the item's Title) and one choice slot per choice of that configuration.
	/// </summary>
	internal class SpeakerConfigurationViewModel : global::Geometry.ISpeakerConfiguration
	{
		private readonly IItemModel item;
		private readonly Action onChanged;
		private readonly SourceImplementation speakerDefinition;
		private readonly List<global::Geometry.FilterDefinitionSet> choices = new List<global::Geometry.FilterDefinitionSet>();

		internal SpeakerConfigurationViewModel(IItemModel item, Action onChanged, SourceImplementation speakerDefinition)
		{
			if (speakerDefinition == null)
			{
				throw new Exception("Cannot initialized without valid speaker def.");
			}

			this.item = item;
			this.item.Moved += OnMoved;
			this.onChanged = onChanged;
			this.speakerDefinition = speakerDefinition;
			RebuildChoices();
		}

		/// <summary>
		/// Built on every get: one SpeakerEntry per input configuration of the item's box type,
		/// keyed as in the dictionary, labelled with its Label.
		/// </summary>
		public IList<global::Geometry.ISpeakerItem> Speakers
		{
			get
			{
				return speakerDefinition.Boxes[item.Shape.BoxType].InputConfigurations.Select(pair => new SpeakerEntry(pair.Key, pair.Value.Label)).Cast<global::Geometry.ISpeakerItem>().ToList();
			}
		}

		/// <summary>
		/// The setter acts only on a change: it writes Title, calls the shared callback and raises
		/// DefinitionChanged. Choices are rebuilt only in the constructor and on a move.
		/// </summary>
		public string SelectedDefinition
		{
			get
			{
				return item.Title;
			}

			set
			{
				if (item.Title != value)
				{
					item.Title = value;
					onChanged();
					RaiseContentChanged(global::Geometry.ContentChangeKind.DefinitionChanged);
				}
			}
		}

		public IList<global::Geometry.FilterDefinitionSet> Choices
		{
			get
			{
				return choices;
			}
		}

		/// <summary>
		/// gruv, gruw, grux, AvailableConfigurations, SelectedKey and Slots all forward to
		/// Speakers, SelectedDefinition and Choices.
		/// </summary>
		public IList<global::Geometry.ISpeakerItem> gruv => Speakers;

		public string gruw
		{
			get { return SelectedDefinition; }
			set { SelectedDefinition = value; }
		}

		public IList<global::Geometry.FilterDefinitionSet> grux => Choices;

		public IList<global::Geometry.ISpeakerItem> AvailableConfigurations => Speakers;

		public string SelectedKey
		{
			get { return SelectedDefinition; }
			set { SelectedDefinition = value; }
		}

		public IList<global::Geometry.FilterDefinitionSet> Slots => Choices;

		public event Action<global::Geometry.ContentChangeKind> ContentChanged
		{
			add
			{
				contentChanged += value;
			}

			remove
			{
				contentChanged -= value;
			}
		}

		private event Action<global::Geometry.ContentChangeKind> contentChanged;

		/// <summary>
		/// Rebuilds the slots and then tells listeners that the choices changed.
		/// </summary>
		private void OnMoved()
		{
			RebuildChoices();
			RaiseContentChanged(global::Geometry.ContentChangeKind.ChoicesChanged);
		}

		/// <summary>
		/// Returns early, leaving the current slots as they are, if shape, box type or title is
		/// null. Otherwise the old slots are disposed and replaced by one per choice, numbered from
		/// 0: three choices give slots reading Tags[0], Tags[1] and Tags[2].
		/// </summary>
		private void RebuildChoices()
		{
			if (item.Shape == null
				|| item.Shape.BoxType == null
				|| item.Title == null)
			{
				return;
			}

			// Every entry was created below as a PresetChoiceViewModel, which implements
			// IDisposable, so the cast holds.
			foreach (global::Geometry.FilterDefinitionSet choice in choices)
			{
				((IDisposable)choice).Dispose();
			}

			choices.Clear();
			InputConfiguration configuration = speakerDefinition.Boxes[item.Shape.BoxType].InputConfigurations[item.Title];
			int index = 0;

			foreach (InputChoice choice in configuration.Choices)
			{
				choices.Add(new PresetChoiceViewModel(item, index, choice, onChanged));
				index++;
			}
		}

		private void RaiseContentChanged(global::Geometry.ContentChangeKind kind)
		{
			Action<global::Geometry.ContentChangeKind> handler = contentChanged;
			
			if (handler != null)
			{
				handler(kind);
			}
		}
	}

	/// <summary>
	/// Key and label pair for one input configuration; ToString gives the label for display and
	/// sotr returns Key.
	/// </summary>
	internal class SpeakerEntry : global::Geometry.ISpeakerItem
	{
		public string Key { get; private set; }

		public string Label { get; private set; }

		public string sotr => Key;

		internal SpeakerEntry(string key, string label)
		{
			Key = key;
			Label = label;
		}

		public override string ToString()
		{
			return Label;
		}
	}

	/// <summary>
	/// Keeps one filter control for the whole lifetime and refreshes its elements, mirroring and
	/// optimization switch from the current line array.
	/// </summary>
	internal class LinearrayPresenter
	{
		private global::Geometry.FilterControl gui;
		private IToolWorkspace linearray;
		private readonly global::Geometry.IFilterControlFactory guiFactory;
		private readonly IStateSourceFactory stateSourceFactory;
		private readonly ISessionProvider2 sessionProvider;
		private IStateSource stateSource;
		private readonly List<ElementViewModel> elements = new List<ElementViewModel>();

		internal LinearrayPresenter(IToolWorkspace linearray, global::Geometry.IFilterControlFactory guiFactory, IStateSourceFactory stateSourceFactory, ISessionProvider2 sessionProvider)
		{
			Guard.NotNull(linearray, "linearray");
			Guard.NotNull(guiFactory, "guiFactory");
			Guard.NotNull(stateSourceFactory, "iirOptimizationPreconditionStateFactory");
			Guard.NotNull(sessionProvider, "iirOptimizationStartupControllerFactory");

			this.linearray = linearray;
			this.guiFactory = guiFactory;
			this.stateSourceFactory = stateSourceFactory;
			this.sessionProvider = sessionProvider;

			// Order matters: the control must exist before UpdateElements adds views to it, and a
			// state source must be open before UpdateOptimizationEnabled reads it.
			Subscribe();
			CreateGui();
			UpdateElements();
			RefreshStateSource();
			UpdateOptimizationEnabled();
		}

		public global::Geometry.FilterControl Gui
		{
			get
			{
				return gui;
			}
		}

		/// <summary>
		/// The old array is unhooked before the field is replaced, so the same object is
		/// unsubscribed; the control and the element view models are reused.
		/// </summary>
		public void SetLinearray(IToolWorkspace newLinearray)
		{
			Unsubscribe();
			linearray = newLinearray;
			Subscribe();
			UpdateElements();
			RefreshStateSource();
			UpdateOptimizationEnabled();
		}

		/// <summary>
		/// The previous source is disposed (none on the first call) before a new one is opened for
		/// the current array and its Changed event is hooked.
		/// </summary>
		private void RefreshStateSource()
		{
			stateSource?.Dispose();
			stateSource = stateSourceFactory.Open(linearray);
			stateSource.Changed += UpdateOptimizationEnabled;
		}

		/// <summary>
		/// Optimization is enabled only while the state is Idle.
		/// </summary>
		private void UpdateOptimizationEnabled()
		{
			gui.IsOptimizationEnabled = stateSource.State == RunState.Idle;
		}

		/// <summary>
		/// View models are reused by position. With four existing and two elements, the first two
		/// get SetElement and the last two are removed; with six elements, two new ones are added
		/// with indexes 4 and 5.
		/// </summary>
		private void UpdateElements()
		{
			int index = 0;

			foreach (IElementState element in linearray.Selection.Linearray.Elements)
			{
				if (index < elements.Count)
				{
					elements[index].SetElement(element);
				}
				else
				{
					ElementViewModel viewModel = new ElementViewModel(element, index);
					elements.Add(viewModel);
					gui.AddElement(viewModel.View);
				}

				index++;
			}

			// Walks backwards from the end so RemoveAt does not shift positions still to be
			// removed.
			for (int i = elements.Count - 1; i >= index; i--)
			{
				gui.RemoveElement(elements[i].View);
				elements[i].Unsubscribe();
				elements.RemoveAt(i);
			}

			if (linearray.Selection.Linearray.IsMirrored)
			{
				gui.ShowMirrored();
			}
			else
			{
				gui.ShowStandard();
			}
		}

		private void CreateGui()
		{
			gui = guiFactory.Create();
			gui.OptimizationRequested += StartOptimization;
		}

		/// <summary>
		/// Opens a new session and starts it on every request; also the control's
		/// OptimizationRequested handler.
		/// </summary>
		public void StartOptimization()
		{
			sessionProvider.OpenSession().Start();
		}

		/// <summary>
		/// Hooks the array reached through Selection at call time, which is why Unsubscribe must
		/// run before the field changes.
		/// </summary>
		private void Subscribe()
		{
			linearray.Selection.Linearray.ChannelsChanged += OnChannelsChanged;
		}

		private void Unsubscribe()
		{
			linearray.Selection.Linearray.ChannelsChanged -= OnChannelsChanged;
		}

		/// <summary>
		/// Any channel change rebuilds the whole element list; the mask itself is not read.
		/// </summary>
		private void OnChannelsChanged(ChannelMask channels)
		{
			UpdateElements();
		}
	}
}
