using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.ObjectsWin.Messages;
using PELTELOR.ElreVia.IecSqlApi.Implementation;

using IEC = PELTELOR.ElreVia.IecSqlApi.Interfaces;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Online;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// pages for SqlManagerObject
    /// </summary>
    public enum ManagerEditorPageIdentifiers
    {
        /// <summary>
        /// The only member, with value 0. Appending new pages after it keeps existing values
        /// stable.
        /// </summary>
        DATABASE_PAGE
    };
}
