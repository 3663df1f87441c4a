/*
 * Holds a warning text with one placeholder for elements the integrated visualization does not
 * support.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
	/// <summary>The part's texts.</summary>
	internal static class StringsVisuGenerated
	{
		internal static string ElementNotSupported_Warning => "The element '{0}' is not supported in the integrated visualization; it is shown as not available.";
	}
}
