/*
 * Extends LinearArray with a store of persistent data kept per plugin. SaveData files data under
 * the plugin name and marks the object dirty. Assign runs the base assignment and then loads this
 * store for the section, keyed by the array's Label. Unassign runs the base work and then writes
 * each stored entry back to the target.
 */
using System;
using S4.Core;
using S4.Plugin.Persistence;

namespace LineArrayPlugin
{
    class PersistentPluginSoundSource : LinearArray, IPersistenceTarget
    {
        private bool isDirty;
        /// <summary>
        /// Filled by SaveData and by Assign, and read by Unassign.
        /// </summary>
        private readonly PersistentDataDictionary persistentData = new PersistentDataDictionary();

        public PersistentPluginSoundSource(
            CredentialTile loadedSectionDataService,
            IRequest soundSourceFactory,
            IPlacement searchPathData,
            IVector soundSourceDatabaseK1,
            IVector soundSourceDatabaseK2,
            ChainConfig soundSourceAndSubwooferChoiceData,
            IObjectCollection presetChangedService,
            ICreator persistenceReadLoadObjectsManager,
            IExecutionFactory eventBinder,
            IGenericBuilder<IToolWorkspace, CredentialTile, IRequest> buildSoundSourceService,
            IClock messageHandlingService,
            ITimer messageDisplayService,
            IValueHolderFactory cableDelayData,
            IBatchWriter stack,
            IOptionsProvider componentSerializationWizard)
            : base(loadedSectionDataService, soundSourceFactory, searchPathData, soundSourceDatabaseK1, soundSourceDatabaseK2, soundSourceAndSubwooferChoiceData, presetChangedService, persistenceReadLoadObjectsManager, eventBinder, buildSoundSourceService, messageHandlingService, messageDisplayService, cableDelayData, stack, componentSerializationWizard)
        {
        }

        public void SaveData(string pluginName, IPersistentData data)
        {
            persistentData.Add(pluginName, data);
            // Nothing in this class ever sets the flag back to false.
            IsDirty2 = true;
        }

        public bool IsDirty2
        {
            get { return isDirty; }
            private set { isDirty = value; }
        }

        public override void Assign(SourceTarget target, string sectionName)
        {
            base.Assign(target, sectionName);

            // The base work comes first, so Label holds the value the base assignment gives it
            // before loading uses it.
            persistentData.LoadPersistentData(target, sectionName, Label);
        }

        public override void Unassign(SourceTarget target, string sectionName)
        {
            base.Unassign(target, sectionName);

            foreach (var pluginEntry in persistentData)
            {
                if (pluginEntry.Value.Data == null)
                {
                    // Throwing stops the loop, but entries already written earlier in the loop
                    // stay on the target.
                    throw new ArgumentNullException("Plugin " + pluginEntry.Key + " provides invalid data (null.)");
                }

                // The key is built by plain concatenation: section "Array1" and plugin "Rigging"
                // give "Array1.PluginPersistentData.Rigging".
                target.AddValue(sectionName + ".PluginPersistentData." + pluginEntry.Key, pluginEntry.Value.Data);
            }
        }
    }
}
