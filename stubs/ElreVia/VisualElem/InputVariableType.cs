// Stand-in for the host platform: the types an input action's variables in the integrated visualization can take.
namespace _3S.ElreVia.VisualElem
{
    public sealed class InputVariableType : IInputVariableType
    {
        private readonly string _stName;

        private InputVariableType(string stName)
        {
            _stName = stName;
        }

        /// <summary>The type a type declaration compiles to (e.g. INT).</summary>
        public InputVariableType(_3S.ElreVia.Core.LanguageModel.ICompiledType type)
            : this(type == null ? string.Empty : type.ToString())
        {
        }

        /// <summary>Any type.</summary>
        public static readonly IInputVariableType AnyType = new InputVariableType("ANY");

        /// <summary>Any integer type.</summary>
        public static readonly IInputVariableType AnyIntType = new InputVariableType("ANY_INT");

        /// <summary>Any numeric type.</summary>
        public static readonly IInputVariableType AnyNumType = new InputVariableType("ANY_NUM");

        /// <summary>A unit conversion (its function block).</summary>
        public static readonly IInputVariableType ConversionType = new InputVariableType("CONVERSION");

        /// <summary>A STRING or WSTRING of the standard length.</summary>
        public static readonly IInputVariableType StdLengthStringOrWStringType = new InputVariableType("STRING|WSTRING");

        /// <summary>A STRING of the standard length.</summary>
        public static readonly IInputVariableType StdLengthStringType = new InputVariableType("STRING");

        /// <summary>A WSTRING of the standard length.</summary>
        public static readonly IInputVariableType StdLengthWStringType = new InputVariableType("WSTRING");

        public override string ToString() => _stName;
    }
}
