// Stand-in for the host platform: hands out ids that are unique within one owner.
namespace _3S.ElreVia.Core.Objects
{
    public interface IUniqueIdGenerator
    {
        void Reset();

        long GetNext(bool bMarkAsUsed);

        void Use(long nId);

        bool IsUsed(long nId);

        void RestoreFromString(string st);

        string StoreToString();
    }
}
