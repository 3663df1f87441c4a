namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The faults that stop the import of a GSD file; Strings holds a text for each under
	/// "GsdError_" and the name.
	/// </summary>
	public enum GsdErrorID
	{
		/// <summary>The fault is told by the exception's message.</summary>
		MESSAGE,
		/// <summary>A block (Module, PrmText, ExtUserPrmData) is not closed by its End keyword, or an End keyword closes no open block.</summary>
		END_OF_BLOCK_SN,
		INVALID_NUMBER,
		INVALID_CONFIG,
		MISSING_KEYWORD,
		NOT_A_SLAVE,
	}
}
