using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>An element's value that is a variable with a unit conversion applied to it.</summary>
	public class VariableWithConversion : GenericObject, IVariableWithConversion
	{
		[DefaultSerialization("Variable")]
		[StorageVersion("3.5.4.0")]
		private string _stVariable = string.Empty;

		[DefaultSerialization("Conversion")]
		[StorageVersion("3.5.4.0")]
		private string _stConversion = string.Empty;

		public string Variable
		{
			get { return _stVariable; }
			set { _stVariable = value ?? string.Empty; }
		}

		public string Conversion
		{
			get { return _stConversion; }
			set { _stConversion = value ?? string.Empty; }
		}

		public override string ToString() => string.IsNullOrEmpty(Conversion) ? Variable : Variable + " (" + Conversion + ")";
	}

	/// <summary>An element's value that is a constant, which an expression may replace.</summary>
	public class ConstantWithOptionalExpression : GenericObject2, IConstantWithOptionalExpression
	{
		[DefaultSerialization("Constant")]
		[StorageVersion("3.5.4.0")]
		private object _constant;

		[DefaultSerialization("Expression")]
		[StorageVersion("3.5.4.0")]
		private string _stExpression = string.Empty;

		public object Constant
		{
			get { return _constant; }
			set { _constant = value; }
		}

		/// <summary>The expression that replaces the constant; empty where there is none.</summary>
		public string Expression
		{
			get { return _stExpression; }
			set { _stExpression = value ?? string.Empty; }
		}
	}
}
