namespace LineArrayPlugin
{
    public enum DatabaseCommandKind
    {
        Insert,
        Update,
        InsertOrUpdate,
        Remove,
    }

    /// <summary>
    /// A write the local database applies to one item (DatabaseService.Execute(command, item)).
    /// </summary>
    public class DatabaseCommand
    {
        public static readonly DatabaseCommand Insert = new DatabaseCommand(DatabaseCommandKind.Insert);
        public static readonly DatabaseCommand Update = new DatabaseCommand(DatabaseCommandKind.Update);
        public static readonly DatabaseCommand InsertOrUpdate = new DatabaseCommand(DatabaseCommandKind.InsertOrUpdate);
        public static readonly DatabaseCommand Remove = new DatabaseCommand(DatabaseCommandKind.Remove);

        public DatabaseCommand(DatabaseCommandKind kind)
        {
            Kind = kind;
        }

        public DatabaseCommandKind Kind { get; private set; }
    }

    /// <summary>
    /// Builds the database's write commands: CreateCommand and GetCurrent store an item whether
    /// or not it exists, CreateUpdateCommand rewrites a stored one, psbv and CreateRemoveCommand
    /// remove it.
    /// </summary>
    public interface IOrderService
    {
        DatabaseCommand CreateCommand();

        DatabaseCommand GetCurrent();

        DatabaseCommand CreateInsertOrUpdateCommand();

        DatabaseCommand CreateUpdateCommand();

        DatabaseCommand CreateRemoveCommand();

        DatabaseCommand psbv();
    }
}
