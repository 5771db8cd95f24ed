/*
 * Every string method in MacOSHelper returns null, via default(string), whatever its argument;
 * dtd_z and dtd_j return at once and do nothing.
 */
namespace DevToDev
{
	using UnityEngine;
	
	public class MacOSHelper
	{
		public static string dtd_g()
		{
			return default(string);
		}
	  
		public static string dtd_o()
		{
			return default(string);
		}
	  
		public static string dtd_p()
		{
			return default(string);
		}
	  
		public static string dtd_a()
		{
			return default(string);
		}

		public static string dtd_e()
		{
			return default(string);
		}
	  
		public static string dtd_f()
		{
			return default(string);
		}
	  
		public static string dtd_d()
		{
			return default(string);
		}
	  
		public static void dtd_z()
		{
			return;
		}
		
		/// <summary>
		/// The argument a is never read, so any value, including null, gives null.
		/// </summary>
		public static string dtd_i(string a)
		{
			return default(string);
		}
		
		public static void dtd_j(string a)
		{
			return;
		}
	}
}
