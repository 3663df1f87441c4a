/*
 * Member name strings kept as constants so every use shares one spelling.
 */
namespace VisuUtilities
{
	internal static class IecVisualElemMemberConstants
	{
		public const string InputHandler = "m_pInputHandler";
		public const string FrameReferences = "m_References";
	}
}
