// Stand-in for the host platform: a tappet action: none, switch on, switch off, invert. The two bits are
// Set and SetValue; the TAPPET_OVERRIDE_* names are the same values.
using System;

namespace _3S.ElreVia.CAMObject
{
    [Flags]
    public enum CAMTappetActionType
    {
        NONE = 0,
        Set = 1,
        SetValue = 2,
        TAPPET_OVERRIDE_NONE = NONE,
        TAPPET_OVERRIDE_ON = Set,
        TAPPET_OVERRIDE_OFF = SetValue,
        TAPPET_OVERRIDE_INV = Set | SetValue,
    }
}
