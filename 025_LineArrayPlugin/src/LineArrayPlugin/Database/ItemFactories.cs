namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;

    /// <summary>
    /// Builds database items. CreateItem carries over an existing item's values (DataTypeSync);
    /// Create makes a new one at import (ImportItemBuilder), its creation and change dates now.
    /// </summary>
    public interface IServiceTwentyFour
    {
        ProjectFile CreateItem(string id, object payload, string name, string description, IWorkflowContext dataType, string author, DateTime createdAt, DateTime modifiedAt, IDictionary<string, string> fields, IEnumerable<string> tags, IEnumerable<ProjectAttachment> images);

        ProjectFile Create(string id, object payload, string name, string author, IWorkflowContext dataType, string version, string description, IEnumerable<string> tags, IDictionary<string, string> fields, IEnumerable<ProjectAttachment> images, IEnumerable<ChecksumRecord> checksums);
    }

    /// <summary>
    /// Builds the images and checksums stored with database items.
    /// </summary>
    public interface IServiceTwentyFive
    {
        ProjectAttachment CreateImage(byte[] data, ImageFormat format, string name, string description);

        ChecksumRecord Create(string path, long size, string name, string value);
    }
}
