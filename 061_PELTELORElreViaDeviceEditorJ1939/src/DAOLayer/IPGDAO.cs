/*
 * Contract for parameter group storage: listing all groups or a PGN range, lookup by PGN, text
 * search, loading of related signals, saving and closing.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public interface IPGDAO
    {
        // Parameter group functionality
        List<ParameterGroup> GetAllPGs();
        List<ParameterGroup> GetAllPGsByRange(uint uiPgnMin, uint uiPgnMax);
        void LoadSignalRelations(List<ParameterGroup> list);
        void LoadSignalRelations(ParameterGroup pg);
        ParameterGroup FindPGByPGN(uint PGN);
        List<ParameterGroup> FindByText(string stSearchText);
        void Save(ParameterGroup pg);
        void Close();
        bool IsClosed();
    }
}
