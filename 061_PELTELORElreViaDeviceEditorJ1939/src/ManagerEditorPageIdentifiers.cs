/*
 * Lists the pages of the manager editor, which currently has a single database page.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceEditor.Util;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// pages for SqlManagerObject
    /// </summary>
    public enum ManagerEditorPageIdentifiers
    {
        DATABASE_PAGE
    };
}
