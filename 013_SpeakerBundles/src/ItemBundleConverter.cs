/*
 * Turns a ContentItem back into a file bundle. The item's prbn key is mapped to a DataType, and
 * the file name is read from the "filename" entry of prbv. The prbm object is cast to
 * ISystemDefinition: its Data becomes the primary file, and each Dependencies entry becomes an
 * additional file named by its key. Only GLL, SPK and DLL keys are accepted.
 */
namespace SpeakerBundles
{
    using System;
    using System.Linq;

    /// <summary>
    /// Exports a DataItem to a file bundle.
    /// </summary>
    public class ItemBundleConverter : IItemBundleConverter
    {
        public IFileBundle ConvertItem(ContentItem item)
        {
            Nullable<DataType> source_type = ToDataType(item.prbn);
            // Any other key is rejected before the item is read further, including the proprietary
            // kinds that DataType also lists.
            if ((source_type == null)) throw new Exception("Only items with DataType gll, dll or spk supported by current implementation of this class!");

            // The key is the same one MetadataKeys.FileNameKey holds and FileNameMetadataProvider
            // writes.
            if (!item.prbv.ContainsKey("filename")) throw new ArgumentException("The item must contain the filename flag, but doesnt!");

            var fileName = item.prbv["filename"];
            // A direct cast, so an object that is not an ISystemDefinition throws
            // InvalidCastException here.
            ISystemDefinition data_item = (ISystemDefinition)item.prbm;

            BundleFile primary = new BundleFile(fileName, data_item.Data);
            BundleFile[] additional = (from entry in data_item.Dependencies
                          select new BundleFile(entry.Key, entry.Value)).ToArray();

            DataType kind = source_type.Value;
            BundleFile primaryFile = primary;
            IFile[] additionalFiles = additional;

            return new FileBundle(kind, primaryFile, additionalFiles);
        }

        private static Nullable<DataType> ToDataType(DataTypeKey key)
        {
            // Only ywwn and ywwo are compared, so keys that differ in any other part still match.
            if (key.ywwn == DataTypes.Gll.ywwn && key.ywwo == DataTypes.Gll.ywwo)
            {
                return new Nullable<DataType>(DataType.Gll);
            }

            if (key.ywwn == DataTypes.Spk.ywwn && key.ywwo == DataTypes.Spk.ywwo)
            {
                return new Nullable<DataType>(DataType.Spk);
            }

            if (key.ywwn == DataTypes.Dll.ywwn && key.ywwo == DataTypes.Dll.ywwo)
            {
                return new Nullable<DataType>(DataType.Dll);
            }

            // Null marks an unsupported key; ConvertItem turns it into an exception.
            return null;
        }
    }
}
