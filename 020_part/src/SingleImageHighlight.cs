/*
 * Gives one image for every highlight state and keeps a highlight strategy next to it. Save writes
 * the strategy as a nested object and the image as PNG bytes. Load reads both back, and keeps the
 * stream behind the decoded image open.
 */
using PropertyPath = StoreKey;
using System.Drawing;

public class SingleImageHighlight : IStateImageMap
{
	public SingleImageHighlight(Image image, IHighlightStrategy strategy)
	{
		_strategy = strategy;
		_image = image;
	}

	/// <summary>
	/// The state argument is ignored, so every state gets the same Image instance.
	/// </summary>
	public Image this[HighlightState state]
	{
        get
        {
			return _image;
        }
	}

	#region Persistence
	public ObjectId Id
	{
		get { return _id; }
	}
	private readonly ObjectId _id = new ObjectId();

	public string TypeName 
	{
		get { return Class_Id; }
	}
    public const string Class_Id = "BRASATRA.Drawing.HighlightImageDecorator";

	public ClassVersion VersionInfo
	{
		get { return DefaultVersion; }
	}
    public static readonly ClassVersion DefaultVersion = new ClassVersion(1, 0);

	/// <summary>
	/// The image is encoded to PNG in memory, and only the resulting byte array goes to the store.
	/// </summary>
	public void Save(IPropertyStore context, PropertyPath scope, SaveContext repository)
	{
		PropertySerializer.Exchange(_strategy, context, scope + _strategyScope, repository);
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		_image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
		context.SetValue(scope + _imageScope, stream.ToArray());
		stream.Dispose();
	}

	public void Load(IPropertyStore context, PropertyPath scope, LoadContext repository)
	{
		_strategy = (IHighlightStrategy)PropertySerializer.Exchange(context, scope + _strategyScope, repository);

		byte[] buffer = null;
		// A missing entry gives an empty buffer, and Image.FromStream then throws.
		context.GetValue(scope + _imageScope, ref buffer, new byte[0]);
		_stream = new System.IO.MemoryStream(buffer);
		_image = Image.FromStream(_stream);
	}
	#endregion

	/// <summary>
	/// This is kept as a field because Image.FromStream needs its stream open for the image's
	/// lifetime.
	/// </summary>
	private System.IO.MemoryStream _stream;
	private Image _image;
	private IHighlightStrategy _strategy;

	private const string _strategyScope = "_strategy";
	private const string _imageScope = "_image";
}
