// Stand-in for the host platform: the code generation data of an element's inputs (sixth form): the variables declared
// in the element's function block for its input actions.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputCodeGenerationData6 : IInputCodeGenerationData5
    {
        IVariableToDeclare[] DeclaredFbVariables { get; }
    }
}
