/*
 * Provides in-memory binary serialization, lists of serializable entities, line-based reading of
 * comma-separated key files, and string-level path helpers. Entity lists write themselves through
 * BinaryStreamBase as a block: SizeBlockWriter writes a placeholder Int32, the list writes two
 * zero Int16 fields, a count and each item, and the placeholder is then overwritten with the
 * block's byte length. EntityList.Deserialize reads that layout back through IAtmosphereReader and
 * jumps to the block end. The key readers tokenize one line at a time into a reused TokenizedLine,
 * skipping blank lines and lines whose first token starts with ';' while they look for a key.
 * PathUtil works on path strings, accepting both directory separator characters, and touches the
 * file system only in its file read, write and existence helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Every value lives in one MemoryStream, and reads and writes share its single position. Numbers
/// use BitConverter, so they are in the machine's byte order.
/// </summary>
public class BinaryBuffer : BinaryStreamBase, IAtmosphereReader {

	/// <summary>
	/// Used only by WriteString and ReadString; the fixed and plain ASCII methods always use their
	/// own ASCII encoder.
	/// </summary>
	private Encoding textEncoding = new System.Text.ASCIIEncoding();

	private MemoryStream buffer = new MemoryStream();

	public BinaryBuffer() {
	}

	public BinaryBuffer(bool useUtf8) {
		if (useUtf8) {
			textEncoding = new System.Text.UTF8Encoding();
		}
	}

	public BinaryBuffer(Encoding encoding) {
		if (encoding == null) {
			throw (new ArgumentNullException("encoding"));
		}
		textEncoding = encoding;
	}

	public byte[] GetContents() {
		return (buffer.ToArray());
	}

	public void SetContents(byte[] data) {
		// Replaces the stream, so the position restarts at 0 and earlier contents are dropped.
		buffer = new MemoryStream(data);
	}

	public long GetPosition() {
		return (buffer.Position);
	}

	public void SetPosition(long position) {
		buffer.Position = (position);
	}

	public void WriteByte(byte value) {
		buffer.WriteByte(value);
	}

	public void WriteInt16(short value) {
		byte[] bytes = (BitConverter.GetBytes(value));
		buffer.Write(bytes, 0, bytes.Length);
	}

	public void WriteInt32(int value) {
		byte[] bytes = (BitConverter.GetBytes(value));
		buffer.Write(bytes, 0, bytes.Length);
	}

	public void WriteInt64(long value) {
		byte[] bytes = (BitConverter.GetBytes(value));
		buffer.Write(bytes, 0, bytes.Length);
	}

	public void WriteSingle(float value) {
		byte[] bytes = (BitConverter.GetBytes(value));
		buffer.Write(bytes, 0, bytes.Length);
	}

	public void WriteDouble(double value) {
		byte[] bytes = (BitConverter.GetBytes(value));
		buffer.Write(bytes, 0, bytes.Length);
	}

	public void lcbw(double value) { WriteDouble(value); }

	public void WriteString(string text) {
		// The prefix counts encoded bytes, not characters: with UTF-8, "é" gives a length of 2.
		byte[] textBytes = (textEncoding.GetBytes(text));

		// The byte count is cast to short, so ReadString can only recover strings of up to 32767
		// encoded bytes.
		byte[] lengthBytes = (BitConverter.GetBytes((short)(textBytes.Length)));
		buffer.Write(lengthBytes, 0, lengthBytes.Length);

		buffer.Write(textBytes, 0, textBytes.Length);
	}

	public void WriteAsciiString(string text) {
		ASCIIEncoding ascii = (new System.Text.ASCIIEncoding());

		byte[] bytes = (ascii.GetBytes(text));
		buffer.Write(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Output is always exactly length bytes, because ASCII encodes one byte per character. For
	/// example, ("AB", 4) writes "AB  " and ("ABCDE", 4) writes "ABCD"; null writes four spaces.
	/// </summary>
	public void WriteFixedAscii(string text, int length) {
		if (text == null) {
			text = (new string(' ', length));
		}
		else {
			text = ((text.Length > length) ? text.Substring(0, length) : text.PadRight(length));
		}

		ASCIIEncoding ascii = (new System.Text.ASCIIEncoding());
		byte[] bytes = (ascii.GetBytes(text));
		buffer.Write(bytes, 0, bytes.Length);
	}

	public byte ReadByte() {
		// MemoryStream.ReadByte returns -1 at the end of the data, and this cast turns that into
		// 255.
		return ((byte)(buffer.ReadByte()));
	}

	public byte[] ReadBytes(int count) {
		byte[] bytes = new byte[count];
		buffer.Read(bytes, 0, count);
		return (bytes);
	}

	public short ReadInt16() {
		byte[] bytes = new byte[2];
		buffer.Read(bytes, 0, 2);

		return (BitConverter.ToInt16(bytes, 0));
	}

	public short[] ReadInt16Array(int count) {
		short[] values = new short[count];

		// The BinaryReader reads from the same stream, so the shared position moves forward by 2 *
		// count bytes.
		BinaryReader reader = (new BinaryReader(buffer));
		for (int i = 0; i < count; i++) {
			values[i] = (reader.ReadInt16());
		}
		return (values);
	}

	public int ReadInt32() {
		byte[] bytes = new byte[4];
		buffer.Read(bytes, 0, 4);

		return (BitConverter.ToInt32(bytes, 0));
	}

	public long ReadInt64() {
		byte[] bytes = new byte[8];
		buffer.Read(bytes, 0, 8);

		return (BitConverter.ToInt64(bytes, 0));
	}

	public float ReadSingle() {
		byte[] bytes = new byte[4];
		buffer.Read(bytes, 0, 4);

		return (BitConverter.ToSingle(bytes, 0));
	}

	public double ReadDouble() {
		byte[] bytes = new byte[8];
		buffer.Read(bytes, 0, 8);

		return (BitConverter.ToDouble(bytes, 0));
	}

	public double qxwt() { return ReadDouble(); }

	public string ReadString() {
		// Matches WriteString's layout: an Int16 byte count, then that many bytes decoded with the
		// same textEncoding.
		short length = ReadInt16();

		byte[] bytes = new byte[length];
		buffer.Read(bytes, 0, length);

		return (textEncoding.GetString(bytes));
	}

	/// <summary>
	/// Padding written by WriteFixedAscii is returned as is; no trailing spaces are trimmed.
	/// </summary>
	public string ReadFixedAscii(short length) {
		byte[] bytes = new byte[length];
		ASCIIEncoding ascii = (new System.Text.ASCIIEncoding());

		buffer.Read(bytes, 0, length);

		return (ascii.GetString(bytes));
	}

}

/// <summary>
/// Each instance tracks one block start, so nested blocks need a separate instance each, and
/// BeginSizeBlock must come before EndSizeBlock.
/// </summary>
public class SizeBlockWriter {

	private long blockStart;

	private BinaryStreamBase stream;

	private SizeBlockWriter() {
	}

	public SizeBlockWriter(BinaryStreamBase target) {
		stream = target;
	}

	public void BeginSizeBlock() {
		blockStart = (stream.GetPosition());
		// Reserves four bytes at the block start; the value written here is only a placeholder
		// until EndSizeBlock overwrites it.
		stream.WriteInt32((int)(blockStart));
	}

	public void EndSizeBlock() {
		long end = (stream.GetPosition());
		stream.SetPosition(blockStart);
		// The size counts from the start of the placeholder, so it includes the four size bytes
		// themselves. An empty EntityList block is 4 + 2 + 2 + 4 = 12 bytes.
		stream.WriteInt32((int)(end - blockStart));
		// Returns to the end so that later writes follow the block instead of overwriting it.
		stream.SetPosition(end);
	}

}

/// <summary>
/// Items are held in an untyped ArrayList; the typed indexer and Add keep it to T values, and each
/// item serializes itself inside this list's size block.
/// </summary>
public class EntityList<T>: ISerialEntity, IEntityContainer, ICountable, ICopyable, IEntityCollection 
	where T: ISerialEntity, new() {

	protected EntityList<T> Duplicate() {
		EntityList<T> copy = new EntityList<T>();
		CopyItemsTo(copy);
		return (copy);
	}

	protected void CopyItemsTo(EntityList<T> target) {
		for (int i = 0; i < items.Count; i++) {
			// Each item makes its own copy through Clone, so the copy's contents depend on each
			// item's Clone.
			target.Add((T)((ISerialEntity)items[i]).Clone());
		}
	}

	public int Add(T item) {
		return (items.Add(item));
	}

	public void RemoveAt(int index) {
		items.RemoveAt(index);
	}

	public int Count {
		get { return (items.Count); }
	}

	protected ArrayList Items {
		get { return (items); }
		set { items = value; }
	}

	public void Clear() {
		items.Clear();
	}

	public T this[int iIndex] {
		get { return ((T)items[iIndex]); }
		set { items[iIndex] = (T)(value); }
	}

	ISerialEntity IEntityCollection.this[int iIndex] {
		get { return ((ISerialEntity)items[iIndex]); }
		set { items[iIndex] = (ISerialEntity)(value); }
	}

	public int Deserialize(IAtmosphereReader reader) {
		// The start is kept so the reader can jump to start + blockSize at the end, past any data
		// this code did not consume.
		long start = reader.GetPosition();
		int blockSize = reader.ReadInt32();

		// A size of zero or less is rejected before anything else is read.
		if (blockSize <= 0)
			return -1;

		short reserved = reader.ReadInt16();
		// Serialize always writes 0 here, and any other value makes the block fail with -1.
		if (reserved != 0)
			return -1;

		short version = reader.ReadInt16();
		// A negative version keeps the current items and skips the whole block using its size.
		if (version >= 0) {
			int itemCount = reader.ReadInt32();

			items.Clear();
			for (int i = 0; i < itemCount; i++) {
				// Each item is added first and then filled, so if an item fails, the items read up
				// to and including it stay in the list.
				Add(new T());
				if (((ISerialEntity)items[i]).Deserialize(reader) != 0)
					return -1;
			}
		}

		// Skips any trailing bytes in the block. For a 12-byte empty block starting at 100, the
		// reader ends at 112.
		reader.SetPosition(start + blockSize);
		return 0;
	}

	public void Serialize(BinaryStreamBase writer) {
		SizeBlockWriter sizeBlock = new SizeBlockWriter(writer);
		sizeBlock.BeginSizeBlock();
		writer.WriteInt16(0);
		writer.WriteInt16(0);
		writer.WriteInt32(items.Count);
		// Items are written in index order right after the count, which is the order Deserialize
		// reads them back in.
		for (int i = 0; i < items.Count; i++) {
			((ISerialEntity)items[i]).Serialize(writer);
		}

		sizeBlock.EndSizeBlock();
	}

	object ICopyable.Clone() {
		return (Duplicate());
	}

	private ArrayList items = (new ArrayList());

}

/// <summary>
/// Adds name lookups over the base list's items; names are compared with ordinal string equality,
/// and the first match wins.
/// </summary>
public class NamedEntityList<T>: EntityList<T>, ISerialEntity, IEntityContainer, ICountable, ICopyable, INamedCollection, IEntityCollection 
	where T: INamedEntity, new() {

	INamedEntity INamedCollection.this[int iIndex] {
		get { return ((INamedEntity)Items[iIndex]); }
		set { Items[iIndex] = (INamedEntity)(value); }
	}

	public T FindByName(string name) {
		int index = IndexOfName(name);
		if (index < 0) {
			// For a reference type T this is null, so callers must check the result.
			return (default(T));
		}
		return ((T)Items[index]);
	}

	public int IndexOfName(string name) {
		for (int i = 0; i < Items.Count; i++) {
			// Only the first of several items sharing a name can be found through this lookup.
			if (((INamed)Items[i]).Name == name) {
				return (i);
			}
		}
		return (-1);
	}

	public string MakeUniqueName(string name) {
		string baseName;
		long number;
		StringHelper.SplitTrailingNumber(name, out baseName, out number);
		// The number always goes up by one first, so the result never equals the split input. If
		// the split gives "Item" and 3, the first candidate tried is "Item4".
		number++;

		for (long candidateNumber = number; candidateNumber < Int64.MaxValue; candidateNumber++) {
			string candidate = baseName + candidateNumber.ToString();
			if (IndexOfName(candidate) < 0) {
				return (candidate);
			}
		}
		// Reached only if every number up to Int64.MaxValue is already in use.
		return ("");
	}

	public NameStatus GetNameStatus(string name) {
		// Emptiness is checked first, so an empty name reports Empty even if an item has an empty
		// name.
		if (name == "")
			return (NameStatus.Empty);
		if (IndexOfName(name) >= 0) {
			return (NameStatus.Exists);
		}
		return (NameStatus.Available);
	}

}

/// <summary>
/// Gives the same ArrayList storage and access as EntityList without serialization or cloning;
/// subclasses copy items through CopyItemsInto.
/// </summary>
public abstract class AbstractEntityList<T> : IEntityCollection where T: ISerialEntity {

	protected void CopyItemsInto(AbstractEntityList<T> target) {
		for (int i = 0; i < items.Count; i++) {
			target.Add((T)((ISerialEntity)items[i]).Clone());
		}
	}

	public int Add(T item) {
		return (items.Add(item));
	}

	public void RemoveAt(int index) {
		items.RemoveAt(index);
	}

	public int Count {
		get { return (items.Count); }
	}

	protected ArrayList Items {
		get { return (items); }
		set { items = value; }
	}

	public void Clear() {
		items.Clear();
	}

	public T this[int iIndex] {
		get { return ((T)items[iIndex]); }
		set { items[iIndex] = (T)(value); }
	}

	ISerialEntity IEntityCollection.this[int iIndex] {
		get { return ((ISerialEntity)items[iIndex]); }
		set { items[iIndex] = (ISerialEntity)(value); }
	}

	private ArrayList items = (new ArrayList());

}

public class KeyedFileReader: LineReader {

	public KeyedFileReader(string fileName) {
		OpenFile(fileName);
	}

	/// <summary>
	/// Uses a reader the caller already opened, and counts lines from 0 again.
	/// </summary>
	public KeyedFileReader(System.IO.StreamReader reader) {
		Reader = reader;
		SetLineNumber(0);
	}

	/// <summary>
	/// keys and minItemCounts are parallel arrays. Returns the index of the first key that matches
	/// the first non-blank, non-';' line, or -1 with a message. The item count includes the key
	/// token itself.
	/// </summary>
	public int SeekKeyAmong(string[] keys, int[] minItemCounts, out string message) {
		int result = -1;
		message = "";

		while (true) {
			// At the end of input, the message lists every expected key, one per line.
			if (ReadNextLine() == false) {
				if (keys.Length == 1)
					message = "Expecting key <" + keys[0] + ">";
				else {
					message = "Expecting one of the following keys: ";
					for (int i = 0; i < keys.Length; i++) {
						message = message + "\n <" + keys[i] + ">";
					}
				}

				break;
			}

			// Lines with no tokens are skipped, and so is an empty or all-whitespace line.
			if (CurrentLine.GetTokenCount() > 0) {
				int found = -1;
				for (int i = 0; i < keys.Length; i++) {
					// Quotes are stripped before the exact comparison, so "Name" and Name both
					// match the key Name.
					if (CurrentLine.GetUnquotedToken(1) == keys[i]) {
						found = i;
						break;
					}
				}

				if (found >= 0) {
					if (CurrentLine.GetTokenCount() >= minItemCounts[found])
						result = found;
					else {
						// A matched key with too few items stops the search at that line with this
						// message.
						message = "Bad number of items for key <" + keys[found] + ">, expected: " + minItemCounts[found] + " items";
					}

					break;
				}
				else {
					// A first token starting with ';' marks a line that is skipped. Any other line
					// that is not a key ends the search at that line.
					if (!((String.Copy(CurrentLine.GetUnquotedToken(1)).Trim().
						StartsWith(";")))) {
						break;
					}
				}
			}
		}

		// Only the unmatched-line case reaches here with an empty message; it gets the same list
		// of expected keys.
		if (result < 0 && message == "") {
			if (keys.Length == 1)
				message = "Expecting key <" + keys[0] + ">";
			else {
				message = "Expecting one of the following keys: ";
				for (int i = 0; i < keys.Length; i++) {
					message = message + "\n <" + keys[i] + ">";
				}
			}
		}

		return (result);
	}

	public bool SeekKey(string key, int minItemCount, out string message) {
		string[] keys = { key };
		int[] minItemCounts = { minItemCount };
		int result = SeekKeyAmong(keys, minItemCounts, out message);
		// The only key has index 0, so 0 means found and -1 means not found.
		return (result == 0);
	}

}

public class LineReader {

	private int lineNumber = (0);

	private System.IO.StreamReader reader;

	public bool OpenFile(string fileName) {
		// StreamReader exceptions for a bad path propagate, so a return from here is always true.
		reader = new System.IO.StreamReader(fileName);
		lineNumber = 0;
		return (true);
	}

	/// <summary>
	/// Unlike the key search, this skips only empty lines. A ';' line counts as content.
	/// </summary>
	public bool AdvanceToContentLine(out string message) {
		message = "";
		bool found = false;
		while (true) {
			if (ReadNextLine() == false) {
				message = "Could not move to next line!";
				break;
			}

			if (currentLine.GetTokenCount() > 0) {
				found = true;
				break;
			}
		}

		return (found);
	}

	protected bool ReadNextLine() {
		string text = "";
		if (reader == null) {
			return (false);
		}
		// Peek returning -1 means there is nothing left to read, so the current line keeps its
		// last tokens.
		if (reader.Peek() == (-1)) {
			return (false);
		}
		text = reader.ReadLine();
		lineNumber++;
		currentLine.Tokenize(text);

		return (true);
	}

	public TokenizedLine CurrentLine {
		get { return (currentLine); }
	}

	public int LineNumber {
		get { return (lineNumber); }
	}

	protected void SetLineNumber(int number) {
		lineNumber = (number);
	}

	protected System.IO.StreamReader Reader {
		get { return (reader); }
		set { reader = (value); }
	}

	public void Close() {
		reader.Close();
	}

	/// <summary>
	/// One instance is retokenized on every read, so tokens taken from CurrentLine are replaced by
	/// the next ReadNextLine.
	/// </summary>
	private readonly TokenizedLine currentLine = new TokenizedLine();

}

/// <summary>
/// Does the same single-key search as KeyedFileReader.SeekKey, with the same comment-skipping and
/// messages, but keeps its own reader and line state.
/// </summary>
public class KeyScanner {

	private int lineNumber = (0);

	private System.IO.StreamReader reader;

	private TokenizedLine currentLine = new TokenizedLine();

	private KeyScanner() {
	}

	public KeyScanner(string fileName) {
		reader = new System.IO.StreamReader(fileName);
		lineNumber = 0;
	}

	public KeyScanner(System.IO.StreamReader streamReader) {
		reader = streamReader;
		lineNumber = 0;
	}

	public bool SeekKeyWithCount(string key, int minItemCount, out string message) {
		message = "";
		bool found = false;
		while (true) {
			if (ReadNextLine() == false) {
				message = "Expecting key <" + key + ">";
				break;
			}

			if (CurrentLine.GetTokenCount() > 0) {
				if (CurrentLine.GetUnquotedToken(1) == key) {
					if (CurrentLine.GetTokenCount() >= minItemCount) {
						found = true;
						break;
					}
					else {
						message = "Bad number of items for key <" +
							 key + ">, expected: " +
							 minItemCount + " items";
						break;
					}
				}
				else {
					if (!((String.Copy(CurrentLine.GetUnquotedToken(1)).Trim().
						StartsWith(";")))) {
						break;
					}
				}
			}
		}

		// A non-key, non-comment line leaves the message empty inside the loop, so it is filled in
		// here.
		if (found == false && message == "") {
			message = "Expecting key <" + key + ">";
		}

		return (found);
	}

	private bool ReadNextLine() {
		string text = "";
		if (reader == null) {
			return (false);
		}
		if (reader.Peek() == (-1)) {
			return (false);

		}
		text = reader.ReadLine();
		lineNumber++;
		CurrentLine.Tokenize(text);

		return (true);
	}

	public TokenizedLine CurrentLine {
		get { return (currentLine); }
	}

	public int LineNumber {
		get { return (lineNumber); }
	}

	public void CloseReader() {
		reader.Close();
	}

}

/// <summary>
/// Token indexes in the getters are 1-based, so GetToken(1) returns tokens[0].
/// </summary>
public class TokenizedLine {

	private char separator = (',');

	private bool convertDecimalComma = (false);

	private string lineText = "";

	private List<string> tokens;

	private readonly System.Globalization.NumberFormatInfo numberFormat;

	private readonly System.Globalization.NumberStyles numberStyles;

	public TokenizedLine() {
		tokens = new List<string>();
		numberFormat = System.Globalization.NumberFormatInfo.InvariantInfo;
		numberStyles = System.Globalization.NumberStyles.Float;
	}

	public int Tokenize(string text) {
		tokens = (new List<string>());
		// Trim also removes a trailing carriage return, so the cut below only affects a carriage
		// return in the middle of the line.
		lineText = (String.Copy(text)).Trim();

		int position = lineText.IndexOf('\x0D');
		if (position > 0) {
			lineText = lineText.Substring(0, position);
		}
		else if (position == 0) {
			lineText = "";
		}

		position = 0;
		// A separator between a pair of double quotes does not split. For example, a,"b,c",d gives
		// a, "b,c" and d, with the quotes kept in the token. A quote that is never closed makes
		// the rest of the line one token.
		while (position < lineText.Length) {
			int separatorIndex = lineText.IndexOf(separator, position);
			int quoteIndex = lineText.IndexOf('"', position);
			if (quoteIndex >= 0) {
				if (quoteIndex < separatorIndex) {
					quoteIndex = lineText.IndexOf('"', quoteIndex + 1);
					if (quoteIndex >= 0) {
						separatorIndex = lineText.IndexOf(separator, quoteIndex + 1);
					}
					else {
						separatorIndex = (-1);
					}
				}
			}
			// A trailing separator adds no empty last token: "a," gives one token.
			if (separatorIndex < 0) {
				tokens.Add(lineText.Substring(position));
				break;
			}
			tokens.Add(lineText.Substring(position, separatorIndex - position));
			position = separatorIndex + 1;
		}

		return (GetTokenCount());
	}

	public int GetTokenCount() {
		return (tokens.Count);
	}

	public string GetToken(int index) {
		string token = tokens[index - 1];

		return (token);
	}

	public string GetUnquotedToken(int index) {
		// Trims whitespace and then double quotes, so  "x"  becomes x.
		string token = Convert.ToString(tokens[index - 1]).Trim();
		token = StringHelper.TrimChars(token, '"'.ToString());
		return (token);
	}

	public int GetInt(int index) {
		// Convert.ToInt32 uses the current culture and throws on text that is not a number.
		return (Convert.ToInt32(tokens[index - 1].Trim()));
	}

	public long GetLong(int index) {
		return (Convert.ToInt64(tokens[index - 1].Trim()));
	}

	public double GetDouble(int index) {
		double value;
		string token = tokens[index - 1];

		// With the default comma separator, a token only holds a comma if it was quoted, so this
		// conversion mostly matters with another Separator.
		if (convertDecimalComma) {
			token = token.Replace(",", ".");
		}

		// The TryParse result is ignored, so unparsable text returns 0. Parsing uses the invariant
		// culture with a '.' decimal point and allows an exponent.
		Double.TryParse(token.Trim(), numberStyles, numberFormat, out value);
		return (value);
	}

	public char Separator {
		get { return (separator); }
		set { separator = value; }
	}

	public bool ConvertDecimalComma {
		get { return (convertDecimalComma); }
		set { convertDecimalComma = value; }
	}

}

/// <summary>
/// Works on strings and accepts either Path.DirectorySeparatorChar or
/// Path.AltDirectorySeparatorChar, but only ever adds the primary one.
/// </summary>
public class PathUtil {

	public static bool EndsWithSeparator(string path) {
		return ((path.EndsWith(Path.DirectorySeparatorChar.ToString())) ||
				(path.EndsWith(Path.AltDirectorySeparatorChar.ToString())));
	}

	public static string TrimTrailingSeparator(string path) {
		if (PathUtil.EndsWithSeparator(path) != true)
			return (path);
		return (path.Substring(0, path.Length - 1));
	}

	public static string AppendSeparator(string path) {
		if (PathUtil.EndsWithSeparator(path)) {
			return (path);
		}
		return (path.Insert(path.Length, Path.DirectorySeparatorChar.ToString()));
	}

	public static int LastSeparatorIndex(string path) {
		int separatorIndex = path.LastIndexOf(Path.DirectorySeparatorChar);
		int altSeparatorIndex = path.LastIndexOf(Path.AltDirectorySeparatorChar);

		if (altSeparatorIndex > separatorIndex) {
			return (altSeparatorIndex);
		}
		return (separatorIndex);
	}

	/// <summary>
	/// On Windows this also treats ':' as a boundary, so "C:file" splits after the colon.
	/// </summary>
	public static int LastSeparatorOrVolumeIndex(string path) {
		int separatorIndex = PathUtil.LastSeparatorIndex(path);

		int volumeIndex = path.LastIndexOf(Path.VolumeSeparatorChar);

		if (volumeIndex > separatorIndex) {
			return (volumeIndex);
		}
		return (separatorIndex);
	}

	public static string GetExtension(string path, bool includeDot) {
		if ((path == "") || (path == null))
			return ("");

		int dotIndex = path.LastIndexOf(".");

		// A dot before the last separator is not an extension: "a.d\file" gives "".
		if ((PathUtil.LastSeparatorOrVolumeIndex(path) > dotIndex) || (dotIndex < 0)) {
			return ("");
		}

		string extension = path.Substring(dotIndex);
		if (includeDot) {
			return (extension);
		}

		return (extension.Substring(1));
	}

	public static string GetFileName(string path) {
		int index = PathUtil.LastSeparatorOrVolumeIndex(path);

		if (index < 0) {
			return (path);
		}

		return (path.Substring(index + 1));
	}

	public static string GetFileNameWithoutExtension(string path) {
		string fileName = PathUtil.GetFileName(path);

		// Uses the last dot, so "a.tar.gz" gives "a.tar" and ".cfg" gives "".
		int dotIndex = fileName.LastIndexOf(".");
		if (dotIndex < 0) {
			return (fileName);
		}

		return (fileName.Substring(0, dotIndex));
	}

	public static string GetDirectoryOrSelf(string path) {
		if ((path == "") || (path == null))
			return ("");

		// A path without a trailing separator is taken as a file, and its parent directory with a
		// trailing separator is returned.
		if (PathUtil.EndsWithSeparator(path) == false) {
			return (PathUtil.GetParentDirectory(path));
		}

		return (path);
	}

	public static string RemoveExtension(string path) {
		if (Path.HasExtension(path) == false)
			return (path);
		return (path.Substring(0, path.LastIndexOf(".")));
	}

	public static bool FileExists(string path) {
		return (System.IO.File.Exists(path));
	}

	public static string ChangeExtension(string path, string extension) {
		// extension is given without a dot. The comparison is case-sensitive, so "TXT" against
		// "txt" still rebuilds the path.
		if (PathUtil.GetExtension(path, false) != extension) {
			return (PathUtil.RemoveExtension(path) + "." + extension);
		}
		return (path);
	}

	public static string ResolveRelativePath(string path, string baseDirectory) {
		baseDirectory = PathUtil.AppendSeparator(baseDirectory);

		if (path == "")
			return ("");
		// Any colon counts as an absolute, volume-qualified path that is returned unchanged.
		if (path.IndexOf(":") >= 0)
			return (path);
		if ((path.StartsWith(Path.DirectorySeparatorChar.ToString()) == true) ||
			(path.StartsWith(Path.AltDirectorySeparatorChar.ToString()) == true)) {
			// A leading separator is resolved against baseDirectory, not the root.
			return (baseDirectory + path.Substring(1, path.Length - 1));
		}
		if ((path.StartsWith("." + Path.DirectorySeparatorChar.ToString()) == true) ||
			(path.StartsWith("." + Path.AltDirectorySeparatorChar.ToString()) == true)) {
			return (baseDirectory + path.Substring(2, path.Length - 2));
		}
		if ((path.StartsWith(".." + Path.DirectorySeparatorChar.ToString()) == true) ||
			(path.StartsWith(".." + Path.AltDirectorySeparatorChar.ToString()) == true)) {
			// Only one leading "..\" is handled: ("..\a.txt", "C:\x\y") gives "C:\x\" + "a.txt".
			return (PathUtil.GetParentDirectory(baseDirectory) + path.Substring(3, path.Length - 3));
		}
		return (baseDirectory + path);
	}

	public static bool IsRelativePath(string path) {
		// This is true for any path without the volume separator, even one that starts at the
		// root.
		return (path.Contains(Path.VolumeSeparatorChar.ToString()) == false);
	}

	public static bool TryGetRelativePath(string path, string baseDirectory, out string relativePath) {
		relativePath = path;
		if (baseDirectory == "")
			return (false);
		string directory = PathUtil.AppendSeparator(PathUtil.GetDirectoryOrSelf(path).Trim());
		string baseWithSeparator = PathUtil.AppendSeparator(baseDirectory.Trim());

		// Directory paths are compared as strings with the current culture, so case differences
		// can decide the result. If nothing matches, the method returns false and relativePath
		// stays the input path.
		if (directory.Equals(baseWithSeparator, System.StringComparison.CurrentCulture)) {
			relativePath = PathUtil.GetFileName(path);
			return (true);
		}

		if (directory.StartsWith(baseWithSeparator, System.StringComparison.CurrentCulture)) {
			relativePath = PathUtil.GetFileName(path);
			// For base C:\x\y and path C:\x\y\z\f.txt, the directory is C:\x\y\z\, so the result
			// is ".\" + "z\" + "f.txt".
			relativePath = PathUtil.AppendSeparator(".") +
				 directory.Substring(baseWithSeparator.Length) + relativePath;
			return (true);
		}

		// Reaches only one level up: a path under the base's parent gives "..\" followed by the
		// rest of its directory and its file name.
		string parentDirectory = PathUtil.GetParentDirectory(baseWithSeparator);
		if (directory.StartsWith(
			parentDirectory, System.StringComparison.CurrentCulture)) {
			relativePath = PathUtil.GetFileName(path);
			relativePath = PathUtil.AppendSeparator("..") +
				 directory.Substring(parentDirectory.Length) + relativePath;
			return (true);
		}

		return (false);
	}

	public static string GetParentDirectory(string path) {
		path = PathUtil.TrimTrailingSeparator(path);

		int separatorIndex = path.LastIndexOf(Path.DirectorySeparatorChar);
		int altSeparatorIndex = path.LastIndexOf(Path.AltDirectorySeparatorChar);
		if ((separatorIndex < 0) && (altSeparatorIndex < 0)) {
			// With no separator, the path itself plus a separator is returned: "file" gives
			// "file\".
			return (PathUtil.AppendSeparator(path));
		}

		if (altSeparatorIndex > separatorIndex) {
			separatorIndex = altSeparatorIndex;
		}

		return (PathUtil.AppendSeparator(path.Substring(0, separatorIndex)));
	}

	public static string GetTrailingSegment(string path) {
		path = PathUtil.TrimTrailingSeparator(path);

		int separatorIndex = path.LastIndexOf(Path.DirectorySeparatorChar);
		int altSeparatorIndex = path.LastIndexOf(Path.AltDirectorySeparatorChar);
		if ((separatorIndex < 0) && (altSeparatorIndex < 0)) {
			return ("");
		}

		if (altSeparatorIndex > separatorIndex) {
			separatorIndex = altSeparatorIndex;
		}

		// The result keeps its leading separator: "C:\x\y\" gives "\y".
		return (path.Substring(separatorIndex));
	}

	public static bool TryReadAllBytes(string path, out byte[] data) {
		data = null;
		try {
			if (System.IO.File.Exists(path) == false) {
				// A missing file gives an empty array and false. Any exception afterwards also
				// gives false, with data left null or filled in part.
				data = new byte[0];
				return (false);
			}

			System.IO.FileStream stream = System.IO.File.Open(
				path, System.IO.FileMode.Open,
				System.IO.FileAccess.Read,
				System.IO.FileShare.Read);

			data = new byte[stream.Length];
			// A single Read call fills the array, and the length is cast to int.
			stream.Read(data, 0, (int)stream.Length);
			stream.Close();
		}
		catch {
			return (false);
		}

		return (true);
	}

	public static bool WriteAllBytes(string path, byte[] data) {
		System.IO.FileStream stream = System.IO.File.Open(
			path, System.IO.FileMode.Create);
		stream.Write(data, 0, data.Length);
		stream.Close();

		return (true);
	}

	public static bool HasInvalidPathChars(string path) {
		char[] invalidChars = Path.GetInvalidPathChars();
		if (path.IndexOfAny(invalidChars) >= 0) {
			return (true);
		}
		return (false);
	}

	public static bool HasInvalidFileNameChars(string fileName) {
		char[] invalidChars = Path.GetInvalidFileNameChars();
		if (fileName.IndexOfAny(invalidChars) >= 0) {
			return (true);
		}
		return (false);
	}

	public static bool HasInvalidPathOrName(string path) {
		// The directory part is checked against path characters and the file name against the
		// stricter file-name set.
		if (PathUtil.HasInvalidPathChars(PathUtil.GetDirectoryOrSelf(path)))
			return (true);
		if (PathUtil.HasInvalidFileNameChars(PathUtil.GetFileName(path)))
			return (true);

		return (false);
	}

}
