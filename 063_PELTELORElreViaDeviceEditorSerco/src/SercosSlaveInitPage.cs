/*
 * A SercosModulInitPage subclass that adds its own online-help topic attributes and no other
 * behaviour; its constructor only calls the base constructor.
 */
using System.Windows.Forms;

using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	[AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/_serc_edt_slave_general.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/Sercos3_slave_parameter.htm")]
	public class SercosSlaveInitPage : SercosModulInitPage
	{
		public SercosSlaveInitPage()
			: base() { }

	}
}
