using System;

/// <summary>
/// EnumTextAttribute is a class that allows for text values to be linked with enumerations.
///
/// Example:
///
/// public enum ExampleEnum {
///		[EnumText("one")]ONE = 1,
///     [EnumText("two")][Obsolete]TWO = 2,
/// }
/// </summary>
public class EnumTextAttribute:Attribute {
    
	private readonly string _value;

	public EnumTextAttribute(string value) {
		_value = value;
	}
    
	/// <summary>
	/// This method will get the text value for the enum's current value.  This will only work
	/// if the EnumText attribute has been specified on the enum and assigned a value.
	/// </summary>
	/// <param name="value">The enum to acquire the text value from.  Note that result of calling 
	/// this method will be the text value associated with the current value of the enum instance.
	/// </param>
	public static string GetEnumText(Object value) {
		// Null input gives an empty string.
		string output = String.Empty;
		if(value != null) {
			output = value.ToString();
			Type type = value.GetType();
			try {
				// Enum.GetName throws ArgumentException for non-enum types; a value with no
				// defined name gives null, and GetField(null) throws ArgumentNullException, a
				// subclass caught below. Both fall back to ToString.
				output = System.Enum.GetName(type,value);
				System.Reflection.FieldInfo fi = type.GetField(output);
				object[] attrs = fi.GetCustomAttributes (typeof(EnumTextAttribute),false);
				EnumTextAttribute attr = null;
				if(attrs.Length > 0)
					attr = (EnumTextAttribute)attrs[0];
				// Without the attribute the member name is returned.
				if(attr != null)
					output = attr._value;
			}
			catch (ArgumentException) {
				output = value.ToString ();
			}
	   
		}
		return output;
	}
}

/// <summary>
/// EnumKeyAttribute is a class that allows for text values to be linked with a generic object (we only use [EnumText, Enum, Number types]).
///
/// Example:
///
/// public enum ExampleEnum {
///		[EnumKey("123")]ONE = 1,
///     [EnumKey("someText")]TWO = 2,
/// }
/// </summary>
public class EnumKeyAttribute : Attribute
{
	private readonly string _value;

	public EnumKeyAttribute(string val)
	{
		_value = val;
	}

	public static string GetEnumKey(Object val)
	{
		// Boxing keeps the runtime enum type, which GetType recovers.
		return GetEnumKey<object>(val);
	}

	/// <summary>
	/// Null gives an empty string; non-enum input and members without EnumKey both end in
	/// ArgumentException.
	/// </summary>
	public static string GetEnumKey<E>(E val)
	{
		string output = String.Empty;
		if(null != val)
		{
			output = val.ToString();
			Type type = val.GetType();
			try
			{
				output = System.Enum.GetName(type, val);
				System.Reflection.FieldInfo fi = type.GetField(output);
				object[] attrs = fi.GetCustomAttributes(typeof(EnumKeyAttribute), false);
				EnumKeyAttribute attr = null;
				if(attrs.Length > 0)
					attr = (EnumKeyAttribute)attrs[0];
				if(null != attr)
					output = attr._value;
				else
				{
					throw new ArgumentException("This should only be used on enums that have the TextKeyAttribute defined.");
				}
			}
			catch(ArgumentException)
			{
				throw new ArgumentException("This should only be used with enums.");
			}
		}
		return output;
	}
}
