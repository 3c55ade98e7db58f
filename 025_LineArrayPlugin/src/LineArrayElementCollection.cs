/*
 * Presents the header chain of a section as an ordered collection of line-array elements. Rebuild
 * starts at the section's first header and follows each header's body Parent. It creates one
 * LineArrayElement per header, with its direction taken from the workspace's IsBusy flag, and
 * subscribes to that header's StateChanged and Opened events. Any of those events discards all
 * elements, rebuilds them from scratch and then raises Changed. Enumeration and IndexOf2 both
 * follow the key order of the element-to-header map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Plugin.LineArrayMechanics;

namespace LineArrayPlugin
{
    internal class LineArrayElementCollection : IElementCollection, IEnumerable<S4.Plugin.LineArrayMechanics.IElement>
    {
        private readonly exhv<S4.Plugin.LineArrayMechanics.IElement, IHeaderItem> elements = new exhv<S4.Plugin.LineArrayMechanics.IElement, IHeaderItem>();
        private readonly ISectionItem section;
        private readonly IToolWorkspace workspace;
        private List<IHeaderItem> headers = new List<IHeaderItem>();

        public LineArrayElementCollection(ISectionItem section)
        {
            this.section = section;
            // Rebuild reads Workspace.IsBusy, so the section payload must be an IToolWorkspace.
            workspace = this.section.Payload as IToolWorkspace;
            Rebuild();
        }

        private IToolWorkspace Workspace { get { return workspace; } }
        public event System.Action Changed;

        public IEnumerator<S4.Plugin.LineArrayMechanics.IElement> GetEnumerator() { return elements.Keys.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// Returns the header already mapped to the element; nothing is inserted into the map.
        /// </summary>
        public IHeaderItem Add(S4.Plugin.LineArrayMechanics.IElement element)
        {
            return elements[element];
        }

        public int IndexOf2(S4.Plugin.LineArrayMechanics.IElement element)
        {
            // Copies the keys on every call and returns -1 when the element is absent.
            return elements.Keys.ToList().IndexOf(element);
        }

        /// <summary>
        /// Old headers are unsubscribed, and old elements disposed to detach their row handlers,
        /// before the map is cleared. Without this, every rebuild would stack another handler on
        /// each header.
        /// </summary>
        private void Rebuild()
        {
            foreach (var header in headers)
            {
                header.StateChanged -= OnStateChanged;
                header.Opened -= Refresh;
            }
            foreach (var disposable in elements.Keys.OfType<IDisposable>())
                disposable.Dispose();

            elements.Clear();
            // A section with no headers gives a null start, so the chain and the collection are
            // empty.
            headers = EnumerateChain(section.Headers.FirstOrDefault()).ToList();
            foreach (var header in headers)
            {
                header.StateChanged += OnStateChanged;
                header.Opened += Refresh;
                elements.Add(new LineArrayElement(header, Workspace.IsBusy), header);
            }
        }
        private void OnStateChanged(Phase phase) { Refresh(); }

        /// <summary>
        /// Rebuild runs before Changed is raised, so subscribers see the new elements.
        /// </summary>
        private void Refresh()
        {
            Rebuild();
            EventHelper.Raise(Changed);
        }
        /// <summary>
        /// The walk stops at the first header whose body or body parent is null.
        /// </summary>
        private static IEnumerable<IHeaderItem> EnumerateChain(IHeaderItem header)
        {
            while (header != null)
            {
                yield return header;
                header = header.Body?.Parent;
            }
        }
    }
}
