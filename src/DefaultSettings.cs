/// <summary>
/// Holds static default settings; GlobalData passes several as fallbacks when PlayerPrefs has no
/// saved value.
/// </summary>
public class DefaultSettings
{

	public static int aliazing = 2;
	public static int sound = 1;
	public static int music = 1;
	public static int textureQuality = 0;
	public static int anisotropic = 0;
	public static int joy = 0;

	public static int languageIndex = 0;

	public DefaultSettings ()
	{
		
	}
}
