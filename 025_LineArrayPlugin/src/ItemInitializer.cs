/*
 * Exported for composition; Start calls Finish once on each IFinalizer2 it was given, in the order
 * the sequence yields them, and does nothing when the sequence is empty.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    [Export]
    internal class ItemInitializer : IStartable
    {
        private readonly IEnumerable<IFinalizer2> finalizers;

        public ItemInitializer(IEnumerable<IFinalizer2> finalizers)
        {
            this.finalizers = finalizers;
        }

        public void Start()
        {
            foreach (IFinalizer2 finalizer in this.finalizers) { finalizer.Finish(); }
        }
    }
}
