/// <summary>
/// Plist support value types.
/// </summary>
public enum ISD_PlistValueTypes {
	/// <summary>
	/// String is 0, so an unset value type reads as String.
	/// </summary>
	String,
	Integer,
	Float,
	Boolean,
	Array,
	Dictionary
}
