/*
 * Holds the native library name the FMOD imports load, plus version number.
 */
namespace FMOD
{
	public class VERSION
	{
		public const int iNumber = 0x40303;
		public const string DLL = "fmodce.dll";
	}
}
