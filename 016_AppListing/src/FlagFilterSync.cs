/*
 * Keeps a single checkbox in the shared filter model in step with whether every flag given at
 * construction is selected in the flag set, in both directions. Ticking the box selects each flag,
 * unticking it while all are selected deselects each, and any flag change rewrites the box. The
 * constructor runs that rewrite once so the box starts out correct.
 */
namespace App.Listing
{

    using System;
    using System.Linq;

    

    public class FlagFilterSync : IFlagMatchState
    {

        private readonly Shared.ItemFilterModel filterModel;
        private readonly Flag[]   flags;
        private readonly IFlagSet     flagSet;

        public FlagFilterSync(System.Collections.Generic.IEnumerable<Flag> flags, IFlagSet flagSet, Shared.ItemFilterModel filterModel)
        {
            // Copied once, so later changes to the source sequence do not alter which flags the
            // checkbox controls.
            this.flags = flags.ToArray();
            this.flagSet = flagSet;
            this.filterModel = filterModel;
         
            this.filterModel.CheckedChanged += OnModelChanged;
            this.flagSet.FlagsChanged += UpdateModel;

            UpdateModel();
        }

        public object MatchState
        {
            get { return filterModel.View; }
        }

        private bool AllFlagsSelected
        {
            // True for an empty flag list, since All over no elements is true, so the box is then
            // always ticked.
            get { return flags.All(IsFlagSelected); }
        }

        private void UpdateModel()
        {
            filterModel.IsChecked = AllFlagsSelected;
        }

        /// <summary>
        /// Acts only when the box and the flags disagree, so a CheckedChanged raised by
        /// UpdateModel's own write finds them equal and does nothing.
        /// </summary>
        private void OnModelChanged()
        {
            if (filterModel.IsChecked && !AllFlagsSelected)
            {
                SelectAllFlags();
                return;
            }

            if (!filterModel.IsChecked && AllFlagsSelected)
            {
                DeselectAllFlags();
            }
        }

        private void SelectAllFlags()
        {
            foreach (Flag s in flags)
            {
                flagSet.SelectFlag(s);
            }
        }

        private void DeselectAllFlags()
        {
            foreach (Flag s in flags)
            {
                flagSet.DeselectFlag(s);
            }
        }

        private bool IsFlagSelected(Flag flag)
        {
            return flagSet.Flags.Contains(flag);
        }
    }
}
