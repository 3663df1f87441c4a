/*
 * Parameter direction flags; InOut combines In and Out, since 1 | 2 = 3.
 */
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Parameter
{
    [Flags]
    public enum IOType : int
    {
        In = 0x1,
        Out = 0x2,
        InOut = 0x3
    }
}
