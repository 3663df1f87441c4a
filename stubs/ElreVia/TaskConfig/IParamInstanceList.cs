// Stand-in for the host platform: the parameters of a task's trigger.
using System.Collections;

namespace _3S.ElreVia.TaskConfig
{
    public interface IParamInstanceList : IList
    {
        int Add(IParamInstance parameter);

        IParamInstance AddNewParameter();

        IParameterBase FindParameter(string name);

        void Insert(int nIndex, IParamInstance parameter);

        void Remove(IParamInstance parameter);

        IParamInstanceList ShallowCopy();

        new IParamInstance this[int nIndex] { get; set; }
    }
}
