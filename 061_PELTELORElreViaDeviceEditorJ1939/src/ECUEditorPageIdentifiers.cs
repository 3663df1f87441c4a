/*
 * Identifies the two pages of the ECU editor, the ECU page and the signal editor page.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC;
using System.Xml.Serialization;
using static System.ComponentModel.TypeDescriptor;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public enum ECUEditorPageIdentifiers
    {
        ECUEDITOR_PAGE,
        SIGNALEDITOR_PAGE
    };
}
