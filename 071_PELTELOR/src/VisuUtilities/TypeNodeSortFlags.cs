/*
 * Integer sort keys spaced apart: 10, then 20, then 80.
 */
namespace VisuUtilities
{
	internal static class TypeNodeSortFlags
	{
		public const int SORT_FLAG_ELEMENT_NAME = 10;
		public const int SORT_FLAG_ELEMENT_TYPE = 20;
		public const int SORT_FLAG_FRAME_REFERENCES = 80;
	}
}
