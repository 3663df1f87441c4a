/*
 * Typed read, write, existence check and removal of parameters by integer id, for one object known
 * by its project handle and GUID.
 */
namespace FenveZa.OfflineCyclicData.BaseData
{
    public interface IBaseParameterAccess
    {
        bool ParameterExists(int paramId);

        void RemoveParameter(int paramId);

        int ProjectHandle { get; }

        System.Guid ObjectGuid { get; }

        TProperty Get<TProperty>(int paramId);

        bool Set<TProperty>(int paramId, TProperty value);
    }
}
