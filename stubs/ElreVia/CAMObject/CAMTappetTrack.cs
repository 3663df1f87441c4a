// Stand-in for the host platform: a tappet track. It keeps the tappets it is given (a modified
// tappet is the instance passed in) and keeps them ordered by master position.
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.CAMObject
{
    public class CAMTappetTrack : ICAMTappetTrack
    {
        private List<ICAMTappet> _tappets = new List<ICAMTappet>();

        public CAMTappetTrack(int nID)
        {
            ID = nID;
        }

        public int ID { get; }

        public int NumberOfTappets => _tappets.Count;

        public ICAMTappet GetTappet(int nIndex) => nIndex >= 0 && nIndex < _tappets.Count ? _tappets[nIndex] : null;

        public int GetIndexOfTappet(ICAMTappet tappet) => _tappets.IndexOf(tappet);

        public int InsertTappet(double dX)
        {
            int index = _tappets.Count(t => t.X <= dX);
            _tappets.Insert(index, new CAMTappet(dX));
            return index;
        }

        public void ModifyTappet(int nIndex, ICAMTappet tappet)
        {
            _tappets[nIndex] = tappet;
            _tappets = _tappets.OrderBy(t => t.X).ToList();
        }

        public void ModifyTappet(ICAMTappet oldTappet, ICAMTappet newTappet)
        {
            int index = _tappets.IndexOf(oldTappet);
            if (index >= 0)
                ModifyTappet(index, newTappet);
        }

        public void DeleteTappet(int nIndex) => _tappets.RemoveAt(nIndex);

        internal bool Remove(ICAMTappet tappet) => _tappets.Remove(tappet);

        internal CAMTappetTrack Copy()
        {
            var copy = new CAMTappetTrack(ID);
            copy._tappets = _tappets.Select(t => (ICAMTappet)t.Clone()).ToList();
            return copy;
        }
    }
}
