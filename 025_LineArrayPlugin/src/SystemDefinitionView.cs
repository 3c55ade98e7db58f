/*
 * Wraps one archive entry's acoustic-model data as a library tile. The constructor parses the spec
 * from the entry, builds at most one of three source objects chosen by Kind, and records the
 * enabled credential. Payload returns the spec of whichever object was built, Color is derived
 * from that spec and cached, and the three Get methods hand out the built object's definition. The
 * file-metadata properties all return empty strings.
 */
using System;
using BRASATRA.Focus.Model;
using S4.SoundSources;
using System.Drawing;
using S4.Core;

namespace LineArrayPlugin
{
    partial class SystemDefinitionView : CredentialTileBase, IStyleProvider, ISystemInfo
    {
        public SystemDefinitionView(ILibrary library, IArchiveEntry entry) : base(entry)
        {
            _library = library;
            // Rejects an entry without data before parsing, so a constructed view always has a
            // spec.
            if (entry.Data == null)
                throw new InvalidOperationException();
            SystemSpec spec = SystemDefinitionRepository.GetAcousticModel(entry.Data);
            SystemBuilder builder = new SystemBuilder();
            // Only the field matching Kind is assigned, and the other two stay null.
            switch (Kind)
            {
                case SystemDefinitionType.Loudspeaker:
                    _loudspeaker = builder.BuildLoudspeaker(spec);
                    break;
                case SystemDefinitionType.Cluster:
                    _cluster = builder.BuildCluster(spec);
                    break;
                case SystemDefinitionType.Linearray:
                    _linearray = builder.BuildLinearray(spec);
                    break;
            }
            IsEnabled = spec.HasCredential(ChannelMode.CredentialFlag.Enabled);
        }
        public S4.SoundSources.ILibrary Library => _library;

        internal S4.SoundSources.ILibrary OwnerLibrary => _library;

        public override System.Drawing.Color Color
        {
            get
            {
                // An empty color means it has not been computed yet, so later calls reuse the
                // cached value.
                if (!_color.IsEmpty)
                    return _color;
                Color argbColor = System.Drawing.Color.FromArgb(Payload.ColorArgb);
                // Alpha is forced to 255, so ARGB 0x80FF0000 becomes opaque red (255, 255, 0, 0).
                _color = Color.FromArgb(255, argbColor.R, argbColor.G, argbColor.B);
                return _color;
            }
        }
        public override string Filename
        {
            get
            {
                return "";
            }
        }
        public override string Extension
        {
            get
            {
                return "";
            }
        }
        public override string Path
        {
            get
            {
                return "";
            }
        }
        public override string Author
        {
            get
            {
                return "";
            }
        }
        public override string Version
        {
            get
            {
                return "";
            }
        }
        public override SystemSpec Payload
        {
            get
            {
                switch (Kind)
                {
                    case SystemDefinitionType.Loudspeaker:
                        return _loudspeaker.Spec;
                    case SystemDefinitionType.Cluster:
                        return _cluster.Spec;
                    case SystemDefinitionType.Linearray:
                        return _linearray.Spec;
                }
                // Reached only when Kind is none of the three handled types.
                return null;
            }
        }
        public LoudspeakerDefinition GetPen()
        {
            // Yields null unless Kind was Loudspeaker when the view was constructed.
            return _loudspeaker?.GetDefinition();
        }
        public ClusterDefinition GetBrush()
        {
            return _cluster?.GetDefinition();
        }
        public LinearrayDefinition GetFont()
        {
            return _linearray?.GetDefinition();
        }
    }
}
