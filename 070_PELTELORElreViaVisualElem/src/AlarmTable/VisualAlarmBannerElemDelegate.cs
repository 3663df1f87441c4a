/*
 * Alarm banner variant of the tabular delegate, differing only in its default height of 25.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
	[TypeGuid("{07F4BD45-60EC-4376-8CD1-D24D8BCD655E}")]
	internal sealed class VisualAlarmBannerElemDelegate : AlarmTablularElemDelegate
	{
		internal override int DefaultElementHeight
		{
			get { return 25; }
		}
	}
}
