using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Variables of one IEC type that an input action needs in the visualization's generated code. The
	/// code generation gives them their names (<see cref="VariableNames"/>); the action finds its own
	/// declarations again by their <see cref="Tag"/>.
	/// </summary>
	internal class InputVariableToDeclare : IVariableToDeclare
	{
		public InputVariableToDeclare(string stType)
			: this(stType, 1)
		{
		}

		public InputVariableToDeclare(string stType, int nCount)
		{
			Type = stType;
			Count = nCount;
		}

		public string Type { get; }

		public int Count { get; }

		public string[] VariableNames { get; set; }

		/// <summary>What declared the variables (e.g. the command item they belong to).</summary>
		public object Tag { get; set; }
	}
}
