// Stand-in for the host platform: how the editor adds a target profile's constraints to its list.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.VisualElem
{
    public static class TargetConstraintListExtensions
    {
        /// <summary>Adds the active constraint of the name with the value.</summary>
        public static void AddDefaultConstraint(this List<IVisualElemTargetConstraint> constraints, TargetConstraintNamesEnum name, object value)
        {
            constraints.Add(new VisualElemTargetConstraint(name.ToString(), value, string.Empty, VisualElemTargetContraintFlags.None, true));
        }

        /// <summary>Adds the constraint of the name with the value true where the provider is a T that supports it, else false.</summary>
        public static void AddDefaultBoolConstraintTrueIfType<T>(this List<IVisualElemTargetConstraint> constraints, object provider, Func<T, bool> supports, TargetConstraintNamesEnum name)
        {
            constraints.AddDefaultConstraint(name, provider is T typed && supports(typed));
        }
    }
}
