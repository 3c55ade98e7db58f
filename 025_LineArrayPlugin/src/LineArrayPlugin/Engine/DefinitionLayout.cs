using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LineArrayPlugin
{
    /// <summary>
    /// A definition's boxes as it now places them (Elements, also Boxes): the elements the source's
    /// rigging handed it, else the definition's own; and the frame they hang from (ElementType),
    /// as the source group's stream written into the definition names it.
    /// </summary>
    internal class DefinitionLayout
    {
        private readonly PathState state;

        public DefinitionLayout(PathState state, PatchFactory model)
        {
            this.state = state;
            IList<ArrayElement> placed = state.GetObjects<ArrayElement>();
            Elements = placed.Count > 0 ? placed : model.Elements;
        }

        public IList<ArrayElement> Elements { get; }

        public IList<ArrayElement> Boxes => Elements;

        public int ElementCount => Elements.Count;

        public LayoutElementType ElementType => new LayoutElementType(new ArrayType(ReadProfile()));

        /// <summary>The frame's key from the stream's "profile" line ("" when there is none).</summary>
        private string ReadProfile()
        {
            if (state.Data == null)
            {
                return "";
            }

            using (var reader = new StringReader(Encoding.UTF8.GetString(state.Data).TrimStart('\uFEFF')))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("profile\t"))
                    {
                        return line.Substring("profile\t".Length);
                    }
                }
            }

            return "";
        }
    }

    /// <summary>The kind of a layout's elements: the frame they hang from (Kind).</summary>
    internal class LayoutElementType
    {
        public LayoutElementType(ArrayType kind)
        {
            Kind = kind;
        }

        public ArrayType Kind { get; }
    }
}
