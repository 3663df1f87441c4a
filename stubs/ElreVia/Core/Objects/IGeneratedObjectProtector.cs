// Stand-in for the host platform: a generated object and its protection.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IGeneratedObjectProtector
    {
    }
}
