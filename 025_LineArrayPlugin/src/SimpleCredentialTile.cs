/*
 * A lighter tile over the same acoustic model. It supplies the file details and color, and reads
 * view groups and action results as CredentialTile does, without building any lookup tables. It
 * never sets IsEnabled, so the tile keeps the false given by the base constructor.
 */
using System.Collections.Generic;
using System.Drawing;

namespace LineArrayPlugin
{
    internal class SimpleCredentialTile : CredentialTileBase
    {
        private readonly AcousticModel model;

        private Color color;

        public SimpleCredentialTile()
        {
        }

        public SimpleCredentialTile(IArchiveEntry entry)
            : base(entry)
        {
            if (entry.Data == null)
            {
                throw new System.InvalidOperationException();
            }

            model = SystemDefinitionRepository.GetAcousticModel(entry.Data);
        }

        public override Color Color
        {
            get
            {
                // A computed color is never Color.Empty, because FromArgb yields a non-empty
                // color, so the value is computed once and then reused.
                if (!color.IsEmpty)
                {
                    return color;
                }

                var baseColor = Color.FromArgb(model.ColorArgb);
                // Alpha is forced to 255 when any RGB bit is set; a value with zero RGB keeps its
                // stored alpha.
                color = (model.ColorArgb & 16777215) != 0
                           ? Color.FromArgb(
                               255,
                               baseColor.R,
                               baseColor.G,
                               baseColor.B)
                           : baseColor;

                return color;
            }
        }

        public override string Filename => Payload.phhm;

        public override string Extension => Payload.phho;

        public override string Path => Payload.phhq;

        public override string Author => Payload.phhn;

        public override string Version => Payload.phhp;

        public override AcousticModel Payload => model;

        public virtual IEnumerable<ActionGroup> GetViewGroups(string controlName)
        {
            var list = new List<ActionGroup>();
            var entry = model.Entries.uskh(controlName);
            for (var i = 0; i < entry.Groups.vdhk; i++)
            {
                list.Add(entry.Groups[i]);
            }

            return list;
        }

        /// <summary>
        /// Returns the entry's fdcl, found through the dtjs output of the indexed action, or an
        /// empty ActionResult when no entry matches.
        /// </summary>
        public ActionResult ReadActionResult(string controlName, string groupName, int index)
        {
            model.Entries.uskh(controlName)
                .Groups
                .uskh(groupName)
                .dogy[index]
                .dtjs(out _, out var text);
            var record = model.Entries.uskh(text);
            if (record == null)
            {
                return new ActionResult();
            }

            return record.fdcl;
        }
    }
}
