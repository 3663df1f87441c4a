// Stand-in for the host platform: the alarm table's settings as its code generation reads them.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem
{
    public interface IAlarmTableComplexElementDelegate2 : IAlarmTableComplexElementDelegate
    {
        byte GetPriorityFrom();

        byte GetPriorityTo();

        string GetFilterCriterion();

        IMetaObjectStub GetApplication(Guid gdApplication, int iProjectHandle);

        int GetMaximumNumberOfVisibleRows();
    }
}
