/*
 * Internal enums for input edit kinds, dialog position fields and property view item tags. The
 * last two number their members from zero.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
	internal enum InputEditTypes
	{
		Default,
		Edit,
		InputWithLimits
	}

	internal enum PositionId
	{
		DialogName = 0,
		PositionX = 1,
		PositionY = 2
	}

	internal enum PropertyViewItemTag
	{
		ElementName = 0,
		InputData = 1,
		InputActionData = 2,
		TabOrder = 3
	}

}
