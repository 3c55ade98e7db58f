namespace LoadSave
{
    /// <summary>
    /// 017's name for the key a saved object's entries sit under (uuid + "Name" is the key of one
    /// entry). A new one also carries the identity its object is saved with.
    /// </summary>
    public class UUId : StoreKey
    {
        private readonly ObjectIdentity identity;

        public UUId(StoreKey key)
            : base(key == null ? null : key.Path)
        {
        }

        private UUId(ObjectIdentity identity)
            : base(identity.ToString())
        {
            this.identity = identity;
        }

        public static UUId New()
        {
            return new UUId(new ObjectIdentity());
        }

        /// <summary>Null for a key read back from a store.</summary>
        public ObjectIdentity Identity => identity;
    }
}
