/*
 * Builds a WPF pack component path to a file in the plugin assembly's Resources folder.
 */
namespace FenveZa.BririNia
{
	class ResourceHelper
	{
		internal static string CreateResourceUriString(string resourceFilename)
		{
			return string.Format("/FenveZa.BririNia.Plugin;component/Resources/{0}", resourceFilename);
		}
	}
}
