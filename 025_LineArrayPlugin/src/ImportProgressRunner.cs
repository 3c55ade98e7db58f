/*
 * Runs a system definition import on a background task while driving progress state. The
 * constructor sets the goal to the number of items and subscribes to the import's events. Progress
 * and completion notifications are passed through guiFramework.Invoke before they touch
 * progressGoal or progressController.
 */
using System;
using System.Threading.Tasks;
using S4.Sync;

namespace LineArrayPlugin
{
    internal class ImportProgressRunner : IPrepare
    {
        private readonly ISystemDefinitionImport importSystemDefinitions;
        private readonly IStepper<int> progressController;
        private readonly IValueChannel<int> progressGoal;
        private readonly global::Geometry.GuiFramework guiFramework;

        public ImportProgressRunner(ISystemDefinitionImport importSystemDefinitions, IStepper<int> progressController, IValueChannel<int> progressGoal, global::Geometry.GuiFramework guiFramework)
        {
            Guard.NotNull(importSystemDefinitions, "importSystemDefinitions,");
            Guard.NotNull(progressController, "progressController");
            Guard.NotNull(progressGoal, "progressGoal");
            Guard.NotNull(guiFramework, "guiFramework");
            this.importSystemDefinitions = importSystemDefinitions;
            this.progressController = progressController;
            this.progressGoal = progressGoal;
            this.guiFramework = guiFramework;
            this.progressGoal.Current = this.importSystemDefinitions.Count;
            this.importSystemDefinitions.ProgressChanged += OnProgressChanged;
            this.importSystemDefinitions.Completed += OnCompleted;
        }

        public void RunImport()
        {
            // With nothing to import, no task starts and the progress controller is never stepped.
            if (importSystemDefinitions.Count <= 0)
            {
                return;
            }
            // Run executes on the Task while the calling thread calls StepForward and then blocks
            // in Wait. An exception from Run reaches the caller wrapped in an AggregateException.
            using (var loadTask = new Task(this.RunImportTask))
            {
                loadTask.Start();
                progressController.StepForward();
                loadTask.Wait();
            }
        }
        private void OnCompleted()
        {
            guiFramework.Invoke(StopProgress);
        }

        private void OnProgressChanged(int progress)
        {
            guiFramework.Invoke(delegate
            {
                progressGoal.Previous = progress;
            });
        }

        private void RunImportTask()
        {
            importSystemDefinitions.Run();
        }

        private void StopProgress()
        {
            // Pairs with the StepForward in RunImport.
            progressController.StepBack();
        }
    }
}
