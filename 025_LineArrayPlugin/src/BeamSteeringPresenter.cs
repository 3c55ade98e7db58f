/*
 * Fills a beam steering view from a line array and its stored selection settings, and runs the
 * beam calculation when the view asks for it. The constructor gathers frame labels by walking each
 * box chain, derives a clamped from/upto frame range, keeps only audience zones that reach X >= 0
 * relative to the array, and preselects receiver ids. Calculate writes the view's state back into
 * the shared settings object before it reads markers and runs the calculation. Markers come from a
 * long ray cast from the array's position along its angle, filtered by the ids selected in the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Controller preparing the beam steering view and running the beam steering calculation.
    /// </summary>
    internal class BeamSteeringPresenter
    {
        /// <summary>
        /// Backing field for the project
        /// </summary>
        private readonly IDocumentContext project;

        /// <summary>
        /// Backing field for the line array
        /// </summary>
        private readonly ISystemView lineArray;

        /// <summary>
        /// Backing field for the settings
        /// </summary>
        private readonly AreaSelectionState settings;

        /// <summary>
        /// Backing field for the view
        /// </summary>
        private readonly IBeamPresenterView view;

        /// <summary>
        /// Prepares the view for use.
        /// </summary>
        /// <param name="project">The opened project file.</param>
        /// <param name="lineArray">The array of Soundsources.</param>
        /// <param name="settings">The stored selection settings.</param>
        /// <param name="viewFactory">Factory creating the view.</param>
        internal BeamSteeringPresenter(IDocumentContext project, ISystemView lineArray, AreaSelectionState settings, IViewFactory2 viewFactory)
        {
            // Each argument is checked before any field is set, so a null argument fails before
            // any view is created or event subscribed.
            Guard.NotNull(project, "project");
            Guard.NotNull(lineArray, "lineArray");
            Guard.NotNull(settings, "settings");
            Guard.NotNull(viewFactory, "viewFactory");

            this.project = project;
            this.lineArray = lineArray;
            this.settings = settings;

            // The view must exist before the following steps, since each of them writes its
            // results into view properties.
            view = viewFactory.jdpf();

            // initialize frame sections
            List<string> frames = GetFrameLabels();

            // The frame count is the total number of boxes over all chains, the same total that
            // SaveSettings counts later.
            int frameCount = frames.Count;
            view.irkm = frames;

            // upTo is the last frame index when Active is set, else the stored value clamped
            // to it, e.g. 8 frames with stored 10 give 7.
            int upTo = settings.Active ? frameCount - 1 : Math.Min(settings.LastBox, frameCount - 1);
            // From is the smallest of the stored first box, the second-to-last frame and upTo, so
            // it stays at or below upTo. With 8 frames and upTo 7, a stored 3 stays 3, while a
            // stored 9 becomes 6.
            int from = new[] { settings.FirstBox, frameCount - 2, upTo }.Min();

            // set the "from" and "upto" index of the frame sections
            view.irkn = from;
            view.irko = upTo;

            // receiver groups which lie in front of the array
            List<IReceiverGroup> groups = GetReceiverGroups();
            view.irkp = groups;

            List<ulong> selectedIds = new List<ulong>();
            List<ulong> allIds = new List<ulong>();

            // Items builds new adapters on each read, so the ids are gathered once here across
            // every kept group.
            foreach (ITargetReceiver item in groups.SelectMany(group => group.Items))
            {
                if (settings.SelectedAreas.Contains(item.Id))
                {
                    selectedIds.Add(item.Id);
                }
                allIds.Add(item.Id);
            }

            // Only stored ids that still appear among the current receivers are preselected. If
            // none match, which includes an empty stored list, every receiver id is selected.
            view.irkq = selectedIds.Count > 0 ? selectedIds : allIds;
            view.irkt = settings.Strategy;
            view.irku = false;

            // The tilt handling sets both tilt flags on the view, chosen from the array's tilt
            // handling value.
            ApplyTiltHandling();

            view.irkv = settings.StrategySectionExpanded;
            view.irkw = settings.TargetAreasSectionExpanded;

            // The handlers are attached only after every view property is filled, so Calculate and
            // CloseView see a fully set up view.
            view.trxv += Calculate;
            view.trxw += CloseView;
        }

        /// <summary>
        /// Closes the view without saving settings; Calculate ends with the same call after it has
        /// saved.
        /// </summary>
        private void CloseView()
        {
            view.uqqj();
        }

        /// <summary>
        /// An unknown tilt handling value throws, so the constructor fails instead of leaving the
        /// tilt flags unset.
        /// </summary>
        private void ApplyTiltHandling()
        {
            TiltHandling tiltHandling = lineArray.Tilt;
            switch (tiltHandling)
            {
                case TiltHandling.Fixed:
                    UseFixedTilt();
                    return;
                case TiltHandling.Free:
                    UseFreeTilt();
                    return;
                case TiltHandling.SelectableFree:
                    UseSelectableTilt(false);
                    return;
                case TiltHandling.SelectableFixed:
                    UseSelectableTilt(true);
                    return;
                default:
                    throw new Exception("Unknown tilt handling: " + lineArray.Tilt.ToString());
            }
        }

        /// <summary>
        /// Only the selectable modes make the option editable (irks true); Zero takes the mode's
        /// default, while Free and Keep force false and true.
        /// </summary>
        private void UseSelectableTilt(bool fixedByDefault)
        {
            // A TiltMode outside the three listed values leaves irkr as it was, though irks is
            // still set to true.
            switch (settings.TiltMode)
            {
                case AreaSelectionState.TiltAngleMode.Free:
                    view.irkr = false;
                    break;
                case AreaSelectionState.TiltAngleMode.Keep:
                    view.irkr = true;
                    break;
                case AreaSelectionState.TiltAngleMode.Zero:
                    view.irkr = fixedByDefault;
                    break;
            }
            view.irks = true;
        }

        /// <summary>
        /// Free and Fixed both lock the option (irks false); they differ only in irkr, which is
        /// false for Free and true for Fixed.
        /// </summary>
        private void UseFreeTilt()
        {
            view.irkr = false;
            view.irks = false;
        }

        private void UseFixedTilt()
        {
            view.irkr = true;
            view.irks = false;
        }

        /// <summary>
        /// Labels are numbered from 1 without restarting per chain, so two chains of 3 and 2 boxes
        /// give labels 1 through 5. The do-while reads a chain's first box before any null check
        /// and follows nyyf until it is null.
        /// </summary>
        private List<string> GetFrameLabels()
        {
            List<string> labels = new List<string>();
            int index = 0;

            foreach (IBoxView firstBox in lineArray.Boxes)
            {
                IBoxView box = firstBox;
                do
                {
                    labels.Add(string.Format("{0}: {1}", index + 1, box.nyyg));
                    index++;
                    box = box.nyyf;
                } while (box != null);
            }

            return labels;
        }

        public void UpdateView()
        {
            view.uqqi();
        }

        /// <summary>
        /// A zone is kept when its layout yields at least one path and any point of those paths has
        /// X &gt;= 0. Zones with no paths are skipped, and zones whose points all have negative X
        /// are dropped.
        /// </summary>
        private List<IReceiverGroup> GetReceiverGroups()
        {
            List<IReceiverGroup> groups = new List<IReceiverGroup>();

            double x = lineArray.Transform.mtgl.renf;
            double y = lineArray.Transform.mtgl.reng;
            // Item1 is used as radians: it is converted to degrees below and passed to Cos and Sin
            // in GetSelectedMarkers.
            double angle = AngleCalculator.fmeg(lineArray.Transform.mtgm).Item1;

            foreach (AudienceZoneBase zone in project.Diagram.evsc)
            {
                // The angle is converted to degrees here, for example PI/2 gives 90.
                List<GraphicsPath> paths = zone.Layout.uveh(x, y, new Angle2(angle / Math.PI * 180d), zone, false);
                if (paths.Count > 0)
                {
                    bool behindArray = true;
                    foreach (GraphicsPath path in paths)
                    {
                        foreach (PointF point in path.PathPoints)
                        {
                            if (point.X >= 0f)
                            {
                                behindArray = false;
                            }
                        }
                    }

                    if (!behindArray)
                    {
                        groups.Add(new ChannelGroupAdapter(zone));
                    }
                }
            }

            return groups;
        }

        /// <summary>
        /// The ray runs 1e6 units from the array's position along its angle; for an angle of 0 the
        /// end point is (x + 1e6, y).
        /// </summary>
        private List<BeamMarker> GetSelectedMarkers()
        {
            double startX = lineArray.Transform.mtgl.renf;
            double startY = lineArray.Transform.mtgl.reng;
            double angle = AngleCalculator.fmeg(lineArray.Transform.mtgm).Item1;
            double endX = lineArray.Transform.mtgl.renf + 1e+06 * Math.Cos(angle);
            double endY = lineArray.Transform.mtgl.reng + 1e+06 * Math.Sin(angle);

            List<BeamMarker> markers = project.BuildSegments(startX, startY, endX, endY, Alignment4.Bottom, MainWindow.AppSettings.HighestLevelInterval);
            // The selection is read from the view when this method is called, so it reflects the
            // user's current choice.
            IList<ulong> selectedIds = view.irkq;
            List<BeamMarker> selectedMarkers = new List<BeamMarker>();

            foreach (BeamMarker marker in markers)
            {
                // Each marker is compared against every selected id, using the same value that
                // ChannelItemAdapter reports as Id.
                foreach (ulong id in selectedIds)
                {
                    // Owner must be a ProfileLine, or the cast yields null and Content throws; a
                    // marker is added once for each matching id.
                    if (id == (marker.Owner as ProfileLine).Content.gyap)
                    {
                        selectedMarkers.Add(marker);
                    }
                }
            }

            return selectedMarkers;
        }

        /// <summary>
        /// SaveSettings runs first, so the stored settings reflect the dialog even if the
        /// calculation later throws.
        /// </summary>
        private void Calculate()
        {
            SaveSettings();

            List<BeamMarker> markers = GetSelectedMarkers();
            // The last argument scales the interval by the weight of Alignment4.Bottom, the same
            // alignment used to build the segments.
            BeamCalculation calculation = new BeamCalculation(new BeamCalculationInput(
                lineArray,
                markers.ConvertAll(marker => new Point3D(marker.Position.lghq, marker.Position.lghr, marker.Position.lghs)),
                view.irkn,
                view.irko,
                EnumMapping.ToGteu(view.irkt),
                view.irkr,
                MainWindow.AppSettings.HighestLevelInterval * TernaryStateExtensions.GetWeight(Alignment4.Bottom)));

            // The wait cursor is shown while Run runs, then the view closes.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Run is called synchronously, so the view stays open until it returns and is closed
            // only afterwards.
            calculation.Run();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            view.uqqj();
        }

        /// <summary>
        /// Writes every view value back into the shared settings object, which the constructor
        /// reads the next time the view is opened.
        /// </summary>
        private void SaveSettings()
        {
            settings.FirstBox = view.irkn;
            settings.LastBox = view.irko;

            // Boxes are counted with the same chain walk as GetFrameLabels, so boxCount equals the
            // number of frame labels.
            int boxCount = 0;
            foreach (IBoxView firstBox in lineArray.Boxes)
            {
                IBoxView box = firstBox;
                do
                {
                    boxCount++;
                    box = box.nyyf;
                } while (box != null);
            }

            // Active is set when upto is the last box, so a later session reopens at the
            // last frame even if boxes were added.
            settings.Active = view.irko == boxCount - 1;
            // The strategy is stored as the view holds it; Calculate maps it separately for the
            // calculation input.
            settings.Strategy = view.irkt;
            // Only Keep or Free is written back; Zero is never stored from here.
            settings.TiltMode = view.irkr ? AreaSelectionState.TiltAngleMode.Keep : AreaSelectionState.TiltAngleMode.Free;
            settings.StrategySectionExpanded = view.irkv;
            settings.TargetAreasSectionExpanded = view.irkw;
            // A new list is stored, so later changes to the view's selection list do not change
            // the saved settings.
            settings.SelectedAreas = new List<ulong>(view.irkq);
        }

        /// <summary>
        /// Presents an audience zone as a receiver group, with one item for each ProfileLine in the
        /// zone's layout, in layout order.
        /// </summary>
        private class ChannelGroupAdapter : IReceiverGroup
        {
            private readonly AudienceZoneBase zone;

            internal ChannelGroupAdapter(AudienceZoneBase zone)
            {
                this.zone = zone;
            }

            public string Label
            {
                get { return zone.Name; }
            }

            public IEnumerable<ITargetReceiver> Items
            {
                get
                {
                    List<ITargetReceiver> items = new List<ITargetReceiver>();
                    foreach (ProfileLine line in zone.Layout.Elements)
                    {
                        items.Add(new ChannelItemAdapter(line));
                    }
                    return items;
                }
            }

            private class ChannelItemAdapter : ITargetReceiver
            {
                private readonly ProfileLine line;

                internal ChannelItemAdapter(ProfileLine line)
                {
                    this.line = line;
                }

                public string Name
                {
                    get { return line.Label; }
                }

                /// <summary>
                /// This id is what the selection stores and what GetSelectedMarkers compares
                /// against the marker owners.
                /// </summary>
                public ulong Id
                {
                    get { return line.Content.gyap; }
                }
            }
        }
    }
}
