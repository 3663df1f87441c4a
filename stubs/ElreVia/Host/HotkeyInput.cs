// Stand-in for the host platform: one hotkey of a visualization and what it does (for example an
// ExecuteStandardAction).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{7813A288-4643-4A83-BFA1-78AA0ED3B3C4}")]
    public class HotkeyInput : GenericObject2, IHotkeyInput
    {
        [DefaultSerialization("Id")]
        private long _lId = -1;

        [DefaultSerialization("InputAction")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private object _inputAction;

        public HotkeyInput()
        {
        }

        public HotkeyInput(object inputAction)
        {
            _inputAction = inputAction;
        }

        public long Id
        {
            get => _lId;
            internal set => _lId = value;
        }

        public object InputAction => _inputAction;

        [DefaultSerialization("ElementId")]
        private int _nElementId = -1;

        public int ElementId
        {
            get => _nElementId;
            internal set => _nElementId = value;
        }
    }
}
