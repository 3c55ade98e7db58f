/*
 * Finds the plug-in metadata file among the supplied files, decodes it as UTF-8, parses it and
 * validates it against the schema held in the PluginMetadata resource. A missing file gives an
 * OptionalValue converted from a null XDocument. Parse and schema failures are rethrown as
 * System.Exception naming the file, with the original exception as the inner exception.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Resources = BRASATRA.Focus.Properties.Resources;

namespace LineArrayPlugin
{
    internal static class MetadataParser
    {
        internal static OptionalValue<XDocument> ParseMetadataDocument (this System.Collections.Generic.IEnumerable<PluginFile> files)
        {
            // Either name qualifies; SingleOrDefault throws InvalidOperationException when more
            // than one file matches, for example when both names are present.
            PluginFile document = files.SingleOrDefault((PluginFile file) => file.Name == "config.xml" || file.Name == "plug-in_specification.xml");
            if (document == null)
            {
                return (XDocument)null;
            }
            string @string = Encoding.UTF8.GetString(document.Content);
            XDocument result;
            try
            {
                result = XDocument.Parse(@string);
                MetadataParser.ValidateAgainstSchema(result);
            }
            catch (XmlException ex)
            {
                throw new System.Exception("Metadata document (" + document.Name + ") is not well-formed.", ex);
            }
            catch (XmlSchemaValidationException ex2)
            {
                throw new System.Exception("Metadata document (" + document.Name + ") does not comply with the XML schema.", ex2);
            }
            return result;
        }

        private static void ValidateAgainstSchema (XDocument document)
        {
            System.Xml.Schema.XmlSchemaSet xmlSchemaSet = new System.Xml.Schema.XmlSchemaSet();
            using (System.IO.StringReader stringReader = new System.IO.StringReader(Resources.PluginMetadata))
            {
                // Events raised while reading the schema itself go to a handler that ignores them.
                xmlSchemaSet.Add(System.Xml.Schema.XmlSchema.Read(stringReader, EmptyActions.Ignore<object, System.Xml.Schema.ValidationEventArgs>));
            }
            xmlSchemaSet.Compile();
            // The handler throws on every event, warnings included, so validation stops at the
            // first one; the schema set is rebuilt and compiled on each call.
            document.Validate(xmlSchemaSet, (object sender, System.Xml.Schema.ValidationEventArgs args) => { throw new System.Xml.Schema.XmlSchemaValidationException(args.Message, args.Exception); });
        }
    }
}
