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

        /// <summary>A STRING of the standard length.</summary>
        public static readonly IInputVariableType StdLengthStringType = new InputVariableType("STRING");

        /// <summary>A WSTRING of the standard length.</summary>
        public static readonly IInputVariableType StdLengthWStringType = new InputVariableType("WSTRING");

        public override string ToString() => _stName;
    }
}
