namespace PELTELOR.ElreVia.VisualElem.Input
{
	/// <summary>Helpers of the file transfer action's settings.</summary>
	internal static class FileTransferInputActionUtilities
	{
		/// <summary>The setting is a string literal ('file.txt' or "file.txt"), not a variable.</summary>
		internal static bool IsStringLiteral(string stValue)
		{
			string st = stValue?.Trim();
			return !string.IsNullOrEmpty(st) && st.Length >= 2 && (st[0] == '\'' || st[0] == '"') && st[st.Length - 1] == st[0];
		}
	}
}
