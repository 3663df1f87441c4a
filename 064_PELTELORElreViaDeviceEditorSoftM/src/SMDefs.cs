using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Resources;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Threading;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.AddOnRegistry;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Engine.NewOnlineDialog;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Reporter;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.XmlExtensions;

using PELTELOR.ElreVia.UndoManager;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.Compiler;
using PELTELOR.ElreVia.DeviceObject.Prototypes;

using PELTELOR.Components.ElreVia.LibraryManager;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
  public enum DeviceConnectionState
  {
    UNKNOWN,
    CONNECTED,
    NOT_CONNECTED
  }

  public delegate IConnector GetConnectorT(Boolean bWrite);

  internal interface ISMDeviceContext
  {
    Guid GetAppGuid();
    /// <summary>
    /// bToModify selects whether the caller intends to change the device; read-only callers pass
    /// false.
    /// </summary>
    IDeviceObject GetDevice(Boolean bToModify);
    /// <summary>
    /// Pass true only when the connector will be written; pages read with false.
    /// </summary>
    IConnector3 GetConnector(Boolean bToModify);
    IConnectorEditorFrame GetConnectorEditorFrame();
  }

  /// <summary>
  /// Pages receive the login hooks in order BeforeLogin, AfterLogin, then BeforeLogout before going
  /// offline.
  /// </summary>
  internal interface ISMEditorPage : IEditorPage
  {
    void ReadParams();
    void BeforeLogin();
    void AfterLogin();
    void BeforeLogout();
  }

	/// <summary>
	/// Binds one editor value to a parameter set: readParamValue loads from it, writeParamValue
	/// stores into it.
	/// </summary>
	internal interface IParamBinder
	{
    void readParamValue(IParameterSet parSet);
    void writeParamValue(IParameterSet parSet);
	}

  internal interface ISoftMotionService
  {
    void RequestWritableConnector();
    IConnector Connector { get; }
    /// <summary>
    /// uiParamBase is the first parameter number used for the table's entries.
    /// </summary>
    int SetMappingTable(string sTableName, uint uiParamBase, DataGridView dgv);
    /// <summary>
    /// The two counts are passed by reference and are updated to the current number of inputs and
    /// outputs.
    /// </summary>
    void UpdateMappingTable(DataGridView dgvInputs, DataGridView dgvOutputs, ref int iNumberInputs, ref int iNumberOutputs);
    void ReadParamsFromMappingTable(int iNumberParams, uint uiParamBase, DataGridView dgv);
    void ReadMappingParamsFromConfig(int iNumberParams, uint uiParamBase, DataGridView dgv);
    void DoAutoMapping();
  }

}
