/*
 * Declares a handler for frame reference changes that receives a counter node, and two enums of
 * input assignment kinds with explicit numbers.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	public delegate void FrameReferenceChangeHandler(IBasicTypeNode tnCounter);

	[TypeGuid("{36313871-641B-466F-A38C-D0F629C5FFDD}")]
	public enum AssignType
	{
		Directly = 0,
		Expression = 1
	}

	[TypeGuid("{A418300C-FDEC-47D4-86A4-53B5A5F941FA}")]
	public enum ChangeVisuType
	{
		Assignment = 0,
		AssignExpression = 1,
		Previous = 2,
		Next = 3
	}

}
