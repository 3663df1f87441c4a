namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The default values the download's messages are made with.</summary>
	internal static class DefaultRes
	{
		/// <summary>The length of an error's position in an image pool (the message names an image, not a text): none.</summary>
		internal const short Messages_Error = 0;
	}
}
