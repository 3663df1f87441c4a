using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.OnlineContrib;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Adds only the slave-specific help topics; all page behaviour is inherited from
	/// SercosModulInitPage.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/_serc_edt_slave_general.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/Sercos3_slave_parameter.htm")]
	public class SercosSlaveInitPage : SercosModulInitPage
	{
		public SercosSlaveInitPage()
			: base() { }

	}
}
