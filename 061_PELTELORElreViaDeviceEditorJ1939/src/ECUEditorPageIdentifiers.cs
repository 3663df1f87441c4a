using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Control;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC;
using PELTELOR.ElreVia.IecSqlApi.Implementation;
using PELTELOR.ElreVia.IecSqlApi.Interfaces;
using System.Xml.Serialization;
using static System.ComponentModel.TypeDescriptor;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using IEC = PELTELOR.ElreVia.IecSqlApi.Interfaces;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Messages.Serialization;
using PELTELOR.ElreVia.DeviceEditorJ1939.ListParser;
using PELTELOR.ElreVia.ControlCommands;
using PELTELOR.ElreVia.Core.MessageStorage;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Declaration order gives ECUEDITOR_PAGE 0 and SIGNALEDITOR_PAGE 1. Inserting a member
    /// renumbers the later ones.
    /// </summary>
    public enum ECUEditorPageIdentifiers
    {
        ECUEDITOR_PAGE,
        SIGNALEDITOR_PAGE
    };
}
