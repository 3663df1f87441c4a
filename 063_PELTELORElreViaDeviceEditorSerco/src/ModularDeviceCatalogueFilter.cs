/*
 * Catalogue filter that decides whether a module description may be offered for the single device
 * selected in the primary project, judged by interface strings on connectors. Match resolves the
 * selection. A selected slave is checked with its sub-object count minus one as target position. A
 * selected module is checked against its parent at its own Index minus one. CheckConstraints first
 * requires a common interface under the Sercos3 module prefix. It then collects OUT names from the
 * slave, narrows them while walking the slave's sub-objects in Index order up to the target
 * position, and accepts the candidate when one of its connectors offers a matching IN name.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [TypeGuid("{23DC158C-CE17-4209-8F54-97D702C2FBC4}")]
    public class ModularDeviceCatalogueFilter : IDeviceCatalogueFilter
    {
        /// <summary>
        /// iIndex is compared against the Index of each sub-object, and device is the candidate
        /// module description being tested.
        /// </summary>
        bool CheckConstraints(int iProjectHandle, IDeviceObject2 slavedevice, int iIndex, IDeviceDescription device)
        {
            bool bResult = false;
            List<string> lmatches = new List<string>();
            // Interface strings of this form are prefix, ".Connector.", a direction, a dot and a
            // name. The remainder is uppercased and split on dots, and only exactly two parts
            // count, e.g. the tail "Out.Ab" gives OUT and AB, so direction and name compare
            // case-insensitively.
            string stprefixFlexiAddOn = Sercos3DeviceDescriptionConverter.INTERFACE_COMMON_SERCOS3_MODULE + ".Connector.";
            string stprefixClassIII = Sercos3DeviceDescriptionConverter.INTERFACE_COMMON_SERCOS3_MODULE;
            bool bClassIII = false;
            foreach (IConnector7 connector in slavedevice.Connectors)
            {
                if (connector.AdditionalInterfaces.Count > 0)
                {
                    foreach (String stInterface in connector.AdditionalInterfaces)
                    {
                        if (stInterface.StartsWith(stprefixFlexiAddOn))
                        {
                            string[] stparts = stInterface.Substring(stprefixFlexiAddOn.Length).ToUpperInvariant().Split(new char[] { '.' });

                            if ((stparts.Length == 2) && (stparts[0] == "OUT"))
                            {
                                lmatches.Add(stparts[1]);
                            }
                        }
                        else if (stInterface.StartsWith(stprefixClassIII))
                        {
                            // Being an else branch, names under the connector prefix never count
                            // here. Any other interface under the module prefix must appear
                            // verbatim, case-sensitive, on some connector of the candidate.
                            foreach (IConnector7 modconnector in device.Connectors)
                            {
                                foreach (string modinterface in modconnector.AdditionalInterfaces)
                                {
                                    if (stInterface == modinterface)
                                        bClassIII = true;
                                }
                            }
                        }
                    }
                }
            }
            // Without a shared module interface the candidate is rejected before any OUT name is
            // looked at.
            if (!bClassIII)
                return false;


            if (slavedevice.MetaObject.SubObjectGuids.Length > 0)
            {
                // SortedList orders the sub-objects by Index so the walk below runs in position
                // order, and its Add throws on a duplicate Index. Sub-objects that cannot be read
                // are left out.
                SortedList<int, Guid> slistSortObj = new SortedList<int, System.Guid>();
                foreach (Guid sobjguid in slavedevice.MetaObject.SubObjectGuids)
                {
                    IMetaObject subo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, sobjguid);
                    if (subo != null)
                        slistSortObj.Add(subo.Index, sobjguid);
                }


                foreach (Guid guid in slistSortObj.Values)
                {
                    // The sorted list keeps only guids, so each sub-object is read again here.
                    IMetaObject subo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guid);
                    if (subo.Object is IDeviceObject2)
                    {
                        foreach (IConnector7 connector in (subo.Object as IDeviceObject2).Connectors)
                        {
                            if (connector.AdditionalInterfaces.Count > 0)
                            {
                                bool b500kbaud = false;
                                bool b2MBaud = false;
                                // These flags are reset for each connector. bClear makes the first
                                // FLM output at the target position replace the slave-level names,
                                // and later FLM outputs on the same connector are added to that
                                // new list.
                                bool bClear = true;

                                foreach (String stInterface in connector.AdditionalInterfaces)
                                {
                                    if (stInterface.StartsWith(stprefixFlexiAddOn))
                                    {
                                        string[] stparts = stInterface.Substring(stprefixFlexiAddOn.Length).ToUpperInvariant().Split(new char[] { '.' });

                                        if ((stparts.Length == 2) && (stparts[0] == "OUT"))
                                        {
                                            // The baud suffix checks run on every OUT name of
                                            // every walked sub-object, not only the one at the
                                            // target position.
                                            if (stparts[1].EndsWith("500KBAUD"))
                                            {
                                                b500kbaud = true;
                                            }
                                            if (stparts[1].EndsWith("2MBAUD"))
                                            {
                                                b2MBaud = true;
                                            }
                                            if (iIndex == subo.Index)
                                            {
                                                if (stparts[1].StartsWith("FLM"))
                                                {
                                                    if (bClear)
                                                    {
                                                        lmatches.Clear();
                                                        bClear = false;

                                                    }
                                                    lmatches.Add(stparts[1]);
                                                }

                                            }
                                        }
                                    }
                                }
                                // Example: lmatches holds AB500KBAUD and CD2MBAUD and this
                                // connector has only a 500KBAUD output, so lmatches becomes just
                                // AB500KBAUD. The narrowing is cumulative across connectors and
                                // sub-objects.
                                if (b500kbaud | b2MBaud)
                                {
                                    List<string> matches = new List<string>();
                                    foreach (string match in lmatches)
                                    {
                                        if (b500kbaud && match.EndsWith("500KBAUD"))
                                        {
                                            matches.Add(match);
                                        }
                                        if (b2MBaud && match.EndsWith("2MBAUD"))
                                        {
                                            matches.Add(match);
                                        }
                                    }
                                    lmatches = matches;
                                }
                            }
                        }
                    }
                    // Sub-objects after the target position are never examined. If no Index equals
                    // iIndex, every sub-object is walked.
                    if (iIndex == subo.Index)
                        break;
                }
            }
            
            // The candidate is accepted at the first of its connector interfaces that is an IN
            // entry whose name equals a remaining match. An empty lmatches therefore always
            // rejects.
            foreach (string match in lmatches)
            {
                foreach (IConnector7 modconnector in device.Connectors)
                {
                    foreach (string modinterface in modconnector.AdditionalInterfaces)
                    {
                        if (modinterface.StartsWith(stprefixFlexiAddOn))
                        {
                            string[] stparts = modinterface.Substring(stprefixFlexiAddOn.Length).ToUpperInvariant().Split(new char[] { '.' });

                            if ((stparts.Length == 2) && (stparts[1] == match) && (stparts[0] == "IN"))
                                return true;
                        }
                    }
                }
            }
            return bResult;
        }

        public bool Match(IDeviceDescription device)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return false;

            // Exactly one selected node is required; none or several reject every candidate.
            ISVNode[] selectednodes = project.SelectedSVNodes;
            if ((selectednodes == null) || (selectednodes.Length == 0))
                return false;
            if (selectednodes.Length > 1)
                return false;
            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(selectednodes[0].ProjectHandle, selectednodes[0].ObjectGuid);
            // The stub's type is checked first so that only device objects are opened for reading.
            if (typeof(IDeviceObject2).IsAssignableFrom(metaObject.ObjectType))
            {
                bool bSlave = true;
                bool bModul = true;
                // Both flags start true and may be changed through ref by CheckDeviceProperties;
                // the search continues when either is still true.
                Sercos3Notification.CheckDeviceProperties(metaObject,ref bSlave, Sercos3Constants.SERCOSSLAVE_TYPE);
                Sercos3Notification.CheckDeviceProperties(metaObject,ref bModul, Sercos3Constants.SERCOSMODUL_TYPE);
                if ((bSlave) | (bModul))
                {
                    IMetaObject metaObjectOpen = APEnvironment.ObjectMgr.GetObjectToRead(selectednodes[0].ProjectHandle, selectednodes[0].ObjectGuid);
                    if (metaObjectOpen != null)
                    {
                        IDeviceObject2 slavedevice = (IDeviceObject2)metaObjectOpen.Object;
                        if ((slavedevice.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE) && (device.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE))
                        {
                            // Selected slave, candidate module: the target position is the
                            // sub-object count minus one, e.g. 2 for three sub-objects.
                            return CheckConstraints(selectednodes[0].ProjectHandle, slavedevice, slavedevice.MetaObject.SubObjectGuids.Length - 1, device);
                        }
                        else
                        {
                            if ((slavedevice.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE) && (device.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE))
                            {
                                // Selected module, candidate module: the parent device is opened
                                // and checked at the selected module's Index minus one. For a
                                // module at Index 4 the target is 3, so the walk stops at the
                                // sub-object before it.
                                IMetaObject metaObjectModulOpen = APEnvironment.ObjectMgr.GetObjectToRead(selectednodes[0].ProjectHandle, slavedevice.MetaObject.ParentObjectGuid);

                                if ((metaObjectOpen != null) && (metaObjectOpen.Object is IDeviceObject2))
                                {
                                    IDeviceObject2 modul = metaObjectModulOpen.Object as IDeviceObject2;
                                    return CheckConstraints(selectednodes[0].ProjectHandle, modul, slavedevice.MetaObject.Index - 1, device);
                                }
                            }

                        }
                    }
                }
            }

            // Every other combination of selection and candidate type is rejected.
            return false;
        }
    }
}
