/*
 * Step runner that copies position and orientation parts from the source's owner to the target's
 * owner, as chosen by an IFlagSet. Run copies mtgl's renf, reng and renh when IsSoloed, IsMuted
 * and IsArmed are set, then handles orientation. The orientation is read from the source's mtgm as
 * Alpha, Beta and Gamma through a shared calculator and is written to the target as one whole
 * value.
 */
namespace LineArrayPlugin
{
    internal class SoundSourceSettingsCopier : IStepRunner
    {
        private readonly ISectionItem _source;
        private readonly ISectionItem _target;
        private readonly IFlagSet _settings;

        /// <summary>
        /// One calculator instance is shared by all copiers through this static field.
        /// </summary>
        private static readonly SoundSourceGeometryCalculator OrientationAdapter = new SoundSourceGeometryCalculator();

        public SoundSourceSettingsCopier(ISectionItem source, ISectionItem target, IFlagSet settings)
        {
            ValidateArguments(source, target, settings);
            _source = source;
            _target = target;
            _settings = settings;
        }

        public void Run()
        {
            ApplyX();
            ApplyY();
            ApplyZ();
            ApplyOrientation();
        }

        /// <summary>
        /// Unselected angles are written as 0, not kept from the target. For example, with only
        /// IsLocked set and a source Alpha of 30, the target gets the angles (30, 0, 0), whatever
        /// its own elevation and roll were.
        /// </summary>
        private void ApplyOrientation()
        {
            // With none of the three angle flags on, the target's mtgm is not touched at all.
            if (NoOrientationSelected())
            {
                return;
            }

            var sourceOrientation = OrientationAdapter.pssj(_source.Owner.mtgm);

            var azimuth = 0d;
            if (_settings.IsLocked)
            {
                azimuth = sourceOrientation.Alpha;
            }
            var elevation = 0d;
            if (_settings.IsPinned)
            {
                elevation = sourceOrientation.Beta;
            }
            var roll = 0d;
            if (_settings.IsHidden)
            {
                roll = sourceOrientation.Gamma;
            }
            _target.Owner.mtgm.xpco(OrientationAdapter.pssj(azimuth, elevation, roll));
        }

        private bool NoOrientationSelected()
        {
            return _settings.IsLocked == false
                   && _settings.IsPinned == false
                   && _settings.IsHidden == false;
        }

        private void ApplyZ()
        {
            if (_settings.IsArmed)
            {
                _target.Owner.mtgl.renh = _source.Owner.mtgl.renh;
            }
        }

        private void ApplyY()
        {
            if (_settings.IsMuted)
            {
                _target.Owner.mtgl.reng = _source.Owner.mtgl.reng;
            }
        }

        private void ApplyX()
        {
            if (_settings.IsSoloed)
            {
                _target.Owner.mtgl.renf = _source.Owner.mtgl.renf;
            }
        }

        /// <summary>
        /// The constructor calls this before assigning fields, so all three references are checked
        /// first.
        /// </summary>
        private static void ValidateArguments(ISectionItem source, ISectionItem target, IFlagSet settings)
        {
            Guard.NotNull(source, "source");
            Guard.NotNull(target, "target");
            Guard.NotNull(settings, "settings");
        }
    }
}
