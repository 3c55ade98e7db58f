/*
 * Turns a ProjectFile into an IArchiveEntry and caches the result by the item's Id. Snapshot
 * validates the item and then returns the cached entry or builds a new one. A new entry is made
 * from four parts: the data and internal files of item.prbm cast to AppHost.tgmj, the type named
 * by the soundSourceType flag, a copy of the first image, and the filename, name, author, version,
 * creation time and Id of the item. The internal files are added as attributes, and the entry is
 * cached only after all of that succeeds.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.IO.Abstractions;
using BRASATRA.Focus.Model;
using BRASATRA.Focus.GUI.WinForms;
using hrek = LineArrayPlugin.ProjectAttachment;

namespace LineArrayPlugin
{
    /// <summary>
    /// Turns stored project items into system definitions cached by Id. The constructor sets the
    /// static SystemFileLoader.Backend and Dispose clears it, so only one converter should be live
    /// at a time.
    /// </summary>
    internal class SystemDefinitionConverter : ISnapshotFactory, IDisposable
    {
        private readonly KeyedCache<string, IArchiveEntry> _systemDefinitions;

        public SystemDefinitionConverter()
        {
            _systemDefinitions = new KeyedCache<string, IArchiveEntry>();
            SystemFileLoader.Backend = this;
        }

        public IArchiveEntry Snapshot(ProjectFile item)
        {
            // Validation runs before the cache lookup, so a null item, or one lacking prbm,
            // Version or prbv, throws even when its Id is already cached.
            ValidateItem(item);

            // A hit returns the cached instance, so repeated calls with the same Id share one
            // object.
            var cacheResult = _systemDefinitions.hqrz(item.Id);
            if (cacheResult.mypj)
            {
                return cacheResult.mypi;
            }

            // create a new SystemDefinition and insert it into the cache
            return CreateSystemDefinition(item);
        }

        public void Dispose()
        {
            SystemFileLoader.Backend = null;
        }

        private IArchiveEntry CreateSystemDefinition(ProjectFile item)
        {
            // Unchecked cast: prbm must be an AppHost.tgmj, or an InvalidCastException is thrown
            // before anything is created or cached.
            var tags = (AppHost.tgmj)item.prbm;

            var data = tags.scao;

            var internalFiles = tags.scap;

            // The type is checked before the bitmap is created, so an unknown type throws without
            // leaving a Bitmap behind.
            BRASATRA.Focus.Model.SystemDefinitionType systemDefinitionType = GetSystemDefinitionType(item);

            // The preview is a new Bitmap copied from the first image's Image. First() throws
            // InvalidOperationException when Images is empty.
            var previewImage = new System.Drawing.Bitmap(GetPreviewImage(item).Image);

            try
            {
                // Version is parsed with the invariant culture, so "1.5" reads as 1.5 whatever the
                // user's locale.
                IArchiveEntry sd = new SystemDefinitionFile(
                    item.prbv["filename"],
                    item.Name,
                    item.Author,
                    double.Parse(item.Version, CultureInfo.InvariantCulture),
                    item.CreatedAt,
                    previewImage,
                    string.Empty,
                    systemDefinitionType,
                    data,
                    item.Id
                );

                // Each internal file becomes an attribute under its own key.
                foreach (var internalFile in internalFiles)
                {
                    sd.Attributes.Add(internalFile.Key, internalFile.Value);
                }

                // The entry is cached only after every attribute is added. A failure leaves this
                // Id uncached, so a later call tries again.
                _systemDefinitions.hqry(item.Id, sd);

                return sd;
            }
            catch
            {
                previewImage.Dispose();
                throw;
            }
        }

        private static hrek GetPreviewImage(ProjectFile item)
        {
            return item.Images.First();
        }

        private static BRASATRA.Focus.Model.SystemDefinitionType GetSystemDefinitionType(ProjectFile item)
        {
            var systemDefinitionType = SystemTypeMapper.ParseType(item.prbv["soundSourceType"]);
            // An Unknown result from ParseType is turned into an ArgumentException, so a converted
            // entry always has a known type.
            if (systemDefinitionType == BRASATRA.Focus.Model.SystemDefinitionType.Unknown)
                throw new ArgumentException("The item needs a tag declaring the type of the system definition to be converted to a valid system definition.");

            return systemDefinitionType;
        }

        private static void ValidateItem(ProjectFile item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.prbm == null)
            {
                throw new ArgumentException("An item without data can not be converted to a valid system definition.");
            }
            if (item.Version == null)
            {
                throw new ArgumentNullException("item.Version");
            }
            if (item.prbv == null)
            {
                throw new ArgumentNullException("item.Flags");
            }
        }
    }
}
