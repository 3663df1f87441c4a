/*
 * Editor for a Sercos III module connector, built on the base editor. Reload first loads the
 * shared base state, then creates five pages that each get this editor, the frame and the
 * connector ID. Pages picks which of these to show: the module page always, either the real-time
 * data page or the drive page depending on the slave's FSP type, the init page unless it is hidden
 * and empty, and the oversampling page when it has data. Save saves every page, shown or not,
 * before the base commits the conditions.
 */
using System;
using System.Linq;

using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using System.Xml.XPath;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3ModulEditorBase : Sercos3BaseEditor
    {
        private SercosModulPage _modulPage;
        private SercosModulInitPage _modulInitPage;
        private SercosModulRealTimeDataPage _modulRealtimePage;
        private SercosModuleRealTimeDrive _modulDrivePage;
        private SercosOversamplingPage _overSamplingPage;

        public Sercos3ModulEditorBase()
        {
        }

        #region IEditor Members

        public override IEditorPage[] Pages
        {
            get
            {
                // for pages with information for realtime data or so
                bool bModuleParameter = true;
                // The count starts at 3 for the module page, the real-time or drive page, and the
                // init page. For example, a hidden and empty init page together with oversampling
                // data gives 3 − 1 + 1 = 3: the module, real-time or drive, and oversampling
                // pages.
                int nPageCounter = 3;

                IDeviceObject dObj = ConnectorEditorFrame.GetAssociatedDeviceObject(false);

                // Conditions is set by LoadData, so Reload must have run before Pages is read.
                if (SercosIIIAdaption.HideModuleParamPage && Conditions.Parameters.Count == 0)
                {
                    bModuleParameter = false;
                    nPageCounter--;
                }

                // check if the slave of tis device has fsp attribute
                bool bRTPage = false;
                IDeviceObject slaveDevice = GetSlaveDevice(dObj);

                if (slaveDevice != null)
                {
                    foreach (IConnector connector in slaveDevice.Connectors)
                    {
                        if (connector.HostParameterSet.Contains((long)Sercos3Constants.SERCOS_SLAVEFSPTYPE))
                        {
                            string stValue = connector.HostParameterSet.GetParameter((long)Sercos3Constants.SERCOS_SLAVEFSPTYPE).Value;
                            try
                            {
                                _3S.ElreVia.Core.LanguageModel.TypeClass tc;
                                object oValue;
                                // The FSP value is read as an IEC integer literal and masked with
                                // FSP_MASK. A drive, encoder or power-supply profile on any slave
                                // connector brings up the drive page instead of the real-time data
                                // page.
                                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(stValue, out oValue, out tc);
                                ulong ulFSPType = Convert.ToUInt32(oValue);
                                if ((ulFSPType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
                                {
                                    bRTPage = true;
                                }
                                if ((ulFSPType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_ENCODER)
                                {
                                    bRTPage = true;
                                }
                                if ((ulFSPType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_POWERSUPPLY)
                                {
                                    bRTPage = true;
                                }
                            }
                            catch { }
                        }
                    }
                }

                bool bOversampling = _overSamplingPage.HasData;
                if (bOversampling)
                {
                    nPageCounter++;
                }

                IEditorPage[] editPages = new IEditorPage[nPageCounter];

                // Pages are filled in display order, and c ends equal to nPageCounter because each
                // optional page is added under the same flag that counted it.
                int c = 0;
                editPages[c++] = _modulPage;
                if (!bRTPage)
                {
                    editPages[c++] = _modulRealtimePage;
                }
                else
                {
                    editPages[c++] = _modulDrivePage;
                }
                if (bModuleParameter)
                {
                    editPages[c++] = _modulInitPage;
                }
                if (bOversampling)
                {
                    editPages[c++] = _overSamplingPage;
                }

                return editPages;
            }
        }

        #endregion

        public override void Reload()
        {
            // The base state (conditions, oversampling data, file helper) is loaded first so it is
            // in place before the pages, which get this editor, reload.
            base.Reload();

            _modulPage = new SercosModulPage();
            _modulPage.Editor = this;
            _modulPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _modulPage.ConnectorId = ConnectorId;
            _modulPage.Reload();

            _modulInitPage = new SercosModulInitPage();
            _modulInitPage.Editor = this;
            _modulInitPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _modulInitPage.ConnectorId = ConnectorId;
            _modulInitPage.Reload();

            _modulRealtimePage = new SercosModulRealTimeDataPage();
            _modulRealtimePage.Editor = this;
            _modulRealtimePage.ConnectorEditorFrame = ConnectorEditorFrame;
            _modulRealtimePage.ConnectorId = ConnectorId;
            _modulRealtimePage.Reload();

            _modulDrivePage = new SercosModuleRealTimeDrive();
            _modulDrivePage.Editor = this;
            _modulDrivePage.ConnectorEditorFrame = ConnectorEditorFrame;
            _modulDrivePage.ConnectorId = ConnectorId;
            _modulDrivePage.Reload();

            _overSamplingPage = new SercosOversamplingPage();
            _overSamplingPage.Editor = this;
            _overSamplingPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _overSamplingPage.ConnectorId = ConnectorId;
            _overSamplingPage.Reload();
        }

        public override void Save(bool bCommit)
        {
            _modulPage.Save(bCommit);
            _modulInitPage.Save(bCommit);
            _modulRealtimePage.Save(bCommit);
            _modulDrivePage.Save(bCommit);
            _overSamplingPage.Save(bCommit);
            // The base runs last, so page changes are saved before the conditions are committed.
            base.Save(bCommit);
        }
    }
}
