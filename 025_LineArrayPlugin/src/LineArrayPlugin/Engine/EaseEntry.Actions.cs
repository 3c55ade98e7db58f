namespace LineArrayPlugin
{
    internal partial class EaseEntry
    {
        private ActionResult actions;

        /// <summary>
        /// The filters the entry names as the record a configuration's binding points at (also
        /// fdcl); a box names none.
        /// </summary>
        public ActionResult Actions => actions ?? (actions = new ActionResult());

        public ActionResult fdcl => Actions;
    }
}
