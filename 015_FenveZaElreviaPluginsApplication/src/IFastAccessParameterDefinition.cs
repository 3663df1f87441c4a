/*
 * Pairs a ushort menu number with a ushort parameter number, each 0 to 65535, and makes
 * definitions comparable with one another.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface IFastAccessParameterDefinition : IComparable<IFastAccessParameterDefinition>
    {
        ushort Menu { get; set; }

        ushort Parameter { get; set; }
    }
}
