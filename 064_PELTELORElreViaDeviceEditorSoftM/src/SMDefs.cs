/*
 * Declares the shared contracts of the soft-motion device editor: a connection-state enum, a
 * delegate that yields a connector from one Boolean, a context giving access to the application
 * Guid, device, connector and editor frame, and interfaces for editor pages, parameter binding and
 * mapping-table handling.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Resources;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Threading;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.AddOnRegistry;
using _3S.ElreVia.Core.Engine;
using _3S.ElreVia.Core.Engine.NewOnlineDialog;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.Core.Logging;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Reporter;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Utilities.XmlExtensions;

using _3S.ElreVia.UndoManager;

using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceObject.Compiler;
using _3S.ElreVia.DeviceObject.Prototypes;

using _3S.Components.ElreVia.LibraryManager;

using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
  /// <summary>
  /// UNKNOWN is the first member, so an unassigned DeviceConnectionState field defaults to UNKNOWN.
  /// </summary>
  public enum DeviceConnectionState
  {
    UNKNOWN,
    CONNECTED,
    NOT_CONNECTED
  }

  public delegate IConnector GetConnectorT(Boolean bWrite);

  /// <summary>
  /// VarReferenceHelper treats a null GetDevice(false) result or a Guid.Empty application Guid from
  /// this context as "no reference available".
  /// </summary>
  internal interface ISMDeviceContext
  {
    Guid GetAppGuid();
    IDeviceObject GetDevice(Boolean bToModify);
    IConnector3 GetConnector(Boolean bToModify);
    IConnectorEditorFrame GetConnectorEditorFrame();
  }

  /// <summary>
  /// Adds to IEditorPage a parameter-read hook and hooks around login and logout.
  /// </summary>
  internal interface ISMEditorPage : IEditorPage
  {
    void ReadParams();
    void BeforeLogin();
    void AfterLogin();
    void BeforeLogout();
  }

	internal interface IParamBinder
	{
    void readParamValue(IParameterSet parSet);
    void writeParamValue(IParameterSet parSet);
	}

  /// <summary>
  /// UpdateMappingTable takes both counts by ref, so an implementation can read the caller's counts
  /// and replace them.
  /// </summary>
  internal interface ISoftMotionService
  {
    void RequestWritableConnector();
    IConnector Connector { get; }
    int SetMappingTable(string sTableName, uint uiParamBase, DataGridView dgv);
    void UpdateMappingTable(DataGridView dgvInputs, DataGridView dgvOutputs, ref int iNumberInputs, ref int iNumberOutputs);
    void ReadParamsFromMappingTable(int iNumberParams, uint uiParamBase, DataGridView dgv);
    void ReadMappingParamsFromConfig(int iNumberParams, uint uiParamBase, DataGridView dgv);
    void DoAutoMapping();
  }

}
