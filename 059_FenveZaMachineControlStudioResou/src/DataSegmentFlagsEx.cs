/*
 * Bit flags on a 16-bit value that combine with bitwise OR. None is the empty set; All sets all
 * sixteen bits, including positions that have no named flag.
 */
using System;

namespace FenveZa.MachineControlStudio.ResourceMonitor
{
    [Flags]
    public enum DataSegmentFlagsEx : ushort
    {
        None        = 0,
        Data        = 1 << 0,
        Constant    = 1 << 1,
        Input       = 1 << 2,                   
        Output      = 1 << 3,                  
        Memory      = 1 << 4,                  
            
        Retain      = 1 << 5,   
        Code        = 1 << 6,
        Area        = 1 << 7,

        Persistent  = 1 << 8,
        NonSafety   = 1 << 11,
        Special     = 1 << 15,
        All         = ushort.MaxValue,
    }
}
