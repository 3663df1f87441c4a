/*
 * Finds the signal name for an SPN given as text by querying the default J1939 database, falling
 * back to UnkownSpn.
 */
using PELTELOR.ElreVia.DeviceEditorJ1939.Extensions;
using System;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    internal static class SpnConverter
    {
        public static string Convert(string stText)
        {
            string szText = SpnStrings.UnkownSpn;
            try
            {
                uint uiSpn = uint.Parse(stText);
                // Opens the database on every call; the using block disposes the factory
                // afterwards.
                using (var daoFactory = DAOLayer.DAOFactory.GetDaoFactory(Path.Combine(J1939Helper.GetDatabaseFolder(), J1939Constants.DEFAULT_DATABASE_NAME)))
                {
                    var signalDao = daoFactory.GetSignalDao();
                    var signals = signalDao.FindSignalsBySPN(uiSpn);
                    // When several signals share the SPN the first one wins; no match, bad text or
                    // a database failure keep the fallback.
                    if (signals.Any())
                    {
                        szText = signals[0].sName;
                    }
                    signalDao.Close();
                }
            }
            catch
            {
            }
            return szText;
        }
    }
}
