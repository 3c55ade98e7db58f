/*
 * Adapts an IBinaryPayload to IItemView. The constructor checks its inputs, converts the payload
 * into a ProjectFile through the record writer, and reads two flags from its Properties once. The
 * display properties then read straight from that ProjectFile or the payload's file name, and
 * Refresh saves the ProjectFile through the DatabaseService.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Drawing;
    using System.Linq;

    internal class BundleItem : IItemView
    {
        private readonly ProjectFile bundle;

        private readonly IOrderService commandObjectFactory;

        private readonly DatabaseService localServer;

        private readonly IBinaryPayload genSystemBundle;

        private readonly bool isReadOnly;

        private readonly bool isVisible;

        public BundleItem(IBinaryPayload genSystemBundle, IRecordWriter itemFromGenSystemBundleFactory, IOrderService commandObjectFactory, DatabaseService localServer, IProjectInfo applicationCustomization)
        {
            Guard.NotNull(genSystemBundle, "genSystemBundle");
            Guard.NotNull(itemFromGenSystemBundleFactory, "itemFromGenSystemBundleFactory");
            Guard.NotNull(commandObjectFactory, "commandObjectFactory");
            Guard.NotNull(localServer, "localServer");
            Guard.NotNull(applicationCustomization, "applicationCustomization");

            this.genSystemBundle = genSystemBundle;
            this.localServer = localServer;
            this.commandObjectFactory = commandObjectFactory;
            bundle = itemFromGenSystemBundleFactory.BuildImportItem(genSystemBundle);

            // The property key is the customization's Version string; FlagConverter decides how
            // the stored text maps to true or false.
            isReadOnly = FlagConverter.ParseFlag(bundle.Properties[applicationCustomization.Version]);

            // True only when the value is exactly the lowercase string "true"; "True" or any other
            // text gives false, since == is an ordinal comparison.
            isVisible = bundle.Properties["FocusCompatibilityV3_1_13"] == "true";
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
        }

        /// <summary>
        /// ImportDialogController matches items by this value, so it serves as the item's
        /// identifier there.
        /// </summary>
        public string Title
        {
            get
            {
                return bundle.NameWithVersion;
            }
        }

        public string Description
        {
            get
            {
                // Returns the payload's file name rather than any text from the ProjectFile.
                return genSystemBundle.FileName;
            }
        }

        public string Caption
        {
            get
            {
                return bundle.Caption;
            }
        }

        public string Hint
        {
            get
            {
                return bundle.Manufacturer;
            }
        }

        public string Footer
        {
            get
            {
                return bundle.SoundSourceType;
            }
        }

        public Image Icon
        {
            get
            {
                // Uses the first picture; First throws if Pictures is empty.
                return bundle.Pictures.First().Image;
            }
        }

        public void Refresh()
        {
            // A new command is taken from the order service on every call and passed with the
            // bundle to Save.
            localServer.Save(commandObjectFactory.CreateCommand(), bundle);
        }
    }
}
