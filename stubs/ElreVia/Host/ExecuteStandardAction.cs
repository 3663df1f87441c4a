// Stand-in for the host platform: a hotkey's action that runs a standard input action (one an element's event
// could run too).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{22501BA5-1BC0-4937-BEC7-A6BEE67A3CCB}")]
    public class ExecuteStandardAction : GenericObject2, IExecuteStandardAction
    {
        [DefaultSerialization("InputAction")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IInputAction _inputAction;

        public ExecuteStandardAction()
        {
        }

        public ExecuteStandardAction(IInputAction inputAction)
        {
            _inputAction = inputAction;
        }

        public IInputAction InputAction => _inputAction;
    }
}
