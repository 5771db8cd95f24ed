/*
 * Declares MacOSHelperNative in DevToDev as a class with no members.
 */
namespace DevToDev
{
	public class MacOSHelperNative
	{

	}
}
