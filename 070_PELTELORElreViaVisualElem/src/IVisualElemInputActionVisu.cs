using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Values indicating where and in what way the position of a dialog window should be set
	/// </summary>
	[TypeGuid("{16F3F59A-37AD-4991-A1AF-CC2926974E08}")]
	[StorageVersion("3.5.11.0")]
	public enum DialogPositionSetting
	{
		/// <summary>
		/// Zero means no position choice was made, which differs from using the global setting.
		/// </summary>
		NotSet = 0,
		UseGlobalSetting = 1,
		Centered = 2,
		SpecificPosition = 3
	}

	/// <summary>
	/// Describes the different kinds of frame selection configuration.
	/// </summary>
	[TypeGuid("{DB81F68B-F091-4287-9583-0D25D85B481A}")]
	public enum FrameSelectionConfigurationType
	{
		Locally = 0,
		Globally = 1,
		StepLocally = 2
	}

	[TypeGuid("{736384F6-DB22-43B1-93C0-D647F94C4FCA}")]
	public enum VisuUserMgmtDialogType
	{
		Login = 0,
		Logout = 1,
		ChangeUserPassword = 2,
		OpenUserConfiguration = 3
	}

}
