/*
 * Loads, edits and saves the eight Profibus DP group names and each slave's group assignment for
 * the connector open in an editor. The constructor finds out whether that connector is a DP master
 * or a slave and, for a slave, finds its master's device and connector id. Load reads the groups
 * from the master connector's host parameters and the slaves through ProfibusData, then hands both
 * to the View. View must be set before Load or ChangeSelectedGroup runs. Edits arrive through
 * Groups, ChangeSelectedGroup and UpdatedSlave. Save writes the names back, to the editor's own
 * connector for a master or to the master device object for a slave, then saves each recorded
 * slave.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Controls;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
// using _3S.ElreVia.DeviceIdentification; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Groups
{
    class GroupController
    {
        #region Variablen

        /// <summary>
        /// Project of the configurator device, used for every device and object lookup.
        /// </summary>
        private int projectHandle;
        private IConnectorEditor editor;

        /// <summary>
        /// True when the editor's own connector is a DP master; this decides where groups are read
        /// from and written to.
        /// </summary>
        internal bool isMaster;

        private ProfibusData data;
        private List<ProfibusGroup> groups = new List<ProfibusGroup>();
        private List<SlaveConfig> slaves = new List<SlaveConfig>();
        /// <summary>
        /// Slaves whose group or station status changed; Save writes only these, each once.
        /// </summary>
        private List<SlaveConfig> updatedSlaves = new List<SlaveConfig>();

        private GroupForm _view = null;
        private Guid masterGuid = Guid.Empty;
        private Guid configGuid = Guid.Empty;
        /// <summary>
        /// Stays -1 when no master connector is found, so a slave-side Save matches no master
        /// connector.
        /// </summary>
        private int masterConID = -1;

        #endregion

        #region Konstruktor/Destruktor
        internal GroupController(IConnectorEditor editor)
        {
            this.editor = editor;
            // Read-only access here; only Save asks for an editable connector.
            IConnector con = this.GetConfiguratorConnector(false);
            if (con != null)
            {
                this.isMaster = (con.ModuleType == ModuleTypeIds.DpMaster);
                IMetaObject configurator = con.GetDeviceObject().MetaObject;
                projectHandle = configurator.ProjectHandle;
                configGuid = configurator.ObjectGuid;
                if (isMaster)
                {
                    // A master stores its own group names, so its own guid is the master guid.
                    masterGuid = configGuid;
                }
                else
                {
                    // For a slave, the master's device guid and connector id are kept so that Save
                    // can later open that device and find the same connector again.
                    IConnector masterCon = GetMasterConnector();
                    if (masterCon != null)
                    {
                        masterGuid = masterCon.GetDeviceObject().MetaObject.ObjectGuid;
                        masterConID = masterCon.ConnectorId;
                    }
                }
            }
        }
        #endregion

        #region Oeffentliche Funktionen

        #region Public Properties

        /// <summary>
        /// Created on first access, so every caller shares one ProfibusData.
        /// </summary>
        internal ProfibusData Data
        {
            get
            {
                if (data == null)
                    data = new PELTELOR.ElreVia.DeviceEditorProfibus.Data.ProfibusData();
                return data;
            }
        }

        public GroupForm View
        {
            get { return _view; }
            set { _view = value; }
        }

        internal DPGroup CurrentGroup
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Auswaehlen ob alle Slaves oder die der ausgewaehlten Gruppe angezeigt werden
        /// </summary>
        /// <param name="group"></param>
        internal void ChangeSelectedGroup(ProfibusGroup group)
        {
            // With no group, CurrentGroup becomes the empty mask 0 before the view refreshes.
            if (group != null)
                CurrentGroup = group.groupNumber;
            else
                CurrentGroup = 0;
            View.RefreshSlaveView();
        }

        internal GsdFile GetGSD(SlaveConfig slave)
        {
            // Resolves the slave's guid to its device object in this project, then asks the shared
            // GSD buffer for that device's GSD file.
            IDeviceObject dev = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slave.guid).Object as IDeviceObject;
            return APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(dev);
        }

        #endregion

        #region Eigenschaften
        internal List<ProfibusGroup> Groups
        {
            get { return this.groups; }
            set { this.groups = value; }
        }
        #endregion

        #region Speichern Funktionen

        internal void Save()
        {
            // A master writes the names straight into its own connector, fetched as editable.
            if (isMaster)
            {
                IConnector con = GetConfiguratorConnector(true);
                if (con != null)
                {
                    SaveGroups(con, groups);
                }
            }
            else
            {
                // A slave opens the master device for modification and writes the names into the
                // DpMaster connector whose id matches masterConID. Any exception is swallowed, so
                // commit stays false. The finally block always releases the object, and it commits
                // the changes only when the loop finished.
                IMetaObject masterBusParamIndexMetaObject = null;
                bool commit = false;
                try
                {
                    //Als Master die Gruppenbezeichnungen mit abspeichern
                    masterBusParamIndexMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, masterGuid);
                    IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(masterBusParamIndexMetaObject.Object);
                    foreach (IConnector masterCon in info.FindConnectors(ModuleTypeIds.DpMaster))
                    {
                        if (masterCon.ConnectorId == masterConID)
                        {
                            SaveGroups(masterCon, groups);
                        }
                    }
                    commit = true;
                }
                catch { }
                finally
                {
                    if (masterBusParamIndexMetaObject != null)
                        APEnvironment.ObjectMgr.SetObject(masterBusParamIndexMetaObject, commit);
                }
            }
            // Runs on both paths, even when saving the group names failed.
            this.SaveSlaves(updatedSlaves);
        }

        //Update Group and StationStatus Flags for each Slave
        private void SaveSlaves(List<SlaveConfig> updatedSlaves)
        {
            foreach (var slave in updatedSlaves)
            {
                this.Data.UpdateGroupAndStationStatus(projectHandle, slave);
            }
        }

        #endregion

        #region Hilfsfunktionen

        /// <summary>
        /// For a slave, ConfigManager finds the master from the slave's own connector.
        /// </summary>
        private IConnector GetMasterConnector()
        {
            if (isMaster)
                return GetConfiguratorConnector(false);
            return ConfigManager.GetPBMasterConnector(GetConfiguratorConnector(false));
        }

        private IConnector GetConfiguratorConnector(bool editable)
        {
            // The editable flag is passed on to the editor frame; reads use false, and Save uses
            // true.
            return editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, editable);
        }

        internal void UpdatedSlave(SlaveConfig slaveConfig)
        {
            // List.Contains keeps each slave in the list only once, however often it is reported.
            if (!updatedSlaves.Contains(slaveConfig))
                updatedSlaves.Add(slaveConfig);
        }
        internal void Load()
        {
            IConnector masterCon = GetMasterConnector();
            if (masterCon != null)
            {
                // Without a master connector, groups keeps its earlier list (empty at first) and
                // slaves stays as it was.
                groups = LoadGroups(masterCon);
            }
            // Slaves are loaded only when a master connector exists, like the group load above.
            if (masterCon != null)
                slaves = Data.LoadSlaves(masterCon.GetDeviceObject(), false);
            View.DisplayGroups(groups);
            View.DisplaySlaves(slaves);
            // A slave editor selects its own device in the list; a master editor selects the first
            // slave, if there is one.
            if (!isMaster)
            {
                View.SelectSlave(configGuid);
            }
            else
            {
                if (slaves.Count > 0)
                {
                    View.SelectSlave(slaves[0].guid);
                }
            }
        }

        private List<ProfibusGroup> LoadGroups(IConnector con)
        {
            List<ProfibusGroup> groups = new List<ProfibusGroup>();
            // Always builds eight groups. Group i gets parameter id GroupPrm.Id + i and bit mask 1
            // << i, so group 3 gets mask 8.
            for (int i = 0; i < 8; i++)
            {
                ProfibusGroup group = new ProfibusGroup();
                group.index = i;
                group.groupNumber = (DPGroup)(1 << i);//Maske auf Gruppennummer legen
                // A stored parameter gives the name through its VisibleName. With no parameter,
                // the default name is "Gr " plus the index, for example "Gr 0". When Contains is
                // true but GetParameter returns null, the name stays null.
                if (con.HostParameterSet.Contains(MasterParams.GroupPrm.Id + i))
                {
                    IParameter param = con.HostParameterSet.GetParameter(MasterParams.GroupPrm.Id + i);
                    if (param != null)
                    {
                        byte value;
                        byte.TryParse(param.Value, out value);
                        group.groupName = param.VisibleName;
                    }
                }
                else
                {
                    group.groupName = "Gr " + i.ToString();
                }
                groups.Add(group);
            }
            return groups;
        }

        /// <summary>
        /// Each group name lives in the VisibleName of host parameter GroupPrm.Id + index. A
        /// parameter whose name differs is removed and added again under the new name. A parameter
        /// that already matches is left alone.
        /// </summary>
        private void SaveGroups(IConnector con, List<ProfibusGroup> groups)
        {
            foreach (ProfibusGroup group in groups)
            {
                IParameter prm = null;
                if (con.HostParameterSet.Contains(MasterParams.GroupPrm.Id + group.index))
                {
                    prm = con.HostParameterSet.GetParameter(MasterParams.GroupPrm.Id + group.index);
                    if (prm.VisibleName != group.groupName)
                    {
                        con.HostParameterSet.RemoveParameter(MasterParams.GroupPrm.Id + group.index);
                        prm = null;
                    }
                }
                if (prm == null)
                {
                    // New group parameters are marked not to be downloaded, when the parameter
                    // supports IParameter5.
                    prm = con.HostParameterSet.AddParameter(MasterParams.GroupPrm.Id + group.index, group.groupName,
                    AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, MasterParams.GroupPrm.Type);
                    if (prm != null)
                    {
                        IParameter5 prmEx = prm as IParameter5;
                        if (prmEx != null)
                        {
                            prmEx.SetDownload(false);
                        }
                    }
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Plain holder for one group. index (0 to 7) picks the parameter id, and groupNumber is the
    /// single-bit mask for that group.
    /// </summary>
    class ProfibusGroup
    {
        internal int index;
        //Gruppennummer im Bus
        internal DPGroup groupNumber;
        //Gruppenname
        internal string groupName;
    }
}
