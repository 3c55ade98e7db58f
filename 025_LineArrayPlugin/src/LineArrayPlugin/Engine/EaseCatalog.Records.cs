namespace LineArrayPlugin
{
    internal partial class EaseCatalog
    {
        /// <summary>
        /// The catalog's filter sets, found by name. The system-definition file carries none, so
        /// the list is empty.
        /// </summary>
        public ActionRecordList Records { get; } = new ActionRecordList();
    }
}
