/*
 * Alarm table variant of the tabular delegate, differing only in its default height of 130.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
	[TypeGuid("{0B9363A7-9A1A-4838-B320-C4948A5839D2}")]
	internal sealed class VisualAlarmTableElemDelegate : AlarmTablularElemDelegate
	{
		internal override int DefaultElementHeight
		{
			get { return 130; }
		}
	}
}
