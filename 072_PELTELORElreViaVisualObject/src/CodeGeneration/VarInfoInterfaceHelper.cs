using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>The variables of a visualization's interface, as the host's interface service gives them.</summary>
	internal class VarInfoInterfaceHelper
	{
		private readonly GetVariablesRequest _request;
		private readonly List<VarInfo> _variables = new List<VarInfo>();

		public VarInfoInterfaceHelper(GetVariablesRequest request)
		{
			_request = request;
		}

		public IEnumerable<VarInfo> Variables => _variables;

		/// <summary>Reads the interface of the visualization; nothing where the host has no interface service.</summary>
		public void ParseObject(IVisualObject visualObject, bool bFlag)
		{
			_variables.Clear();
			IVisualInterfaceService service = APEnvironment.TryCreateVisualInterfaceService();
			if (service == null)
				return;
			service.Initialize(visualObject);
			foreach (IVisualInterfaceVariable variable in service.GetVariables(_request))
			{
				var declared = variable as IVisualInterfaceVariable1;
				if (declared != null)
					_variables.Add(new VarInfo(declared.OrgName, declared.VariableType));
			}
		}
	}

	/// <summary>A declared variable: its name and what kind of declaration holds it.</summary>
	internal class VarInfo
	{
		public string name;

		private readonly Operator _declaration;

		public VarInfo(string stName, Operator declaration)
		{
			name = stName;
			_declaration = declaration;
		}

		public VarFlag GetVarFlags()
		{
			switch (_declaration)
			{
				case Operator.Var_Input:
					return VarFlag.InputFlag;
				case Operator.Var_Output:
					return VarFlag.OutputFlag;
				case Operator.Var_InOut:
					return VarFlag.InOutFlag;
				default:
					return VarFlag.Local;
			}
		}

		/// <summary>The declared type (as IEC text); null where only the kind of declaration is known.</summary>
		public string type;

		/// <summary>A local variable of the type.</summary>
		public static VarInfo Create(string stName, string stType)
		{
			return new VarInfo(stName, Operator.Var) { type = stType };
		}

		/// <summary>The initial value (as IEC text); null where the variable starts with its type's default.</summary>
		public string init;

		/// <summary>A local variable of the type with an initial value.</summary>
		public static VarInfo Create(string stName, string stType, string stInit)
		{
			return new VarInfo(stName, Operator.Var) { type = stType, init = stInit };
		}
	}
}
