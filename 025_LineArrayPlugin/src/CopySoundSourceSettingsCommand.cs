/*
 * Copies selected settings from one clip to another. The constructor checks each argument with
 * Guard and then asks the factory, once, for a step runner over the same source and target with
 * the options' Coordinates flag set. Execute copies each property whose CopyOptions switch is on
 * and finishes by running that step. A switch that is off leaves the target's value untouched.
 */
namespace LineArrayPlugin
{
    internal class CopySoundSourceSettingsCommand
    {
        private readonly IAudioClip _source;
        private readonly IAudioClip _target;
        private readonly CopyOptions _settings;
        private readonly IStepRunner _copySoundSourceSettingsCommand;

        public CopySoundSourceSettingsCommand(IAudioClip source, IAudioClip target, CopyOptions settings, IStepFactory copySoundSourceSettingsCommandFactory)
        {
            ValidateArguments(source, target, settings, copySoundSourceSettingsCommandFactory);

            _source = source;
            _target = target;
            _settings = settings;
            // The step runner is built here, once per command, and Execute reuses it on every
            // call.
            _copySoundSourceSettingsCommand = copySoundSourceSettingsCommandFactory.Create(source, target, settings.Coordinates);
        }

        /// <summary>
        /// Order: IsMuted (CopyPriority), nybg (CopyName), Index (CopyGain), Pitch (CopyExtent) and
        /// Gain (CopyPlacement) are copied first, each only when its switch is on. The coordinate
        /// step always runs last, whatever the switches say.
        /// </summary>
        public void Execute()
        {
            ApplyPriority();
            ApplyName();
            ApplyGain();
            ApplyExtent();
            ApplyPlacement();
            RunCoordinatesCommand();
        }

        private void RunCoordinatesCommand()
        {
            _copySoundSourceSettingsCommand.Run();
        }

        private void ApplyPriority()
        {
            if (_settings.CopyPriority)
            {
                _target.IsMuted = _source.IsMuted;
            }
        }

        private void ApplyExtent()
        {
            if (_settings.CopyExtent)
            {
                _target.Pitch = _source.Pitch;
            }
        }

        private void ApplyPlacement()
        {
            if (_settings.CopyPlacement)
            {
                _target.Gain = _source.Gain;
            }
        }

        private void ApplyGain()
        {
            if (_settings.CopyGain)
            {
                _target.Index = _source.Index;
            }
        }

        private void ApplyName()
        {
            if (_settings.CopyName)
            {
                _target.nybg = _source.nybg;
            }
        }

        /// <summary>
        /// Arguments are checked before the factory is used, so Create is only reached after all
        /// four have passed Guard.
        /// </summary>
        private static void ValidateArguments(IAudioClip source, IAudioClip target, CopyOptions settings, IStepFactory copySoundSourceSettingsCommandFactory)
        {
            Guard.NotNull(source, "source");
            Guard.NotNull(target, "target");
            Guard.NotNull(settings, "settings");
            Guard.NotNull(copySoundSourceSettingsCommandFactory, "copySoundSourceSettingsCommandFactory");
        }
    }
}
