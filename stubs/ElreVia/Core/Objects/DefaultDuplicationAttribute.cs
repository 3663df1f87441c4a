// Stand-in for the host platform: how a field is copied when the object is duplicated.
using System;

namespace _3S.ElreVia.Core.Objects
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class DefaultDuplicationAttribute : Attribute
    {
        public DefaultDuplicationAttribute(DuplicationMethod method)
        {
            Method = method;
        }

        public DuplicationMethod Method { get; }
    }
}
