/*
 * Loads a project file into the document, either putting it in place of the current source or
 * taking over the settings of the current workspace. The flow runs in this order: load, set vype,
 * copy settings, update the layout, attach, push a full update, clear vype, select. Nothing
 * changes when the file is null or fails to load.
 */
using System.ComponentModel.Composition;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    [Export]
    internal class ProjectChangeApplier : IVisibilityHandler
    {
        private readonly IDocumentContext context;
        private readonly UndoRedoHandler undoRedo;

        public ProjectChangeApplier(IDocumentContext context, UndoRedoHandler undoRedo)
        {
            Guard.NotNull(context);
            Guard.NotNull(undoRedo);
            this.context = context;
            this.undoRedo = undoRedo;
        }

        public void ApplyChange(ProjectFile file, bool replace)
        {
            // A null file returns before loading, and vype is not touched.
            if ((object)file == null)
            {
                return;
            }

            bool loaded;
            IWorkspaceItem item = LoadItem(file, replace, out loaded);
            // The loader reports failure through loaded; if it is false, nothing else runs.
            if (!loaded)
            {
                return;
            }

            // vype stays true through every layout and settings change below and goes back to
            // false before selection.
            undoRedo.vype = true;
            // The source-replacement path needs both replace and a current LinearArraySource
            // workspace. Any other case, including replace on another workspace type, takes the
            // else branch.
            if (replace && context.Workspace is LinearArraySource)
            {
                // The current source is read before the new workspace is made, so its settings can
                // still be copied from it.
                IAudioClip current = GetCurrentSource();
                IShapeWorkspace added = CreateWorkspace(item);
                // The settings are copied onto the new workspace before vgoc puts it into the
                // layout.
                CopySoundSourceSettings(current, (IAudioClip)added);
                AddToLayout(added);
            }
            else
            {
                // Settings are copied first and metrics second, both from the current workspace
                // into the loaded item, and only then does vgoc place it.
                CopySettings(context.Workspace, item);
                CopyMetrics(context.Workspace, item);
                context.Layout.vgoc(context.Workspace, item);
            }

            context.Attach(this, item);
            // Every change flag is sent, with the FromGUI stage.
            context.Workspace.Update(this, ChangeFlags.AllChanges, ProjectChangedStage.FromGUI);
            undoRedo.vype = false;
            context.SelectItem(this);
        }

        private void AddToLayout(IShapeWorkspace workspace)
        {
            context.Layout.vgoc(context.Workspace, workspace);
        }

        private IShapeWorkspace CreateWorkspace(IWorkspaceItem item)
        {
            return context.Layout.vgod(item as LinearArraySource);
        }

        private IAudioClip GetCurrentSource()
        {
            return (IAudioClip)(object)context.Layout.vgos(context.Workspace);
        }

        private static void CopySoundSourceSettings(IAudioClip source, IAudioClip target)
        {
            CopyOptions options = CreateCopyOptions();
            // The copy runs at once through a command built with a new CopyCommandFactory.
            CopySoundSourceSettingsCommand command = new CopySoundSourceSettingsCommand(source, target, options, new CopyCommandFactory());
            command.Execute();
        }

        /// <summary>
        /// Every flag is set, so gain, priority, placement, extent, name and all coordinate flags carry
        /// over.
        /// </summary>
        private static CopyOptions CreateCopyOptions()
        {
            CopyOptions options = new CopyOptions();
            options.CopyGain = true;
            options.CopyPriority = true;
            options.CopyPlacement = true;
            options.CopyExtent = true;
            options.CopyName = true;
            options.Coordinates.IsSoloed = true;
            options.Coordinates.IsMuted = true;
            options.Coordinates.IsArmed = true;
            options.Coordinates.IsLocked = true;
            options.Coordinates.IsPinned = true;
            options.Coordinates.IsHidden = true;
            return options;
        }

        private IWorkspaceItem LoadItem(ProjectFile file, bool replace, out bool loaded)
        {
            // The archive entry is made from the file in the same way for both modes.
            IArchiveEntry entry = SystemFileLoader.CreateSourceFor(file);
            if (!replace)
            {
                // Without replace, pwvy is cast to IPlacement for vgnz; replace passes it to vgoa
                // as it is.
                return context.Layout.vgnz(entry, (IPlacement)context.Canvas.pwvy, out loaded);
            }

            return context.Layout.vgoa(entry, context.Canvas.pwvy, out loaded);
        }

        private static void CopySettings(IWorkspaceItem source, IWorkspaceItem target)
        {
            // qkau is called on the source's settings with the target's settings.
            source.Settings.qkau(target.Settings);
        }

        public static void CopyMetrics(IWorkspaceItem source, IWorkspaceItem target)
        {
            // elof is always copied from the source.
            target.Mode.elof = source.Mode.elof;
            // eloh is copied only when the target IsDirty and elog only when it IsOpen; each other
            // case gets a zero Angle2.
            target.Mode.eloh = target.IsDirty ? source.Mode.eloh : new Angle2(0d);
            target.Mode.elog = target.IsOpen ? source.Mode.elog : new Angle2(0d);
        }
    }
}
