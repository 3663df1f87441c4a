// Stand-in for the host platform: an array the object storage cannot copy.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class MultiDimensionalArraysNotSupportedException : NotSupportedException
    {
    }
}
