/*
 * Acts as the row item for one ArrayElement's options. Values lists the options, Index maps the
 * selected option to its position and writes a new choice through the clock, and Weight and Name
 * read the selected entry. A solver follows the element's position and orientation. Changed is
 * raised when an observed batch includes a SplayAngleRad change on this element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    internal class SplayAngleViewModel : IRowItem
    {
        private readonly DefaultSolver _solver;
        private readonly Clock _clock;
        private readonly ArrayElement _element;
        private readonly IHeaderItem _parent;
        private readonly IWorkspaceItem _workspace;
        private readonly ObservableCollection <ArrayElement> _elements;

        public SplayAngleViewModel(Clock clock, ArrayElement element, IHeaderItem parent, IWorkspaceItem workspace)
        {
            _solver = new DefaultSolver();
            _parent = parent;
            _workspace = workspace;
            _clock = clock;
            _element = element;

            _elements = _clock.Observe<ArrayElement>();

            _elements.Start();
            _elements.PropertiesChanged += OnPropertiesChanged;
            _element.Changed += OnElementChanged;

            UpdatePosition ();
            UpdateRotation ();
        }

        public IScene Anchor => _solver;
        public Point3D Offset => new Point3D(0, 1, 0);

        public IEnumerable<Tuple<string, double>> Values
        {
            get
            {
                // Values are negated while the workspace is not ready. Example: option ("A", 2.5)
                // reads 2.5 when IsReady is true and -2.5 otherwise, with the name unchanged.
                var factor = _workspace.IsReady ? 1d : -1d;
                return _element.Options.Select(x => new Tuple<string, double>(x.Item1, factor * x.Item2));
            }
        }

        public int Index
        {
            // IndexOf yields -1 when the selected option is not among the options, and Weight and
            // Name treat that as no selection.
            get => _element.Options.ToList ().IndexOf (_element.SelectedOption);
            set
            {
                // Setting the current index sends no refresh or update.
                if (Index == value)
                {
                    return;
                }
                // A value outside 0 to count minus one throws from the list indexer before
                // anything is applied. The selection goes through the clock first, then the
                // workspace is refreshed and told of a Text change at the MouseMove stage.
                _clock.Apply (_element.SelectOption (_element.Options.ToList ()[value]));
                _workspace.Refresh ();
                _workspace.Update(this, ChangeFlags.Text, ProjectChangedStage.MouseMove);
            }
        }

        public double Weight
        {
            get
            {
                // Index and Values are recomputed on every read. Out of range, including -1, gives
                // 0 here and an empty name below.
                if (Index < 0 || Index >= Values.Count ())
                {
                    return 0;
                }
                return Values.ToArray ()[Index].Item2;
            }
        }

        public string Name
        {
            get
            {
                if (Index < 0 || Index >= Values.Count())
                {
                    return "";
                }
                return Values.ToArray()[Index].Item1;
            }
        }

        public IHeaderItem       Parent => _parent;
        public event Action Changed;

        /// <summary>
        /// Reports the same Text change as the Index setter but at the FromGUI stage, without
        /// selecting anything.
        /// </summary>
        public void Reset() => _workspace.Update(this, ChangeFlags.Text, ProjectChangedStage.FromGUI);

        private void OnElementChanged(ComponentEvent change)
        {
            switch (change)
            {
            case ComponentEvent.PositionChanged:
                UpdatePosition();
                break;
            case ComponentEvent.AngleChanged:
                UpdateRotation();
                break;
            }
        }

        private void OnPropertiesChanged(IEnumerable<Tuple<ArrayElement, PropertyChangedEventArgs>> changes)
        {
            // Changes to other elements or other properties do not raise Changed.
            if (changes.Any (IsSplayAngleChange))
            {
                RaiseChanged ();
            }
        }

        private void UpdatePosition()
        {
            _solver.Translation.Set(new Placement(GeometryExtensions.ToAxisVector(_element.Position)));
        }

        private void UpdateRotation()
        {
            _solver.Rotation.Set(GeometryExtensions.InvertRotation(GeometryExtensions.RotateQuarterCcw(_element.Orientation)));
        }

        private void RaiseChanged() => Changed?.Invoke();

        private bool IsSplayAngleChange(Tuple<ArrayElement, PropertyChangedEventArgs> change) =>
            change.Item2.PropertyName == "SplayAngleRad" && change.Item1 == _element;
    }
}
