// Stand-in for the host platform: a component was asked for without a version constraint.
using System;

namespace _3S.ElreVia.Core.Components
{
    public class MissingVersionConstraintException : Exception
    {
    }
}
