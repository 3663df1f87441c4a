using System;
using System.Windows.Forms;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The SoftMotion editor's service for other plug-ins: keeps the I/O mapping parameters of the
    /// SoftMotion drives up to date and fills the editors' mapping tables.
    /// </summary>
    public interface IStaticSoftMotionEditor
    {
        /// <summary>Updates the mapping of every drive below the device of the application.</summary>
        void UpdateMapping(Guid ApplicationGuid);

        void UpdateMapping(IDeviceObject3 doPLC);

        void DoAutoMapping(IConnectorEditorFrame editor, IConnector con, IDeviceObject doSM);

        void CalcMappingAddresses(ParamWriter pw, IConnector conSMDevice, uint uipnNoStandardMappings);

        int SetMappingTable(IConnector con, string sTableName, uint uiParamBase, DataGridView dgv);

        void UpdateMappingTable(IConnector con, DataGridView dgvInputs, DataGridView dgvOutputs, ref int iNumberInputs, ref int iNumberOutputs);

        void ReadMappingParamsFromConfig(IConnector con, int iNumberParams, uint uiParamBase, DataGridView dgv);

        void ReadParamsFromMappingTable(IConnector con, int iNumberParams, uint uiParamBase, DataGridView dgv);
    }
}
