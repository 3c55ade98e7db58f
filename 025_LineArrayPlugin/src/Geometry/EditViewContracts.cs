using System;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>Which ear height an area's profile line follows, as its edit view offers it.</summary>
    internal enum AreaAlignment
    {
        Left,
        Center,
        Right,
    }

    /// <summary>What changed in a speaker configuration: its definition, or the choices it offers.</summary>
    internal enum ContentChangeKind
    {
        DefinitionChanged,
        ChoicesChanged,
    }

    /// <summary>How the boxes of a linear sub-array stand: aligned on one side, or centred.</summary>
    internal enum StackMode
    {
        Aligned,
        Centered,
    }

    /// <summary>Whether the remaining calculation time is shown for the whole run or the current level.</summary>
    public enum TimeDisplayMode
    {
        Overall,
        CurrentLevel,
    }

    /// <summary>What an edit presenter hands out as its result: the view it edits through.</summary>
    internal interface EditResult : IDisposable
    {
    }

    /// <summary>An area's view, as its presenter hands it out.</summary>
    internal interface IAreaView : EditResult
    {
    }

    /// <summary>
    /// The edit view of an area's profile line: the presenter sets the fields, and the view tells
    /// each edit, the delete request, and the guide toggles (VisibleChanges ...) back.
    /// </summary>
    internal interface IAreaEditView : IAreaView
    {
        event Action<string> TextEdited;

        event Action<double> BackgroundXEdited;

        event Action<double> BackgroundYEdited;

        event Action<double> ForegroundXEdited;

        event Action<double> ForegroundYEdited;

        event Action<AreaAlignment> AlignmentEdited;

        event Action<double> LengthEdited;

        event Action<double> AngleEdited;

        event Action DeleteRequested;

        IObservable<bool> VisibleChanges { get; }

        IObservable<bool> EnabledChanges { get; }

        IObservable<bool> HiddenChanges { get; }

        IObservable<bool> GroupedChanges { get; }

        IObservable<bool> PinnedChanges { get; }

        IObservable<bool> ExpandedChanges { get; }

        void SetText(string text);

        void SetTitle(string title);

        void SetSubtitle(string subtitle);

        void SetBackgroundX(double value);

        void SetBackgroundY(double value);

        void SetForegroundX(double value);

        void SetForegroundY(double value);

        void SetAlignment(AreaAlignment alignment);

        void SetLength(double value);

        void SetAngle(double value);

        void Highlight();

        void Unhighlight();

        void Undo();

        void Redo();
    }

    internal interface IAreaViewFactory
    {
        IAreaEditView CreateView();
    }

    /// <summary>
    /// The input-configuration chooser of a source: the names to choose from, the chosen one,
    /// and the filter views of the chosen configuration.
    /// </summary>
    internal interface IInputConfigurationView : IDisposable
    {
        event Action<string> NameSelected;

        object GetHandle();

        void SetNames(IEnumerable<string> names);

        void SetSelectedName(string name);

        void ShowNoChoices();

        void ClearFilterViews();

        void AddFilterView(object filterView);
    }

    internal interface IInputConfigurationViewFactory
    {
        IInputConfigurationView CreateView();
    }

    /// <summary>One element row of an array editor: its name at its index, and its speaker configuration.</summary>
    internal interface IElementView
    {
        void SetName(int index, string name);

        void SetMode(ISpeakerConfiguration mode);
    }

    /// <summary>A box type a speaker configuration offers (key and label).</summary>
    internal interface ISpeakerItem
    {
        string Key { get; }

        string Label { get; }

        string sotr { get; }
    }

    /// <summary>
    /// The speaker configuration under the names an element state's mode is read by: gruv the
    /// box types, gruw the chosen definition, grux the preset choices.
    /// </summary>
    internal interface nghf
    {
        IList<ISpeakerItem> gruv { get; }

        string gruw { get; set; }

        IList<FilterDefinitionSet> grux { get; }
    }

    /// <summary>
    /// The speaker configuration as an element state's mode (IElementState.Mode), under the names
    /// the layout settings write it by: the input configurations offered, the chosen one's key, and
    /// the preset choices (slots).
    /// </summary>
    internal interface ITransform : nghf
    {
        IList<ISpeakerItem> AvailableConfigurations { get; }

        string SelectedKey { get; set; }

        IList<FilterDefinitionSet> Slots { get; }
    }

    /// <summary>
    /// The speaker configuration an element editor shows: the box types, the chosen definition,
    /// the preset choices, and an event when they change.
    /// </summary>
    internal interface ISpeakerConfiguration : ITransform
    {
        IList<ISpeakerItem> Speakers { get; }

        string SelectedDefinition { get; set; }

        IList<FilterDefinitionSet> Choices { get; }

        event Action<ContentChangeKind> ContentChanged;
    }
}

namespace LineArrayPlugin
{
    /// <summary>Subscribes a plain handler to an observable value (a view's toggle).</summary>
    internal static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext));
        }

        private class ActionObserver<T> : IObserver<T>
        {
            private readonly Action<T> onNext;

            public ActionObserver(Action<T> onNext)
            {
                this.onNext = onNext;
            }

            public void OnNext(T value) => onNext(value);

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}

namespace Geometry
{
    /// <summary>Makes the filter panel of a line array (FilterControl).</summary>
    internal interface IFilterControlFactory
    {
        FilterControl Create();
    }
}
