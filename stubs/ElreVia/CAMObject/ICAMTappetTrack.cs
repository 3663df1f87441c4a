// Stand-in for the host platform: one track of switching points (tappets), ordered by master position.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMTappetTrack
    {
        int ID { get; }

        int NumberOfTappets { get; }

        ICAMTappet GetTappet(int nIndex);

        int GetIndexOfTappet(ICAMTappet tappet);

        /// <summary>Inserts a tappet with no actions; returns its index.</summary>
        int InsertTappet(double dX);

        void ModifyTappet(int nIndex, ICAMTappet tappet);

        void ModifyTappet(ICAMTappet oldTappet, ICAMTappet newTappet);

        void DeleteTappet(int nIndex);
    }
}
