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

		/// <summary>The kind of declaration (Var, Var_Input, ..., Const; INTERNALVAR and PublicAlternative: a variable of the generated code).</summary>
		public Operator vartype;

		public VarInfo(string stName, Operator declaration)
		{
			name = stName;
			vartype = declaration;
		}

		public VarFlag GetVarFlags()
		{
			switch (vartype)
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

		/// <summary>Whether the variable is declared CONSTANT.</summary>
		public bool constant;

		/// <summary>The initial value as an expression (an array's initialisation); read where init is null.</summary>
		public IExpression InitValueExpr;

		/// <summary>Where in the source the variable is declared (the build's messages on it point there); null if unknown.</summary>
		public IExprementPosition sourceposition;

		private readonly List<KeyValuePair<string, string>> _attributes = new List<KeyValuePair<string, string>>();

		/// <summary>The attributes ({attribute 'name' := 'value'}) the variable is declared with, in order.</summary>
		public IEnumerable<KeyValuePair<string, string>> Attributes => _attributes;

		/// <summary>Adds the attribute (a value of null: one without value).</summary>
		public void AddAttribute(string stName, string stValue = null)
		{
			_attributes.Add(new KeyValuePair<string, string>(stName, stValue));
		}

		/// <summary>The value of the attribute (case-insensitive, as IEC names); "" for one without value, null if the variable does not have it.</summary>
		public string GetAttributeValue(string stName)
		{
			foreach (KeyValuePair<string, string> attribute in _attributes)
			{
				if (string.Equals(attribute.Key, stName, System.StringComparison.OrdinalIgnoreCase))
					return attribute.Value ?? string.Empty;
			}
			return null;
		}
	}
}
