/*
 * Writes layout state back into a tool workspace, one part per member. Most setters change a
 * single workspace value and then call Update with a change flag for that part, marked as coming
 * from the GUI. ApplyItems uses the None stage instead, and ApplyValues and the Entries setter
 * call no Update at all. Lists are paired with workspace collections by position, and when one
 * side runs out the loop stops at the shorter, except where noted below. SettingsApplier drives
 * these members according to the option flags.
 */
using BRASATRA.Focus.Model;
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class FilterProjectWriter : ILayoutWriter
    {
        private readonly IToolWorkspace workspace;

        internal FilterProjectWriter(IToolWorkspace toolWorkspace)
        {
            workspace = toolWorkspace;
        }

        public double Top
        {
            set
            {
                workspace.Settings.Top = value;
                workspace.Update(null, ChangeFlags.Size, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }

        public double Bottom
        {
            set
            {
                workspace.Settings.Bottom = value;
                workspace.Update(null, ChangeFlags.Size, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }

        public double Left
        {
            set
            {
                workspace.Settings.Left = value;
                workspace.Update(null, ChangeFlags.Rotation, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }

        public double Right
        {
            set
            {
                workspace.Mode.Primary.Value = value;
                workspace.Update(null, ChangeFlags.Label, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }

        public double Scale
        {
            set
            {
                workspace.Mode.Secondary.Value = value;
                workspace.Update(null, ChangeFlags.Group, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }

        public LimitRange Anchor
        {
            set
            {
                // The range is copied into the existing grid object, and the workspace is hidden
                // before the layout update is sent.
                value.CopyTo(workspace.Grid);
                workspace.Hide();
                workspace.Update(null, ChangeFlags.Layout, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }

        public void ApplyItems(ArrayType type, int count, IList<BoxReference> items)
        {
            var geometries = new List<IGeometry>();
            // Reads items[0] through items[count - 1], so items must hold at least count entries.
            // Each item's GeometryId indexes the tool's geometry table.
            for (int i = 0; i < count; i++)
            {
                geometries.Add(workspace.Tool.Geometries[items[i].GeometryId]);
            }
            workspace.Selection.Configure(workspace.Tool.Types[type.TypeId], count, geometries);
            workspace.Update(null, ChangeFlags.Text, BRASATRA.Focus.Model.ProjectChangedStage.None);
        }

        public void ApplyValues(IList<double> values, bool isLocked, int index)
        {
            workspace.Selection.IsCoupled = isLocked;
            workspace.Selection.ReferenceIndex = index;
            int position = 0;
            // Gains are paired with states in order. For example, 3 values with 5 states sets only
            // the first three states, and the rest keep their gains.
            foreach (var state in workspace.Selection.Array.States)
            {
                if (position >= values.Count)
                {
                    break;
                }
                double gain = values[position];
                state.Gain = gain;
                position++;
            }
        }

        public IList<double> Values
        {
            set
            {
                // Values are treated as running sums. Each marker is scaled by the gap between the
                // cumulative target and the total of the node values reached so far. For values
                // [2, 3], the first marker gets Scale(2). If its node then reads 2, the second
                // gets Scale(5 - 2) = Scale(3), so any shortfall is carried into the next marker.
                double applied = 0.0;
                double target = 0.0;
                for (int i = 0; i < Math.Min(value.Count, workspace.Selection.Markers.Count); i++)
                {
                    target += value[i];
                    workspace.Selection.Markers[i].Scale(target - applied);
                    applied += workspace.Selection.Markers[i].Node.Value;
                }
                workspace.Update(null, ChangeFlags.Text, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }

        public IList<FilterCurveGroup> Entries
        {
            set
            {
                // Groups and states advance together, and the loop ends as soon as either one is
                // exhausted.
                var states = workspace.Selection.Array.States.GetEnumerator();
                var groups = value.GetEnumerator();
                while (groups.MoveNext() && states.MoveNext())
                {
                    bool found = false;
                    // A group is applied only if its curve key appears among the state's available
                    // configurations. If it does not, that state is left as it was.
                    foreach (var option in states.Current.Mode.AvailableConfigurations)
                    {
                        if (option.Key == groups.Current.Curve.Key)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        states.Current.Mode.SelectedKey = groups.Current.Curve.Key;
                        // Filter names go into slots by index, so the state's Slots must have at
                        // least as many entries as the group has filters. A null filter writes an
                        // empty name.
                        for (int i = 0; i < groups.Current.Filters.Count; i++)
                        {
                            string filterName = groups.Current.Filters[i] != null ? groups.Current.Filters[i].Name : "";
                            states.Current.Mode.Slots[i].FilterName = filterName;
                        }
                    }
                }
            }
        }

        public void ApplyStyle(SoundSourceNetwork network)
        {
            workspace.Surface.Apply(network);
            workspace.Update(null, ChangeFlags.Color, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        public void ResetStyle(SoundSourceNetwork network)
        {
            // Copies the three global palette values, then each filter property by property, so
            // the workspace keeps its own palette and filter objects. The target palette must hold
            // at least as many filters as the source.
            workspace.Surface.Palette.GlobalBypass = network.Palette.GlobalBypass;
            workspace.Surface.Palette.GlobalDelay = network.Palette.GlobalDelay;
            workspace.Surface.Palette.GlobalGain = network.Palette.GlobalGain;
            for (int i = 0; i < network.Palette.Filters.Count; i++)
            {
                CopyFilter(network.Palette.Filters[i], workspace.Surface.Palette.Filters[i]);
            }
            workspace.Update(null, ChangeFlags.Lock, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }

        public IOptionsSource Options
        {
            set
            {
                workspace.Place(value.Mode, value.Width, value.Height);
                workspace.Update(null, ChangeFlags.Data, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
            }
        }

        private void CopyFilter(FilterItem source, FilterItem target)
        {
            target.IsActive = source.IsActive;
            target.FilterType = source.FilterType;
            target.Frequency = source.Frequency;
            target.Gain = source.Gain;
            target.Quality = source.Quality;
            target.Order = source.Order;
            target.Slope = source.Slope;
            target.Characteristic = source.Characteristic;
        }
    }
}
