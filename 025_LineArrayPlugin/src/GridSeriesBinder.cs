/*
 * Overlay that shows at most one grid child, chosen by the speaker setting's Kind, and decides
 * whether spacing is computed automatically or taken from manual values. In Automatic mode the
 * scanner is started and writes the spacing itself. In Manual mode it is stopped, and Angle and
 * Distance are copied into OffsetY and OffsetX whenever they or the mode change.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
    internal class GridSeriesBinder : OverlayBase
    {
        private readonly ISpeakerSetting speakerSetting;
        
        private readonly IScanner scanner;
        
        private readonly IOffsetSettings offsetSettings;
        
        private readonly ISnapshotProvider snapshotProvider;
        
        private readonly IPresetProvider presetProvider;
        
        private IGridRangeSync rangeSync;
        
        private readonly System.Collections.Generic.List<ChildItem> items = new System.Collections.Generic.List<ChildItem>();
        
        public GridSeriesBinder(ISpeakerSetting speakerSetting, IScanner scanner, IOffsetSettings offsetSettings, IGridRangeSync rangeSync, ISnapshotProvider snapshotProvider, IPresetProvider presetProvider)
        {
            // All six arguments are checked before any field is set or event subscribed, so a null
            // argument fails with nothing wired.
            this.EnsureNotNull(speakerSetting);
            this.EnsureNotNull(scanner);
            this.EnsureNotNull(offsetSettings);
            this.EnsureNotNull(rangeSync);
            this.EnsureNotNull(snapshotProvider);
            this.EnsureNotNull(presetProvider);
            this.speakerSetting = speakerSetting;
            this.speakerSetting.KindChanged += new System.Action(this.UpdateGrid);
            this.speakerSetting.SideChanged += new System.Action(this.OnSideChanged);
            this.speakerSetting.AngleChanged += new System.Action(this.ApplyAngle);
            this.speakerSetting.DistanceChanged += new System.Action(this.ApplyDistance);
            this.scanner = scanner;
            this.offsetSettings = offsetSettings;
            this.rangeSync = rangeSync;
            this.snapshotProvider = snapshotProvider;
            this.presetProvider = presetProvider;
            // Mode first, then manual values, then the grid, so the scanner state is settled
            // before the manual spacing is applied.
            this.UpdateScanner();
            this.ApplyManualSpacing();
            this.UpdateGrid();
        }
        
        public override System.Collections.Generic.ICollection<ChildItem> LabelItems
        {
            get
            {
                return this.items;
            }
        }
        
        private void EnsureNotNull(object value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException();
            }
        }
        
        /// <summary>
        /// Asks the matching provider for a grid and replaces the one shown; Tertiary leaves the
        /// overlay empty, and any other value throws.
        /// </summary>
        private void UpdateGrid()
        {
            switch (this.speakerSetting.Kind)
            {
                case ChannelKind.Primary:
                    this.ShowGrid((ChildItem)this.snapshotProvider.CreateSnapshot());
                    return;
                case ChannelKind.Secondary:
                    this.ShowGrid((ChildItem)this.presetProvider.GetPreset());
                    return;
                case ChannelKind.Tertiary:
                    this.ClearGrid();
                    return;
                default:
                    throw new System.Exception("Unsupported Gridtype");
            }
        }
        
        private void UpdateScanner()
        {
            switch (this.speakerSetting.Side)
            {
                case SpeakerSide.Automatic:
                    this.scanner.Start();
                    return;
                case SpeakerSide.Manual:
                    this.scanner.Stop();
                    return;
                default:
                    throw new System.Exception("Unknown spaing mode");
            }
        }
        
        /// <summary>
        /// In Automatic mode ApplyManualSpacing changes nothing. In Manual mode it writes the
        /// current Angle and Distance at once, since the stopped scanner no longer sets them.
        /// </summary>
        private void OnSideChanged()
        {
            this.UpdateScanner();
            this.ApplyManualSpacing();
        }
        
        private void ShowGrid(ChildItem grid)
        {
            // Removal uses the list before it is cleared, so the old grid is detached before the
            // new one is added.
            this.RemoveChildren(this.items);
            this.items.Clear();
            this.items.Add(grid);
            this.AddChildren(this.items);
        }
        
        private void ClearGrid()
        {
            this.RemoveChildren(this.items);
            this.items.Clear();
        }
        
        private void ApplyManualSpacing()
        {
            this.ApplyAngle();
            this.ApplyDistance();
        }
        
        private void ApplyAngle()
        {
            if (this.speakerSetting.Side == SpeakerSide.Manual)
            {
                // OffsetY rejects zero or negative values, so a non-positive Angle in Manual mode
                // throws here.
                this.offsetSettings.OffsetY = this.speakerSetting.Angle;
            }
        }
        
        private void ApplyDistance()
        {
            if (this.speakerSetting.Side == SpeakerSide.Manual)
            {
                this.offsetSettings.OffsetX = this.speakerSetting.Distance;
            }
        }
    }
}
