/*
 * The two explicit-layout structs overlay an unsigned integer and a floating-point field at offset
 * zero, so writing one field and reading the other reinterprets the same bits.
 */
using System;
using System.Runtime.InteropServices;

namespace FenveZa.Elrevia.Plugins.Image
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct Exchange32
    {
        [FieldOffset(0)]
        public UInt32 unsignedInteger;

        [FieldOffset(0)]
        public Single floatingPoint;
    }

    [StructLayout(LayoutKind.Explicit)]
    internal struct Exchange64
    {
        [FieldOffset(0)]
        public UInt64 unsignedInteger;

        [FieldOffset(0)]
        public Double floatingPoint;
    }
}
