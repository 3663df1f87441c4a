/*
 * Contract for signal storage: listing all signals, lookup by SPN or PGN, text search, saving and
 * closing.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public interface ISignalDAO
    {
        // Signal functionality
        List<Signal> GetAllSignals();
        List<Signal> FindSignalsBySPN(uint SPN);
        List<Signal> FindSignalsByPGN(uint PGN);
        List<Signal> FindByText(string stSearchText);
        void Save(Signal signal);
        void Close();
        bool IsClosed();
    }
}
