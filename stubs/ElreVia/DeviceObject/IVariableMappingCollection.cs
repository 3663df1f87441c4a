// Stand-in for the host platform: the IEC variables a data element is mapped to.
using System.Collections;

namespace _3S.ElreVia.DeviceObject
{
    public interface IVariableMappingCollection : IEnumerable
    {
        int Count { get; }

        IVariableMapping this[int nIndex] { get; }

        /// <summary>Maps the variable; bCreateVariable declares it (a new variable), else it is an existing one.</summary>
        IVariableMapping AddMapping(string stVariable, bool bCreateVariable);

        void RemoveAt(int nIndex);

        /// <summary>The mapping of the id; null when there is none.</summary>
        IVariableMapping GetById(long lId);
    }
}
