// Stand-in for the host platform: marks a member that callers of the API may use.
using System;

namespace _3S.ElreVia.Core
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class ApiConsumableAttribute : Attribute
    {
    }
}
