using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// What the plug-in's editors share: the GSD files of the devices, read once.
	/// </summary>
	[TypeGuid("{3AC79F3F-8B52-4B67-9766-A17E39F06347}")]
	internal class ProfibusConfigController
	{
		private readonly GsdBuffer _gsdBuffer = new GsdBuffer();

		internal GsdBuffer GsdBuffer
		{
			get { return _gsdBuffer; }
		}
	}
}
