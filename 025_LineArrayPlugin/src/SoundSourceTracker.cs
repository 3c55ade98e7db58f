/*
 * Reports which sound-source items are linked to the open project's workspace, meaning some
 * workspace item has the same payload reference. Sections filters the injected collection lazily
 * each time it is read. SectionsChanged is raised with that filtered sequence whenever items are
 * added to or removed from the collection, or when the project is opened. IsReady tells callers
 * whether the workspace has any items yet.
 */
using S4.SoundSources.DllInterfaceTypes;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    [Export]
    internal class SoundSourceTracker : ISectionSource
    {
        private readonly IDocumentContext project;
        private readonly IItemCollection2<ISectionItem> soundSources;
        private Action<IEnumerable<ISectionItem>> sectionsChanged;

        public SoundSourceTracker(IDocumentContext project, IItemCollection2<ISectionItem> soundSources)
        {
            Guard.NotNull(project, "project");
            Guard.NotNull(soundSources, "soundSources");
            this.project = project;
            this.soundSources = soundSources;
            this.soundSources.Added += new Action<IEnumerable<ISectionItem>>(OnSoundSourcesChanged);
            this.soundSources.Removed += new Action<IEnumerable<ISectionItem>>(OnSoundSourcesChanged);
            this.project.Opened += new Action(RaiseSectionsChanged);
        }

        /// <summary>
        /// The changed items themselves are ignored; subscribers always receive the whole linked
        /// set, recomputed.
        /// </summary>
        private void OnSoundSourcesChanged(IEnumerable<ISectionItem> changedItems)
        {
            RaiseSectionsChanged();
        }

        public bool IsReady
        {
            get
            {
                // Returns false both when WorkspaceItems is null and when it is empty.
                return project.WorkspaceItems != null && project.WorkspaceItems.Any();
            }
        }

        public IEnumerable<ISectionItem> Sections
        {
            get
            {
                // Where is lazy, so each enumeration checks links against the workspace as it is
                // at that moment, and the result is not cached.
                return soundSources.Items.Where(IsLinked);
            }
        }

        public event Action<IEnumerable<ISectionItem>> SectionsChanged
        {
            add
            {
                Action<IEnumerable<ISectionItem>> a = sectionsChanged;
                Action<IEnumerable<ISectionItem>> b;
                do
                {
                    b = a;
                    Action<IEnumerable<ISectionItem>> c = (Action<IEnumerable<ISectionItem>>)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<IEnumerable<ISectionItem>>>(ref sectionsChanged, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action<IEnumerable<ISectionItem>> a = sectionsChanged;
                Action<IEnumerable<ISectionItem>> b;
                do
                {
                    b = a;
                    Action<IEnumerable<ISectionItem>> c = (Action<IEnumerable<ISectionItem>>)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<IEnumerable<ISectionItem>>>(ref sectionsChanged, c, b);
                }
                while (a != b);
            }
        }

        private void RaiseSectionsChanged()
        {
            // Passes the lazy Sections query, which is evaluated only when a handler enumerates
            // it.
            EventHelper.Raise<IEnumerable<ISectionItem>>(sectionsChanged, Sections);
        }

        private bool IsLinked(ISectionItem source)
        {
            // Any stops at the first workspace item whose payload is the same object. Any on a
            // null WorkspaceItems throws ArgumentNullException, so Sections should be enumerated
            // only while IsReady holds.
            var linked = project.WorkspaceItems.Any(delegate (IWorkspaceItem item)
            {
                return item.Payload == source.Payload;
            });

            return linked;
        }

    }
}
