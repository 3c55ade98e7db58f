/// <summary>Associates a key with a mouse event kind and a found flag.</summary>
public class LookupEntry
{
	private readonly ObjectId id;
	private readonly string key;
	private readonly MouseEventKind eventKind;
	private bool found;

	/// <summary>Initializes a new instance of the LookupEntry class.</summary>
	/// <param name="key">The key of the entry.</param>
	/// <param name="eventKind">The mouse event kind of the entry.</param>
	public LookupEntry(string key, MouseEventKind eventKind)
	{
		// Each entry gets its own new ObjectId, so two entries with equal key and event kind still
		// have distinct Ids.
		this.id = new ObjectId();
		this.key = key;
		this.eventKind = eventKind;
		// Found is the only mutable state, while key, kind and Id are fixed at construction.
		this.Found = false;
	}

	/// <summary>Gets the identifier of the entry.</summary>
	public ObjectId Id
	{
		get { return this.id; }
	}

	/// <summary>Gets the key of the entry.</summary>
	public string Key { get { return this.key; } }

	/// <summary>Gets the mouse event kind of the entry.</summary>
	public MouseEventKind EventKind { get { return this.eventKind; } }

	/// <summary>Gets or sets whether the entry was found.</summary>
	public bool Found
	{
		get { return this.found; }
		set { this.found = value; }
	}
}
