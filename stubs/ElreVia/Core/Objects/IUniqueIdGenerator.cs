// Stand-in for the host platform: hands out ids that are unique within an object.
namespace _3S.ElreVia.Core.Objects
{
    public interface IUniqueIdGenerator
    {
        long GetNext(bool bMarkAsUsed);

        bool IsUsed(long nId);

        void Reset();

        void RestoreFromString(string st);

        string StoreToString();

        void Use(long nId);
    }
}
