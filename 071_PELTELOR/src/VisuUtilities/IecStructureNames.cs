/*
 * Holds one IEC structure name string, reached as IecStructureNames.Font.
 */
namespace VisuUtilities
{
	internal static class IecStructureNames
	{
		public const string Font = "VisuStructFont";
	}
}
