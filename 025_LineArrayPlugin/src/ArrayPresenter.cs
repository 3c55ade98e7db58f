/*
 * Keeps a line-array editor view and one IAudioClip model in two-way sync. The constructor builds
 * the view, fills it from the model with UpdateAll, opens an input editor and subscribes to view
 * edits, model renames, unit, origin and settings changes; Dispose removes those same handlers and
 * disposes the input editor. View edits go through OnViewPropertyChanged, which writes one model
 * property by name and then commits an undo step. Model notifications go through
 * OnModelPropertyChanged, which refreshes the matching view fields. Positions pass through
 * ConversionMath in both directions between model and display coordinates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LineArrayPlugin
{
    internal class ArrayPresenter : IResultSet, IDisposable
    {
        private readonly IAudioClip subArray;
        private readonly UndoRedoHandler undoRedoHandler;
        /// <summary>
        /// Queried with the clip each time spacing changes or the view is filled; its
        /// GetHalfDistance result goes straight into the view's frequency limit.
        /// </summary>
        private readonly IValueProvider frequencyLimit;
        private readonly Geometry.ArrayEditorView view;
        private readonly IResource inputEditor;

        public ArrayPresenter(Geometry.GuiFactory guiFactory, IAudioClip subArray, IResourceFactory inputConfigurationsEditorControllerFactory, ISessionResolver inputConfigurationsFactory, UndoRedoHandler undoRedoHandler, IValueProvider approxFrequencyLimitOfLinearSubArray, IConnectionChecker inputConfigurationHasAnyChoices)
        {
            Guard.NotNull(guiFactory, nameof(guiFactory));
            Guard.NotNull(subArray, nameof(subArray));
            Guard.NotNull(inputConfigurationsEditorControllerFactory, nameof(inputConfigurationsEditorControllerFactory));
            Guard.NotNull(inputConfigurationsFactory, nameof(inputConfigurationsFactory));
            Guard.NotNull(undoRedoHandler, nameof(undoRedoHandler));
            Guard.NotNull(approxFrequencyLimitOfLinearSubArray, nameof(approxFrequencyLimitOfLinearSubArray));
            Guard.NotNull(inputConfigurationHasAnyChoices, nameof(inputConfigurationHasAnyChoices));
            this.subArray = subArray;
            this.undoRedoHandler = undoRedoHandler;
            frequencyLimit = approxFrequencyLimitOfLinearSubArray;
            view = guiFactory.CreateArrayEditor();
            // The view is filled before any handler is attached, so setting its fields here does
            // not reach OnViewPropertyChanged and write back into the model.
            UpdateAll();
            IItemSelector selector = inputConfigurationsFactory.Resolve(subArray);
            inputEditor = inputConfigurationsEditorControllerFactory.OpenResource(selector);
            // The input editor is always opened and later disposed, but it is placed into the view
            // only when the selector has multiple connections.
            if (inputConfigurationHasAnyChoices.HasMultipleConnections(selector))
            {
                view.SetInputEditor(inputEditor.Handle);
            }

            view.PropertyEdited += new Action<string>(OnViewPropertyChanged);
            this.subArray.Renamed += new Action<string>(OnModelPropertyChanged);
            DisplayUnits.Changed += new SelectionChangedHandler(OnUnitsChanged);
            ConversionMath.OriginChanged += new Action(OnOriginChanged);
            MainWindow.AppSettings.PropertyChanged += new PropertyChangedEventHandler(OnSettingsChanged);
        }

        public void Dispose()
        {
            // Removing with a new delegate works because delegates for the same method and target
            // compare equal, so each handler added in the constructor is detached here.
            view.PropertyEdited -= new Action<string>(OnViewPropertyChanged);
            subArray.Renamed -= new Action<string>(OnModelPropertyChanged);
            DisplayUnits.Changed -= new SelectionChangedHandler(OnUnitsChanged);
            ConversionMath.OriginChanged -= new Action(OnOriginChanged);
            MainWindow.AppSettings.PropertyChanged -= new PropertyChangedEventHandler(OnSettingsChanged);
            inputEditor.Dispose();
        }

        /// <summary>
        /// Clip, Source and irrw all return the same clip object.
        /// </summary>
        public IAudioClip Clip => Source;

        public IAudioClip Source
        {
            get
            {
                return subArray;
            }
        }

        public IAudioClip irrw => Source;

        public object GetResult()
        {
            return view;
        }

        private void OnOriginChanged()
        {
            // An origin move changes display coordinates without touching the model, so the
            // position is refreshed through the same path as a model Position notification.
            OnModelPropertyChanged("Position");
        }

        private void OnUnitsChanged(bool changed)
        {
            // A unit change only rebuilds the box list and redraws; the other view fields keep
            // their values.
            UpdateBoxes();
            view.Redraw();
        }

        private IPosition ToView(IPosition position)
        {
            // Only X and Y go through the display conversion and Z passes unchanged; FromView
            // applies the inverse conversion when writing back.
            double x = ConversionMath.ToDisplayX(position.X);
            double y = ConversionMath.ToDisplayY(position.Y);
            return new IPosition(x, y, position.Z);
        }

        private IPosition FromView(IPosition position)
        {
            double x = ConversionMath.FromDisplayX(position.X);
            double y = ConversionMath.FromDisplayY(position.Y);
            return new IPosition(x, y, position.Z);
        }

        private void UpdateAll()
        {
            view.SetExpertMode(MainWindow.AppSettings.ExpertMode);
            view.SetTitle(subArray.Title);
            view.Label = subArray.Text;
            // IsMuted true shows as the Centered setup and false as Aligned; ApplySetupType maps
            // it back.
            view.SetupType = (subArray.IsMuted ? Geometry.StackMode.Centered : Geometry.StackMode.Aligned);
            view.Position = ToView(subArray.Source);
            view.HorAngle = subArray.Offset;
            view.BoxCount = subArray.Index;
            view.CoverageAngle = subArray.Gain;
            view.Spacing = subArray.Pitch;
            view.SetFrequencyLimit(frequencyLimit.GetHalfDistance(subArray));
            // Total width spans the gaps between boxes: with Pitch 0.5 and Index 9 it is 0.5 * 8 =
            // 4.
            view.TotalWidth = subArray.Pitch * (subArray.Index - 1);
            view.Stack = subArray.Stack;
            UpdateBoxes();
            view.Redraw();
        }

        private void OnModelPropertyChanged(string propertyName)
        {
            // Each call builds a lookup from notification name to refresh method; a name missing
            // from the table makes the indexer throw KeyNotFoundException, so a new model property
            // name must be added here.
            new Dictionary<string, Action>
            {
                { "Position", UpdatePosition },
                { "HorAngle", UpdateHorizontalAngle },
                { "BoxCount", UpdateBoxCount },
                { "OpeningAngle", UpdateOpeningAngle },
                { "Centered", UpdateCentered },
                { "Spacing", UpdateSpacing },
                { "Stack", UpdateStack },
                { "GlobalDelay", UpdateBoxes }
            }[propertyName].Invoke();
        }

        private void OnViewPropertyChanged(string propertyName)
        {
            // Same lookup pattern for names raised by the view; each entry writes one model
            // property from the view.
            new Dictionary<string, Action>
            {
                { "Label", ApplyLabel },
                { "Position", ApplyPosition },
                { "HorAngle", ApplyHorizontalAngle },
                { "SetupType", ApplySetupType },
                { "BoxCount", ApplyBoxCount },
                { "CoverageAngle", ApplyCoverageAngle },
                { "Spacing", ApplySpacing },
                { "TotalWidth", ApplyTotalWidth },
                { "Stack", ApplyStack }
            }[propertyName].Invoke();
            // One undo step is committed per view edit, after the model has been written; if the
            // lookup throws, nothing is committed.
            undoRedoHandler.Commit();
        }

        private void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ExpertMode")
            {
                view.SetExpertMode(MainWindow.AppSettings.ExpertMode);
            }
        }

        private void UpdateBoxes()
        {
            List<Geometry.BoxItem> boxes = new List<Geometry.BoxItem>();
            List<IPosition> positions = subArray.Samples;
            List<double> delays = subArray.Values;
            double duration = subArray.Duration;
            // Boxes are built only for indices present in both lists, so the longer list is cut to
            // the shorter one's length. Each box is numbered from 1 and spans from its delay to
            // delay plus duration: delays [0, 1.5] with duration 2 give box 2 spanning 1.5 to 3.5.
            for (int i = 0; i < Math.Min(positions.Count, delays.Count); i++)
            {
                boxes.Add(new TilePlacement(i + 1, positions[i], delays[i], delays[i] + duration));
            }

            view.SetBoxes(boxes);
        }

        private void UpdatePosition()
        {
            view.Position = ToView(subArray.Source);
        }

        private void UpdateHorizontalAngle()
        {
            view.HorAngle = subArray.Offset;
        }

        private void UpdateBoxCount()
        {
            view.BoxCount = subArray.Index;
            // The box count also changes total width, so both are refreshed before the boxes are
            // rebuilt.
            view.TotalWidth = subArray.Pitch * (subArray.Index - 1);
            UpdateBoxes();
        }

        private void UpdateOpeningAngle()
        {
            view.CoverageAngle = subArray.Gain;
            UpdateBoxes();
        }

        private void UpdateCentered()
        {
            view.SetupType = (subArray.IsMuted ? Geometry.StackMode.Centered : Geometry.StackMode.Aligned);
            UpdateBoxes();
        }

        private void UpdateSpacing()
        {
            view.Spacing = subArray.Pitch;
            view.TotalWidth = subArray.Pitch * (subArray.Index - 1);
            // Spacing feeds total width and the frequency limit, so all three view values are
            // recomputed.
            view.SetFrequencyLimit(frequencyLimit.GetHalfDistance(subArray));
            UpdateBoxes();
        }

        private void UpdateStack()
        {
            view.Stack = subArray.Stack;
            UpdateBoxes();
        }

        private void ApplyLabel()
        {
            subArray.Text = view.Label;
        }

        private void ApplyPosition()
        {
            subArray.Source = FromView(view.Position);
        }

        private void ApplyHorizontalAngle()
        {
            subArray.Offset = view.HorAngle;
        }

        private void ApplySetupType()
        {
            subArray.IsMuted = (view.SetupType == Geometry.StackMode.Centered);
        }

        private void ApplyBoxCount()
        {
            subArray.Index = view.BoxCount;
        }

        private void ApplyCoverageAngle()
        {
            subArray.Gain = view.CoverageAngle;
        }

        private void ApplySpacing()
        {
            subArray.Pitch = view.Spacing;
        }

        private void ApplyTotalWidth()
        {
            // With a single box there is no gap to divide the width into, so the view width is
            // reset to 0 and Pitch is left alone. Otherwise the width is split over Index - 1
            // gaps: width 8 with Index 5 gives Pitch 2.
            if (subArray.Index == 1)
            {
                view.TotalWidth = 0d;
            }
            else
            {
                subArray.Pitch = view.TotalWidth / (subArray.Index - 1);
            }
        }

        private void ApplyStack()
        {
            subArray.Stack = view.Stack;
        }
    }
}
