/*
 * Looks up the name of a parameter group, given as decimal PGN text, in the default J1939
 * database. It returns SpnStrings.UnkownSpn when the group is absent or any step throws, since the
 * catch below discards every exception.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    static class PgnConverter
    {
        public static string Convert(string stText)
        {
            string spnName = SpnStrings.UnkownSpn;
            try
            {
            var currentPgn = new PGN();
            currentPgn.uiPGN = uint.Parse(stText);

            //preferred PGN
            if (currentPgn.Type == ParameterGroup.PGType.P2P)
            {
                // Peer-to-peer groups get their PDU-specific field zeroed before uiPGN is read
                // back for the lookup.
                currentPgn.PDUSpecific = 0;
            }

                using (var daoFactory = DAOFactory.GetDaoFactory(Path.Combine(J1939Helper.GetDatabaseFolder(), J1939Constants.DEFAULT_DATABASE_NAME)))
            {
                var pgDao = daoFactory.GetPgDao();
                    var foundPgn = pgDao.FindPGByPGN(currentPgn.uiPGN);

                if(foundPgn != null)
                    spnName = foundPgn.sName;

                pgDao.Close();
            }
            }
            catch { }

            return spnName;
        }
    }
}
