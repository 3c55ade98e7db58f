using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The project's messages: every live issue list of the project's sources, joined. Each list
    /// the issue-list factory makes passes through Transform, which enters it here until it is
    /// disposed; Generate gives the joined list (its items in the order the lists were made),
    /// which raises ItemsChanged when any list changes or one comes or goes.
    /// </summary>
    internal class ProjectIssues : ITransformer, IGenerator
    {
        private readonly List<IBatch> lists = new List<IBatch>();
        private Action listsChanged;

        public IBatch Transform(IBatch batch)
        {
            Guard.NotNull(batch, "batch");
            return new EnteredList(this, batch);
        }

        public IBatch Generate()
        {
            return new JoinedList(this);
        }

        private IEnumerable<ValidationIssue> Items
        {
            get { return lists.ToList().SelectMany(list => list.Items).ToArray(); }
        }

        private void Enter(IBatch batch)
        {
            lists.Add(batch);
            batch.ItemsChanged += OnListsChanged;
            OnListsChanged();
        }

        private void Leave(IBatch batch)
        {
            if (lists.Remove(batch))
            {
                batch.ItemsChanged -= OnListsChanged;
                OnListsChanged();
            }
        }

        private void OnListsChanged()
        {
            EventHelper.Raise(listsChanged);
        }

        /// <summary>A source's issue list as the factory hands it out: entered while it lives.</summary>
        private sealed class EnteredList : IBatch
        {
            private readonly ProjectIssues owner;
            private readonly IBatch inner;

            public EnteredList(ProjectIssues owner, IBatch inner)
            {
                this.owner = owner;
                this.inner = inner;
                owner.Enter(inner);
            }

            public IEnumerable<ValidationIssue> Items => inner.Items;

            public event Action ItemsChanged
            {
                add { inner.ItemsChanged += value; }
                remove { inner.ItemsChanged -= value; }
            }

            public void Dispose()
            {
                owner.Leave(inner);
                inner.Dispose();
            }
        }

        private sealed class JoinedList : IBatch
        {
            private readonly ProjectIssues owner;
            private Action itemsChanged;

            public JoinedList(ProjectIssues owner)
            {
                this.owner = owner;
                owner.listsChanged += OnListsChanged;
            }

            public IEnumerable<ValidationIssue> Items => owner.Items;

            public event Action ItemsChanged
            {
                add { itemsChanged += value; }
                remove { itemsChanged -= value; }
            }

            public void Dispose()
            {
                owner.listsChanged -= OnListsChanged;
            }

            private void OnListsChanged()
            {
                EventHelper.Raise(itemsChanged);
            }
        }
    }
}
