/*
 * Base editor for Sercos III slave and module connectors. It holds the state that its pages share:
 * the conditions, the XML file helper, the oversampling data and the master cycle time. LoadData
 * fills these from the editor frame and the connector ID, so both must be set before Reload. It
 * also walks up the object tree to find the owning slave, and counts for each oversampling domain
 * how many connectors under that slave use it. Save commits the conditions only when asked to.
 */
using System;
using System.Windows.Forms;

using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using System.Xml.XPath;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3BaseEditor : IConnectorEditor, IBaseDeviceEditor
    {
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;

        private Sercos3Conditions _conditions;
        private OversamplingData _ovsData;
        private Sercos3XMLFileHelper _filehelper;

        /// <summary>
        /// Stays 0 until a master device is found, and keeps its last value when a later load finds
        /// no master.
        /// </summary>
        private long _lMasterCycleTime;

        internal Sercos3Conditions Conditions
        {
            get { return _conditions; }
        }

        internal OversamplingData OVSData
        {
            get { return _ovsData; }
        }

        internal Sercos3XMLFileHelper Filehelper
        {
            get { return _filehelper; }
        }

        internal long MasterCycleTime
        {
            get { return _lMasterCycleTime; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        #region IConnectorEditor Members

        public virtual IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                _ParentFrame = value;
            }
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        public bool HideGenericEditor
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region IConnectorEditor Members

        public virtual IEditorPage[] Pages
        {
            get 
            { 
                return null; 
            }
        }

        #endregion
        
        /// <summary>
        /// Walks the parent chain upward, starting at the parent of the given device rather than
        /// the device itself. It returns the first ancestor that is either an explicit connector of
        /// slave type, in which case that connector's device object is returned, or a device object
        /// of slave type. It returns null when the chain ends or a parent cannot be read.
        /// </summary>
        internal static IDeviceObject GetSlaveDevice(IDeviceObject moduledevice)
        {
            IMetaObject moduleObject = moduledevice.MetaObject;
            if (moduleObject != null)
            {
                IMetaObject deviceObject = moduleObject;
                while (deviceObject != null && deviceObject.ParentObjectGuid != Guid.Empty)
                {
                    deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.ProjectHandle, deviceObject.ParentObjectGuid);
                    if (deviceObject != null)
                    {
                        IDeviceObject realrdev = null;
                        try
                        {
                            if (deviceObject.Object is IExplicitConnector)
                            {
                                IExplicitConnector explcon = deviceObject.Object as IExplicitConnector;
                                if (explcon != null)
                                {
                                    if (explcon.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
                                    {
                                        realrdev = explcon.GetDeviceObject();
                                        return realrdev;
                                    }
                                }
                            }
                            if (deviceObject.Object is IDeviceObject)
                            {
                                realrdev = deviceObject.Object as IDeviceObject;
                                if (realrdev != null && realrdev.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
                                {
                                    return realrdev;
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            return null;
        }

        internal bool CalcOversamplingInstances(IDeviceObject device)
        {
            // Passes Guid.Empty as the module to skip.
            return CalcOversamplingInstances(device, Guid.Empty);
        }

        /// <summary>
        /// Counts, for each oversampling domain i, the connectors of the slave and its slave or
        /// module children whose parameter FIRSTOVERSAMPLINGDATA + 16·i holds a value above 0. Any
        /// child whose guid equals skipModuleGuid is left out of the count. It then writes the
        /// counts into the domain list and returns true if at least one count changed. For example,
        /// with three domains the parameters read are FIRST, FIRST+16 and FIRST+32. It returns
        /// false when no slave is found.
        /// </summary>
        internal bool CalcOversamplingInstances(IDeviceObject device, Guid skipModuleGuid)
        {
            bool bChanged = false;
            IDeviceObject slaveDevice = GetSlaveDevice(device);
            if (slaveDevice != null)
            {
                uint[] arInst = new uint[_ovsData.DomainList.Count];
                foreach (Guid childGuid in slaveDevice.MetaObject.SubObjectGuids)
                {
                    if (childGuid != skipModuleGuid) // exclude the given module
                    {
                        IMetaObject childMO = APEnvironment.ObjectMgr.GetObjectToRead(slaveDevice.MetaObject.ProjectHandle, childGuid);
                        IDeviceObject child = childMO.Object as IDeviceObject;
                        if (child != null)
                        {
                            if (child.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE || child.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE)
                            {
                                foreach (IConnector connector in child.Connectors)
                                {
                                    long lParam = Sercos3Constants.FIRSTOVERSAMPLINGDATA;
                                    for (int i = 0; i < arInst.Length; i++)
                                    {
                                        string stValue; // here we must look at ALL connectors -> also the safety ones
                                        if (SercosOversamplingHelper.GetParameterValue(connector.HostParameterSet, lParam, out stValue))
                                        {
                                            ushort usVal;
                                            // A value that does not parse leaves usVal at 0, so
                                            // that connector does not count for the domain.
                                            UInt16.TryParse(stValue, out usVal);
                                            if (usVal > 0)
                                            {
                                                arInst[i]++;
                                            }
                                        }
                                        lParam += 16; // next option parameter
                                    }
                                }
                            }
                        }
                    }
                }
                for (int i = 0; i < arInst.Length; i++)
                {
                    if (_ovsData.DomainList[i].NbrOfInstances!=arInst[i])
                    {
                        _ovsData.DomainList[i].NbrOfInstances = arInst[i];
                        bChanged = true;
                    }
                }
            }
            return bChanged;
        }

        public void LoadData()
        {
            if (_ParentFrame != null)
            {
                IConnector connector = _ParentFrame.GetConnector(_ConnectorId, false);
                IDeviceObject deviceObject = _ParentFrame.GetAssociatedDeviceObject(false);
                IDeviceObject dtvMaster = Sercos3Notification.GetMasterDevice(deviceObject);

                // The file helper is created first because Sercos3Conditions is built with it.
                _filehelper = new Sercos3XMLFileHelper(deviceObject);
                _conditions = new Sercos3Conditions(_ParentFrame, _ConnectorId, _filehelper );
                if ((dtvMaster != null))
                {
                    // The cycle time is read before OVSData, which takes it as input.
                    // CalcOversamplingInstances then needs the _ovsData just built. Without a
                    // master, both keep their earlier values.
                    _lMasterCycleTime = SercosOversamplingHelper.GetMasterCycleTime(dtvMaster);
                    _ovsData = SercosOversamplingHelper.OVSData(connector, _filehelper, _lMasterCycleTime);
                    CalcOversamplingInstances(deviceObject);
                }
            }
        }  
        
        public virtual void Reload()
        {
            LoadData();
        }

        /// <summary>
        /// A save without commit does nothing here. A save with commit writes the condition
        /// changes, provided LoadData has run.
        /// </summary>
        public virtual void Save(bool bCommit)
        {
            if (bCommit && _conditions != null)
            {
                _conditions.SaveChanges();
            }
        }
    }
}
