using System;
using System.Reflection;

/// <summary>
/// Represents an attribute that stores a display text for an enum value
/// </summary>
public class EnumTextAttribute : System.Attribute
{
    #region Fields (1) 

	///<summary>
	///Internal storage for the text
	///</summary>
    private string desc;

    #endregion Fields 

    #region Constructors (1) 

	///<summary>
	///Constructor
	///</summary>
    public EnumTextAttribute(string d) 
	{
		// A null text is stored as is, and GetEnumText then returns null.
		desc=d;
	}

    #endregion Constructors 

    #region Properties (1) 

	///<summary>
	///The text stored for the enum value
	///</summary>
    public string Text{get {return this.desc;}}

    #endregion Properties 

    #region Methods (1) 

    /// <summary>
    /// Given an enum, returns the text stored for that enum, if any, or the enum string
    /// if no text is given
    /// </summary>
    /// <param name="value">The enum value</param>
    /// <returns>Its text as specified by the EnumTextAttribute specified in the source</returns>
    public static string GetEnumText(Enum value) 
	{
		// Flag combinations print as "A, B" and unnamed values as numbers. Neither matches a
		// field, so both fall back to ToString. Only the first EnumTextAttribute counts.
		FieldInfo info = value.GetType().GetField(value.ToString());
		if (info == null) return value.ToString();
		object[] attributes = info.GetCustomAttributes(typeof(EnumTextAttribute), false);
		if (attributes.Length==0) return value.ToString();
		EnumTextAttribute da=attributes[0] as EnumTextAttribute;
		return da.Text;
	}

    #endregion Methods 
}
