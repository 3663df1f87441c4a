/*
 * Declares two button action executers, one taking source and target type nodes and the owning
 * element, one without arguments. It also declares delegates that assign and format an input
 * action's value.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
	internal interface IButtonActionExecuter : IButtonActionExecuterBase
	{
		void Execute(ITypeNode typeNodeSource, ITypeNode typeNodeTarget, GenericVisualElem owner);
	}

	internal interface IButtonActionExecuterSimple : IButtonActionExecuterBase
	{
		void Execute();
	}

	internal delegate void InputActionValueAssignment(IInputAction action, object value);

	internal delegate string InputActionValueFormat(object value);
}
