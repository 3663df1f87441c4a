using System;
using System.Runtime.InteropServices;

using _3S.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Provides textual generation of input action code on the basis of elements, which are not implementors of complexelementinitialization providers
	/// (related to visuelement libraries; e.g. 2.7 runtime library).
	/// </summary>
	internal class InputActionCodeGenerationData_Textual : InputActionCodeGenerationData
	{
		internal InputActionCodeGenerationData_Textual(int projectHandle, Guid objectGuid, long basePos
			, IVisualElem elem, IVariableToDeclare[] vars, IVariableToDeclare[] varsFb, int lmVersion)
			: base(projectHandle, objectGuid, basePos, elem, vars, varsFb, lmVersion)
		{ }

		/// <summary>
		/// Provides code for special variables during generation.
		/// </summary>
		public override IInputSpecialVariables SpecialVariables
		{
			// All instances share one special-variables object.
			get { return InputsFbUtil.SpecialVariablesSingleton; }
		}
	}
}
