namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;

    /// <summary>
    /// The database's write commands as IOrderService names them.
    /// </summary>
    public class OrderService : IOrderService
    {
        public DatabaseCommand CreateCommand()
        {
            return DatabaseCommand.InsertOrUpdate;
        }

        public DatabaseCommand GetCurrent()
        {
            return DatabaseCommand.InsertOrUpdate;
        }

        public DatabaseCommand CreateInsertOrUpdateCommand()
        {
            return DatabaseCommand.InsertOrUpdate;
        }

        public DatabaseCommand CreateUpdateCommand()
        {
            return DatabaseCommand.Update;
        }

        public DatabaseCommand CreateRemoveCommand()
        {
            return DatabaseCommand.Remove;
        }

        public DatabaseCommand psbv()
        {
            return DatabaseCommand.Remove;
        }
    }

    /// <summary>
    /// Builds database items. An item carried over (CreateItem) keeps no version or checksums of
    /// its own, as none are handed in; a new one (Create) is created and changed now.
    /// </summary>
    public class ServiceTwentyFourImpl : IServiceTwentyFour
    {
        public ProjectFile CreateItem(string id, object payload, string name, string description, IWorkflowContext dataType, string author, DateTime createdAt, DateTime modifiedAt, IDictionary<string, string> fields, IEnumerable<string> tags, IEnumerable<ProjectAttachment> images)
        {
            return new ProjectFile(id, payload, name, description, dataType, author, null, createdAt, modifiedAt, fields, tags, images, null);
        }

        public ProjectFile Create(string id, object payload, string name, string author, IWorkflowContext dataType, string version, string description, IEnumerable<string> tags, IDictionary<string, string> fields, IEnumerable<ProjectAttachment> images, IEnumerable<ChecksumRecord> checksums)
        {
            DateTime now = DateTime.Now;
            var item = new ProjectFile(id, payload, name, description, dataType, author, version, now, now, fields, tags, images, checksums);
            AddBanner(item);
            return item;
        }

        /// <summary>
        /// A new system definition that comes without images gets the definition's banner (021's
        /// BannerProvider): the 468x60 picture the import dialog and the program show for it.
        /// </summary>
        private static void AddBanner(ProjectFile item)
        {
            var content = item.Payload as AppHost.tgmj;
            if (content == null || item.Images.Count > 0)
            {
                return;
            }
            var system = new S4Fs.Adapters.GllReader().ReadGll(content.scao);
            if (system.mypk)
            {
                return;
            }
            foreach (var banner in new S4Fs.Adapters.BannerProvider().GetBanners(system.mypi))
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    banner.Image.Save(stream, banner.Format);
                    item.Images.Add(new ProjectAttachment(stream.ToArray(), banner.Format.ToString(), banner.Name, string.Join(" ", banner.Tags)));
                }
            }
        }
    }

    /// <summary>
    /// Builds the images (format stored by name, e.g. "Png") and checksums of database items.
    /// </summary>
    public class ServiceTwentyFiveImpl : IServiceTwentyFive
    {
        public ProjectAttachment CreateImage(byte[] data, ImageFormat format, string name, string description)
        {
            return new ProjectAttachment(data, format.ToString(), name, description);
        }

        public ChecksumRecord Create(string path, long size, string name, string value)
        {
            return new ChecksumRecord(path, size, name, value);
        }
    }
}
