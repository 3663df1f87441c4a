/*
 * Builds, stores and checks the Sercos III cross-communication list of a master device.
 * GetAllCrossCommunication walks the project tree below the master and collects the function group
 * channels that may act as producer or consumer. LoadConfig and SaveConfig move a list of
 * producer-consumer links to and from numbered host parameters on one master connector, using two
 * parameters per link. CheckCCSettings loads the saved links of each master connector and reports
 * any link whose producer or consumer is no longer offered by the tree. SaveConfig writes one
 * parameter pair per consumer and LoadConfig merges pairs back into one entry per producer, so
 * both must keep the same ids, struct members and quoting.
 */
using _3S.ElreVia;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Only static members; the class keeps no state of its own, and a saved list lives in the
    /// connector's host parameter set.
    /// </summary>
    class Sercos3CrossConfigHelper
    {
        /// <summary>
        /// Returns the candidates for cross communication, not configured links: an input channel
        /// becomes an entry with only a producer filled in, an output channel becomes an entry with
        /// one consumer. The list is empty when the feature is unavailable or a master connector
        /// declines it.
        /// </summary>
        public static List<CrossCommunication> GetAllCrossCommunication(IDeviceObject masterdevice)
        {
            bool useTopologicalIndex = false;
            List<CrossCommunication> result = new List<CrossCommunication>();

            // A global switch; when it is off no tree walk happens and callers such as
            // CheckCCSettings compare against an empty list.
            if (!SercosIIIAdaption.IsCCSupported)
            {
                return result;
            }

            // Chooses how slave addresses are found: by topology index through
            // Sercos3ConfigHelper, or by reading each slave's own topological address parameter
            // below.
            useTopologicalIndex = Sercos3ConfigHelper.TopologyAddressByIndex(masterdevice);

            // A master connector that carries the support parameter can veto the whole list: an
            // empty value, or any text that doesn't parse as true, leaves supportCC false and
            // returns the empty result. Connectors without that parameter don't block.
            foreach (IConnector con in masterdevice.Connectors)
            {
                if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SUPPORTSCC))
                {
                    bool supportCC = false;
                    IParameter param = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SUPPORTSCC);
                    if (!string.IsNullOrEmpty(param.Value))
                    {
                        bool.TryParse(param.Value, out supportCC);
                    }
                    if (!supportCC)
                        return result;
                }
            }

            foreach(Guid guid in masterdevice.MetaObject.SubObjectGuids)
            {
                // Direct children of the master are read through the object manager; missing
                // objects and children that aren't device objects are skipped.
                IMetaObject metaSlave = APEnvironment.ObjectMgr.GetObjectToRead(masterdevice.MetaObject.ProjectHandle, guid);
                if (metaSlave != null && metaSlave.Object is IDeviceObject)
                {
                    IDeviceObject slaveobject = metaSlave.Object as IDeviceObject;
                    // Only children of the slave type count as slaves here; other device types
                    // under the master add nothing.
                    if (slaveobject.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
                    {
                        // Starts at 0, so a slave with no usable address entry is reported with
                        // address 0.
                        ushort slaveaddress = 0;

                        if (useTopologicalIndex)
                        {
                            // The result of the index lookup is used as-is.
                            slaveaddress = Sercos3ConfigHelper.GetTopologyAddressByIndex(slaveobject);
                        }
                        else
                        {
                            // get topological address
                            foreach (IConnector slavecon in slaveobject.Connectors)
                            {
                                // Each connector holding the address parameter overwrites
                                // slaveaddress, so with several such connectors the last one wins.
                                // A value that fails to parse sets the address to 0, because
                                // ushort.TryParse writes 0 on failure.
                                if (slavecon.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
                                {
                                    IParameter param = slavecon.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS);
                                    if (!string.IsNullOrEmpty(param.Value))
                                    {
                                        ushort.TryParse(param.Value, out slaveaddress);
                                    }
                                }
                            }
                        }

                        // Walks the children of the slave, both slave- and module-typed. Entries
                        // take their name and GUID from the slave itself, not from the child, so
                        // all modules of one slave share that slave's identity and address.
                        foreach (Guid submodguid in metaSlave.SubObjectGuids)
                        {
                            IMetaObject metaSubmod = APEnvironment.ObjectMgr.GetObjectToRead(masterdevice.MetaObject.ProjectHandle, submodguid);
                            if (metaSubmod != null && metaSubmod.Object is IDeviceObject)
                            {
                                IDeviceObject slavemodobject = metaSubmod.Object as IDeviceObject;
                                if (slavemodobject.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE
                                    || slavemodobject.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE)
                                {
                                    // A new helper per child device; GetFunctionGroups supplies
                                    // the input (PDIn) and output (PDOut) channel data tested
                                    // below.
                                    Sercos3ConfigHelper helper = new Sercos3ConfigHelper(slavemodobject);
                                    var functiongroups = helper.GetFunctionGroups();
                                    foreach (FunctionGroupItem fg in functiongroups)
                                    {
                                        // An input channel qualifies only if it has a width, its
                                        // disable-inputs bit is clear in uiConfigFG, and it is
                                        // marked configurable. For example, if uiConfigFG has the
                                        // CONSTANT_CONFIGFG_DISABLEINPUTS bit set, the AND is
                                        // non-zero and the channel is skipped.
                                        if (fg.PDIn.uiChannelWidth > 0 && ((fg.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0) && fg.PDIn.bConfigurableAsCC)
                                        {
                                            // output from a AT
                                            CrossCommunication cc = new CrossCommunication();
                                            // The channel's own IDN is preferred; when it is 0 the
                                            // function group's IDN is used instead.
                                            if (fg.PDIn.EIDN.Bin != 0)
                                                cc.Producer.IDN.Bin = fg.PDIn.EIDN.Bin;
                                            else
                                                cc.Producer.IDN.Bin = fg.EIDN.Bin;
                                            cc.Producer.usTopologicalAddress = slaveaddress;
                                            cc.Producer.stName = metaSlave.Name;
                                            cc.Producer.stIDNName = fg.stName;
                                            cc.Producer.ObjectGuid = metaSlave.ObjectGuid;
                                            result.Add(cc);
                                        }
                                        // Same three tests for the output side, using the
                                        // disable-outputs bit; a function group may yield both a
                                        // producer entry and a consumer entry.
                                        if (fg.PDOut.uiChannelWidth > 0 && ((fg.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0) && fg.PDOut.bConfigurableAsCC)
                                        {
                                            // input to a AT
                                            CrossCommunication cc = new CrossCommunication();
                                            CCSetting setting = new CCSetting();
                                            // Same fallback as above: the output channel's IDN,
                                            // else the function group's IDN when the channel's is
                                            // 0.
                                            if (fg.PDOut.EIDN.Bin != 0)
                                                setting.IDN.Bin = fg.PDOut.EIDN.Bin;
                                            else
                                                setting.IDN.Bin = fg.EIDN.Bin;
                                            setting.usTopologicalAddress = slaveaddress;
                                            // The producer side of a consumer entry receives only
                                            // the slave address; its IDN, name and GUID are left
                                            // as the CrossCommunication constructor set them.
                                            cc.Producer.usTopologicalAddress = slaveaddress;
                                            setting.stName = metaSlave.Name;
                                            setting.stIDNName = fg.stName;
                                            setting.ObjectGuid = metaSlave.ObjectGuid;
                                            cc.Consumer.Add(setting);
                                            result.Add(cc);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // Orders entries by producer name and IDN, or by the first consumer's when the
            // producer has no name (see CCComparer).
            result.Sort(new CCComparer());
            return result;
        }

        /// <summary>
        /// Reads the saved links of one connector. The count parameter says how many parameter
        /// pairs to read, and pairs that share a producer are merged into one entry holding several
        /// consumers.
        /// </summary>
        public static List<CrossCommunication> LoadConfig(IConnector con)
        {
            List<CrossCommunication> result = new List<CrossCommunication>();
            int count = 0;
            // Position ids number the producer and consumer of each pair in sequence: pair 0 gets
            // base and base+1, pair 1 gets base+2 and base+3. These ids let CheckCCSettings point
            // its messages at a specific entry.
            long position = Sercos3Constants.SERCOS_CC_POSITION_ID;

            int projHandle = con.GetDeviceObject().MetaObject.ProjectHandle;
            IParameter param = null;
            // Without the count parameter, or with a value that doesn't parse as int, count stays
            // 0 and an empty list is returned.
            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_NUMBEROFCC))
            {
                param = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_NUMBEROFCC);
                if (!string.IsNullOrEmpty(param.Value))
                {
                    int.TryParse(param.Value, out count);
                }
            }

            for (int i = 0; i < count; i++)
            {
                // Pair i occupies ids FIRSTCCPARAMETER + 2i and the next one; for example, i = 2
                // reads first+4 (addresses, IDNs, cycle time) and first+5 (names, GUIDs).
                long paramid = Sercos3Constants.SERCOS_FIRSTCCPARAMETER + i * 2;
                CrossCommunication cc = new CrossCommunication();
                // Positions advance even when the pair is skipped below, so numbering stays tied
                // to the pair index.
                cc.Producer.lPositionId = position++;
                CCSetting consumer = new CCSetting();
                consumer.lPositionId = position++;
                cc.Consumer.Add(consumer);
                // A pair is used only if both of its parameters exist; otherwise nothing is added
                // for this index.
                if (con.HostParameterSet.Contains(paramid) && con.HostParameterSet.Contains(paramid + 1))
                {
                    if (con.HostParameterSet.Contains(paramid))
                    {
                        IDataElement subele;
                        param = con.HostParameterSet.GetParameter(paramid);
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERTOPOLOGICALADDRESS))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERTOPOLOGICALADDRESS];
                            if (!string.IsNullOrEmpty(subele.Value))
                                ushort.TryParse(subele.Value, out cc.Producer.usTopologicalAddress);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERIDN))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERIDN];
                            // SaveConfig wraps IDNs in single quotes, so the quotes are removed
                            // before parsing.
                            if (!string.IsNullOrEmpty(subele.Value))
                                cc.Producer.IDN.Parse(subele.Value.Replace("'", string.Empty));
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERTOPOLOGICALADDRESS))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERTOPOLOGICALADDRESS];
                            if (!string.IsNullOrEmpty(subele.Value))
                                ushort.TryParse(subele.Value, out consumer.usTopologicalAddress);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERIDN))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERIDN];
                            if (!string.IsNullOrEmpty(subele.Value))
                                consumer.IDN.Parse(subele.Value.Replace("'", string.Empty));
                        }
                        // The cycle time is kept on the link, not on the consumer. When pairs are
                        // merged, only the first entry's cycle time survives.
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CYCLETIME))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_CYCLETIME];
                            if (!string.IsNullOrEmpty(subele.Value))
                                uint.TryParse(subele.Value, out cc.uiCycleTime);
                        }
                    }

                    paramid++;

                    if (con.HostParameterSet.Contains(paramid))
                    {
                        IDataElement subele;
                        param = con.HostParameterSet.GetParameter(paramid);
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERNAME))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERNAME];
                            cc.Producer.stName = subele.Value.Replace("'", string.Empty);
                            // The object GUID is stored in the name element's user comment; new
                            // Guid throws FormatException if that comment isn't in a GUID format,
                            // and the exception isn't caught here.
                            cc.Producer.ObjectGuid = new Guid(subele.UserComment);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERIDNNAME))
                        {
                            cc.Producer.stIDNName = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERIDNNAME].Value.Replace("'", string.Empty);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERNAME))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERNAME];
                            consumer.stName = subele.Value.Replace("'", string.Empty);
                            consumer.ObjectGuid = new Guid(subele.UserComment);
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERIDNNAME))
                        {
                            consumer.stIDNName = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERIDNNAME].Value.Replace("'", string.Empty);
                        }
                    }

                    // check for consumers of the same producer
                    bool newcc = true;
                    foreach (CrossCommunication exists in result)
                    {
                        if (cc.Producer.IDN.Bin == exists.Producer.IDN.Bin && cc.Producer.ObjectGuid == exists.Producer.ObjectGuid && cc.Producer.stIDNName == exists.Producer.stIDNName)
                        {
                            newcc = false;
                            exists.Consumer.AddRange(cc.Consumer);
                        }
                    }

                    if (newcc)
                        result.Add(cc);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the list as parameter pairs inside a section named CrossCommunication. Parameters
        /// at an id are reused when their visible name still fits; others are replaced. Parameters
        /// left over from a longer earlier list are removed, and the count is updated to match.
        /// </summary>
        public static void SaveConfig(IConnector con, List<CrossCommunication> ccList)
        {
            IParameterSet2 paramSet = null;
            IStringTable strTable = null;
            // Any exception while casting or reading the string table is swallowed; paramSet and
            // strTable then stay null, and no section is looked up.
            try
            {
                paramSet = con.HostParameterSet as IParameterSet2;
                strTable = paramSet.StringTable;
            }
            catch (Exception)
            { }

            IParameterSection2 section = null;
            if (paramSet != null)
            {
                // Finds or creates the section; if that fails, nothing is written.
                section = SectionHelper.GetOrCreateSection(paramSet, null, "CrossCommunication");
                if (section == null)
                    return;
            }

            // Ids are assigned consecutively from the first CC id, two per consumer, which is the
            // same layout LoadConfig reads back.
            long paramid = Sercos3Constants.SERCOS_FIRSTCCPARAMETER;
            int count = 0;
            for (int i = 0; i < ccList.Count; i++)
            {
                CrossCommunication cc = ccList[i];
                foreach (CCSetting consumer in cc.Consumer)
                {
                    // count counts pairs, not links: a link with two consumers adds 2 and four
                    // parameters. This matches LoadConfig, which reads count pairs and merges them
                    // back by producer.
                    count++;
                    IParameter param = null;
                    // The visible name is "producer name,producer IDN name"; it decides whether an
                    // existing parameter at this id can be reused.
                    string name = cc.Producer.stName + "," + cc.Producer.stIDNName;
                    if (con.HostParameterSet.Contains(paramid))
                    {
                        param = con.HostParameterSet.GetParameter(paramid);
                        // A parameter whose name differs is removed and recreated, so an existing
                        // parameter is kept only for the same producer at the same position.
                        if (param.VisibleName != name)
                        {
                            con.HostParameterSet.RemoveParameter(paramid);
                            param = null;
                        }
                    }
                    if (param == null)
                    {
                        IStringRef nameref = strTable.CreateStringRef("", "", name);
                        IStringRef description = strTable.CreateStringRef("", "", "");
                        // The struct type decides which sub-elements exist; below, each member is
                        // written only if the type provides it.
                        param = paramSet.AddParameter(paramid, nameref, description, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructCCParams", section);
                    }
                    if (param != null)
                    {
                        IDataElement subele;
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERTOPOLOGICALADDRESS))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERTOPOLOGICALADDRESS];
                            subele.Value = cc.Producer.usTopologicalAddress.ToString();
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERIDN))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERIDN];
                            // IDNs are written inside single quotes; LoadConfig strips them again
                            // before parsing.
                            subele.Value = "'" + cc.Producer.IDN.ToString() + "'";
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERTOPOLOGICALADDRESS))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERTOPOLOGICALADDRESS];
                            subele.Value = consumer.usTopologicalAddress.ToString();
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERIDN))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERIDN];
                            subele.Value = "'" + consumer.IDN.ToString() + "'";
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CYCLETIME))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_CYCLETIME];
                            subele.Value = cc.uiCycleTime.ToString();
                        }
                    }

                    // The second parameter of the pair gets the next id and goes through the same
                    // reuse-or-replace check.
                    paramid++;
                    param = null;
                    if (con.HostParameterSet.Contains(paramid))
                    {
                        param = con.HostParameterSet.GetParameter(paramid);
                        if (param.VisibleName != name)
                        {
                            con.HostParameterSet.RemoveParameter(paramid);
                            param = null;
                        }
                    }
                    if (param == null)
                    {
                        IStringRef nameref = strTable.CreateStringRef("", "", name);
                        IStringRef description = strTable.CreateStringRef("", "", "");
                        // The description parameter uses its own struct type for names and GUIDs.
                        param = paramSet.AddParameter(paramid, nameref, description, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:StructCCDescription", section);
                        // Download is switched off only when the parameter is newly created and
                        // supports IParameter5; a reused parameter keeps its setting.
                        if (param is IParameter5)
                        {
                            (param as IParameter5).SetDownload(false);
                        }
                    }
                    if (param != null)
                    {
                        IDataElement subele;
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERNAME))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERNAME];
                            subele.Value = "'" + cc.Producer.stName + "'";
                            // The GUID goes into the user comment beside the quoted name;
                            // LoadConfig rebuilds ObjectGuid from it.
                            subele.UserComment = cc.Producer.ObjectGuid.ToString();
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_PRODUCERIDNNAME))
                        {
                            param.SubElements[Sercos3Constants.SERCOS_CC_PRODUCERIDNNAME].Value = "'" + cc.Producer.stIDNName + "'";
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERNAME))
                        {
                            subele = param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERNAME];
                            subele.Value = "'" + consumer.stName + "'";
                            subele.UserComment = consumer.ObjectGuid.ToString();
                        }
                        if (param.SubElements.Contains(Sercos3Constants.SERCOS_CC_CONSUMERIDNNAME))
                        {
                            param.SubElements[Sercos3Constants.SERCOS_CC_CONSUMERIDNNAME].Value = "'" + consumer.stIDNName + "'";
                        }
                    }


                    // Moves to the first id of the next pair.
                    paramid++;
                }
            }

            // Removes stale parameters that follow the last written id. The removal stops at the
            // first id that is absent, so entries beyond a gap remain.
            while (con.HostParameterSet.Contains(paramid))
            {
                con.HostParameterSet.RemoveParameter(paramid);
                paramid++;
            }
            // The count is written only if the parameter already exists; otherwise LoadConfig
            // finds no count and returns an empty list.
            if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_NUMBEROFCC))
            {
                con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_NUMBEROFCC).Value = count.ToString();
            }
        }

        /// <summary>
        /// Compares each connector's saved links with the candidates from GetAllCrossCommunication
        /// and adds an error message for every saved producer or consumer that no longer matches a
        /// candidate.
        /// </summary>
        public static void CheckCCSettings(IDeviceObject masterdevice)
        {
            string strmessage = string.Empty;
            // The candidate list is built once and shared by all connectors.
            List<CrossCommunication> compare = GetAllCrossCommunication(masterdevice);
            foreach (IConnector con in masterdevice.Connectors)
            {
                int projecthandle = masterdevice.MetaObject.ProjectHandle;
                // Connectors with no saved pairs produce no messages.
                List<CrossCommunication> list = LoadConfig(con);
                if (list.Count > 0)
                {
                    foreach (CrossCommunication cc in list)
                    {
                        // The flag named consumer records whether the saved producer was found,
                        // and the flag named producer records the same for each consumer.
                        bool producer = false;
                        bool consumer = false;

                        // A saved producer counts as valid only if its object still exists in the
                        // project and some candidate's ProducerEquals accepts it.
                        if (APEnvironment.ObjectMgr.ExistsObject(projecthandle, cc.Producer.ObjectGuid))
                        {
                            foreach (CrossCommunication old in compare)
                            {
                                if (old.ProducerEquals(cc.Producer))
                                    consumer = true;
                            }
                        }

                        if (!consumer)
                        {
                            try
                            {
                                // The message carries the producer's position id from LoadConfig,
                                // so it points at that entry. Errors while formatting or adding
                                // the message are swallowed.
                                string str = string.Format(strings.ErrorCCProducer, cc.Producer.stName, cc.Producer.IDN.ToString());
                                Sercos3Message message = new Sercos3Message(
                                    str,
                                    Severity.Error,
                                    masterdevice.MetaObject.ObjectGuid,
                                    cc.Producer.lPositionId);

                                Sercos3Notification.AddMessage(masterdevice.MetaObject.ObjectGuid, message);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Each consumer of the link is checked on its own; the flag is reset for
                        // each one.
                        foreach (CCSetting setting in cc.Consumer)
                        {
                            producer = false;
                            // Valid only if the consumer's object exists and some candidate
                            // reports it through ContainsConsumer.
                            if (APEnvironment.ObjectMgr.ExistsObject(projecthandle, setting.ObjectGuid))
                            {
                                foreach (CrossCommunication old in compare)
                                {
                                    if (old.ContainsConsumer(setting))
                                        producer = true;
                                }
                            }

                            if (!producer)
                            {
                                try
                                {
                                    // Reported with the consumer's own position id, so each
                                    // missing consumer yields a separate message.
                                    string str = string.Format(strings.ErrorCCConsumer, setting.stName, setting.IDN.ToString());
                                    Sercos3Message message = new Sercos3Message(
                                        str,
                                        Severity.Error,
                                        masterdevice.MetaObject.ObjectGuid,
                                        setting.lPositionId);

                                    Sercos3Notification.AddMessage(masterdevice.MetaObject.ObjectGuid, message);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sort order used by GetAllCrossCommunication.
    /// </summary>
    class CCComparer : IComparer<CrossCommunication>
    {
        /// <summary>
        /// Builds a text key for each side and compares the keys as strings.
        /// </summary>
        public int Compare(CrossCommunication x, CrossCommunication y)
        {
            string xx = string.Empty;
            string yy = string.Empty;

            // First choice of key: the first consumer's name followed by its IDN, used only when
            // the producer has no name.
            if (x.Consumer.Count > 0 && x.Consumer[0].stName != null)
            {
                xx = x.Consumer[0].stName + x.Consumer[0].IDN.ToString();
            }
            if (y.Consumer.Count > 0 && y.Consumer[0].stName != null)
            {
                yy = y.Consumer[0].stName + y.Consumer[0].IDN.ToString();
            }

            // A named producer overrides the consumer key. For example, a producer named "Drive1"
            // with IDN text "S-0-0047" sorts under "Drive1S-0-0047".
            if (x.Producer.stName != null)
            {
                xx = x.Producer.stName + x.Producer.IDN.ToString();
            }
            if (y.Producer.stName != null)
            {
                yy = y.Producer.stName + y.Producer.IDN.ToString();
            }

            // Entries with neither a producer name nor a named first consumer keep an empty key
            // and sort before any non-empty key.
            return string.Compare(xx, yy);
        }
    }
}
