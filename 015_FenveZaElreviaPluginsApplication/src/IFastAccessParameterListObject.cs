/*
 * An object holding fast access parameter definitions; through this interface the list is changed
 * only by its add, remove and sort methods.
 */
using System.Collections.ObjectModel;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface IFastAccessParameterListObject : IObject
    {
        /// <summary>
        /// A read-only wrapper, so callers cannot add or remove items through it and must use
        /// AddParameter or RemoveParameter.
        /// </summary>
        ReadOnlyCollection<IFastAccessParameterDefinition> ParametersList { get; }

        void AddParameter(IFastAccessParameterDefinition newFastAccessParameterDefinition);

        void RemoveParameter(int index);

        void RemoveParameter(IFastAccessParameterDefinition fastAccessParameterDefinition);

        IFastAccessParameterDefinition GetParameter(int index);

        void Sort();
    }
}
