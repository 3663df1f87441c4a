/*
 * Carries the Error Locator outcome: the two-argument constructor sets HasResult true with the
 * memory area and offset, while the parameterless one marks a cancel, with HasResult false and
 * both values left at zero.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.NGA_Error_Locator
{
    public class ErrorLocatorResultEventArgs : EventArgs
    {
        public short MemoryArea { get; }
        public int Offset { get; }
        public bool HasResult { get; }

        public ErrorLocatorResultEventArgs(short area, int offset)
        {
            MemoryArea = area;
            Offset = offset;
            HasResult = true;
        }

        public ErrorLocatorResultEventArgs()
        {
            HasResult = false;
        }
    }
}
