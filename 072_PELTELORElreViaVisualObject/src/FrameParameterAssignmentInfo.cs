using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A parameter of a visualization's interface and the expression passed for it.</summary>
	internal class FrameParameterAssignmentInfo : IFrameParameterAssignmentInfo
	{
		public FrameParameterAssignmentInfo(string stParameter, string stValue)
		{
			Parameter = stParameter;
			Value = stValue;
		}

		public string Parameter { get; }

		public string Value { get; set; }
	}
}
