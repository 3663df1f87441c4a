/*
 * Reads and writes the J1939 parameter-group (PG) configuration held in a device connector's host
 * parameter set, for either transmit or receive PGs as chosen at construction. LoadPGsFromConfig
 * walks consecutive parameter-ID blocks, one per PG, and fills PgList with PGs and their signals.
 * SavePGsToConfig writes PgList back: a first pass renames or prunes the existing blocks, and a
 * second pass updates or creates every parameter, section and IO channel, then the count of active
 * PGs. Each PG block holds offline data at +0, online data at +1 and, for Tx, transmission
 * settings at +2; its signals start at +PGSIGNAL_OFFSET in SIGNAL_OFFSET steps, each with offline,
 * online, conversion and IO channel parameters at +0 to +3. Every scan stops at the first missing
 * ID, so blocks must stay contiguous from the first PG ID. For a local device, Tx scaling is
 * stored as its reciprocal, and OnLocalDeviceChanged inverts every stored Tx scaling in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.LanguageModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Converts between the PG/signal parameter layout of one connector and the in-memory PgList;
    /// one instance handles only Tx or only Rx PGs, selected by the constructor flag.
    /// </summary>
    public class J1939PGConfigHelper
    {
        /// <summary>
        /// Selects the Tx or Rx ID range and the Tx-only handling (transmission settings at +2,
        /// scaling inversion, P2P rules); fixed for the instance's lifetime.
        /// </summary>
        bool _bTxPGs;

        /// <summary>
        /// Working list of PGs; LoadPGsFromConfig clears and refills it, and SavePGsToConfig writes
        /// its entries to the PG blocks by position, so entry 0 goes to the first PG ID, entry 1 to
        /// the next block, and so on.
        /// </summary>
        public List<ConfigParameterGroup> PgList = new List<ConfigParameterGroup>();

        public J1939PGConfigHelper(bool bTxPGs)
        {
            _bTxPGs = bTxPGs;
        }

        /// <summary>
        /// Load PG's from Config
        /// </summary>
        public void LoadPGsFromConfig(IConnector con)
        {
            // Converter from IEC value strings, used to decode the double-byte name strings and
            // the integer sub-element values below.
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // If the host parameter set does not implement IParameterSet2, ps is null and PgList
            // is simply left empty after the Clear below.
            IParameterSet2 ps = con.HostParameterSet as IParameterSet2;
            // Evaluated once; only the scaling inversion for Tx signals depends on it in this
            // method.
            Boolean bLocalDevice = J1939Helper.IsLocalDevice(con.GetDeviceObject());

            // Cleared before the null check, so a failed or empty load always leaves an empty list
            // rather than stale entries.
            PgList.Clear();
            
            if (ps != null)
            {
                Object objtmp;
                TypeClass tmpTC;

                // Steps through the Tx or Rx ID range one PG block at a time; e.g. with the first
                // PG at base B, the blocks read are B, B + PG_OFFSET, B + 2 * PG_OFFSET, up to the
                // last PG ID.
                for (long i = (_bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID); i <= (_bTxPGs ? J1939Constants.LAST_TXPG_OFFLINE_ID : J1939Constants.LAST_RXPG_OFFLINE_ID); i += J1939Constants.PG_OFFSET)
                {
                    // The try sits inside the loop, so an exception while reading one PG skips
                    // only that PG and the loop moves on to the next block.
                    try
                    {
                        // A missing offline parameter marks the end of the configured PGs; the
                        // else branch breaks out of the loop.
                        if (ps.Contains(i))
                        {
                            // The PG is created with the Tx/Rx flag of this helper and filled step
                            // by step from the +0, +1 and +2 parameters.
                            ConfigParameterGroup pg = new ConfigParameterGroup(_bTxPGs);

                            // Block +0 is the offline data: name and description stored as IEC
                            // double-byte strings.
                            IParameter10 parameter = ps.GetParameter(i) as IParameter10;
                            pg.sName = converter.GetDoubleByteString(parameter.SubElements[J1939Constants.PG_OFFLINE_NAME].Value);
                            pg.sDescription = converter.GetDoubleByteString(parameter.SubElements[J1939Constants.PG_OFFLINE_DESC].Value);
                            ICustomItemList2 items = parameter.CustomItems as ICustomItemList2;
                            // The enabled state is not a value but the presence of an EnablePG
                            // custom item on the offline parameter; SavePGsToConfig adds or
                            // removes that item to match bEnabled.
                            pg.bEnabled = items.FindCustomItems("EnablePG").Length > 0;

                            // Block +1 holds the online data (PGN and length); if it is missing,
                            // PGN and length keep the defaults of the new PG.
                            parameter = ps.GetParameter(i + 1) as IParameter10;
                            if (parameter != null)
                            {
                                // Rx PGs may use the P2P online type, which carries an extra
                                // source address; the check compares the stored type name against
                                // namespace plus type, the same string SavePGsToConfig writes.
                                if (!_bTxPGs && string.Equals(parameter.ParamType, J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_P2PONLINE_PARAMS_TYPE))
                                {
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_P2PONLINE_PGN].Value, out objtmp, out tmpTC);
                                    pg.uiPGN = Convert.ToUInt32(objtmp);
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_P2PONLINE_LENGTH].Value, out objtmp, out tmpTC);
                                    pg.usLength = Convert.ToUInt16(objtmp);
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_P2PONLINE_SOURCEADDRESS].Value, out objtmp, out tmpTC);
                                    pg.SourceAddress = Convert.ToByte(objtmp);
                                }
                                else
                                {
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_ONLINE_PGN].Value, out objtmp, out tmpTC);
                                    pg.uiPGN = Convert.ToUInt32(objtmp);
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_ONLINE_LENGTH].Value, out objtmp, out tmpTC);
                                    pg.usLength = Convert.ToUInt16(objtmp);
                                }
                            }

                            // Only Tx PGs have the transmission settings parameter at +2 with
                            // priority, transmission mode, cycle-time factor and destination
                            // address.
                            if (_bTxPGs)
                            {
                                parameter = ps.GetParameter(i + 2) as IParameter10;
                                if (parameter != null)
                                {
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_TRANSMISSION_PRIORITY].Value, out objtmp, out tmpTC);
                                    pg.byPriority = Convert.ToByte(objtmp);
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_TRANSMISSION_TRANS_MODE].Value, out objtmp, out tmpTC);
                                    pg.TxSettings.eMode = (TransmissionMode)Convert.ToByte(objtmp);
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_TRANSMISSION_CYCLETIMEFACTOR].Value, out objtmp, out tmpTC);
                                    pg.TxSettings.uiCycleTimeFactor = Convert.ToUInt32(objtmp);
                                    converter.GetInteger(parameter.SubElements[J1939Constants.PG_TRANSMISSION_DEST_ADDRESS].Value, out objtmp, out tmpTC);
                                    pg.TxSettings.byDestination = Convert.ToByte(objtmp);
                                }
                            }

                            // Signals of this PG start at +PGSIGNAL_OFFSET and are read in
                            // SIGNAL_OFFSET steps, at most up to 4095 above the PG's base ID; the
                            // first missing signal ID ends the loop.
                            for (long j = i + J1939Constants.PGSIGNAL_OFFSET; j <= (i + 4095) ; j += J1939Constants.SIGNAL_OFFSET)
                            {
                                // A gap ends the signal list, so signals after a missing ID are
                                // never read.
                                if (!ps.Contains(j)) break;

                                ConfigSignal signal = new ConfigSignal();

                                parameter = ps.GetParameter(j) as IParameter10;
                                converter.GetInteger(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_SPN].Value, out objtmp, out tmpTC);
                                signal.uiSPN = Convert.ToUInt32(objtmp);
                                signal.sName = converter.GetDoubleByteString(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_SPNNAME].Value);
                                signal.sDescription = converter.GetDoubleByteString(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_DESC].Value);
                                signal.sUnit = converter.GetDoubleByteString(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_UNIT].Value);
                                // TryParse leaves tmp at 0 if the text does not parse, so an
                                // unreadable min or max loads as 0; invariant culture matches the
                                // decimal point that SavePGsToConfig writes.
                                double tmp = 0d;
                                double.TryParse(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_MIN].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmp);
                                signal.dMin = tmp;
                                double.TryParse(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_MAX].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tmp);
                                signal.dMax = tmp;

                                // Signal +1 is the online data: bit size and bit position in the
                                // PG; the link takes the PGN already read for this PG.
                                parameter = ps.GetParameter(j + 1) as IParameter10;
                                if (parameter != null)
                                {
                                    converter.GetInteger(parameter.SubElements[J1939Constants.SIGNAL_ONLINE_BITSIZE].Value, out objtmp, out tmpTC);
                                    signal.usBitSize = Convert.ToUInt16(objtmp);

                                    // Link is only created when the online parameter exists;
                                    // otherwise it stays as ConfigSignal's default.
                                    signal.Link = new DAOLayer.Signal.PGLink();
                                    signal.Link.uiPGN = pg.uiPGN;
                                    converter.GetInteger(parameter.SubElements[J1939Constants.SIGNAL_ONLINE_BITPOS].Value, out objtmp, out tmpTC);
                                    signal.Link.usBitPos = Convert.ToUInt16(objtmp);
                                }

                                // Conversion data at +2 is read only when its type is the 64-bit
                                // convert type; otherwise the conversion fields keep their
                                // defaults.
                                parameter = ps.GetParameter(j + 2) as IParameter10;
                                if (parameter != null && (parameter as IParameter12).ParamType == (J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_CONVERT64_PARAMS_TYPE))
                                {
                                    // The conversion enable is held only as the parameter's
                                    // download flag; SavePGsToConfig sets that flag to the PG's
                                    // online-download state combined with bEnableConversion.
                                    signal.bEnableConversion = parameter.Download;
                                    converter.GetInteger(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_RAWDATATYPE].Value, out objtmp, out tmpTC);
                                    signal.eDatatype = (J1939Datatype)Convert.ToByte(objtmp);
                                    byte flags = 0;
                                    // Flags default to 0 if parsing fails, which skips
                                    // scaling/offset and clears big-endian below.
                                    byte.TryParse(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_FLAGS].Value, out flags);

                                    // Scaling and offset are read only when either of the two low
                                    // flag bits is set; SavePGsToConfig always writes both bits,
                                    // so saved signals always carry them.
                                    if ((flags & 0x3) != 0)
                                    {
                                        ulong doubleBits = 0;
                                        ulong.TryParse(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value, out doubleBits);
                                        // Scaling and offset are stored as the decimal text of the
                                        // double's raw 64-bit pattern; e.g. 1.0 is stored as
                                        // 4607182418800017408 (0x3FF0000000000000) and converted
                                        // back here.
                                        double scaling = BitConverter.Int64BitsToDouble((long)doubleBits);

                                        if (bLocalDevice && _bTxPGs && Math.Abs(scaling) > J1939Constants.EPSILON)
                                        {
                                            // Workaround for an issue in the runtime code which requires an inverted
                                            // scaling for transmitted data    
                                            scaling = 1d / scaling;
                                        }

                                        // For a local Tx signal, the inversion above undoes the
                                        // one done on save: a stored 2.0 loads as 0.5, which
                                        // SavePGsToConfig writes back as 2.0.
                                        signal.dScaling = scaling;

                                        // doubleBits is reused; if this parse fails it is set to
                                        // 0, which yields an offset of 0.0.
                                        ulong.TryParse(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_OFFSET].Value, out doubleBits);
                                        signal.dOffset = BitConverter.Int64BitsToDouble((long)doubleBits);
                                    }

                                    // Bit 0x4 of the flags carries the byte order and is
                                    // independent of the scaling bits.
                                    signal.bBigEndian = (flags & 0x4) != 0;
                                }

                                // The IO channel parameter at +3 exists only for PGs with an IO
                                // channel type; its ID is remembered so later code can locate the
                                // channel.
                                parameter = ps.GetParameter(j + 3) as IParameter10;
                                if (parameter != null)
                                {
                                    signal.lCurIOChannelID = j + 3;
                                }

                                // Reads the signal's current IO mapping from the connector;
                                // SavePGsToConfig relies on that mapping data when it recreates IO
                                // channels.
                                signal.ReadCurrentMapping(con);

                                pg.SignalList.Add(signal);
                            }

                            // Reached only when the PG and all its signals were read without an
                            // exception.
                            PgList.Add(pg);
                        }
                        else
                        {
                            // The first missing PG block ends the scan, so PGs after a gap are
                            // never loaded.
                            break;
                        }
                    }
                    catch
                    {
                        // Nothing to do, if something gets wrong we only don't add the PG
                    }
                }
            }
        }

        /// <summary>
        /// Save PG's to Config
        /// </summary>
        public void SavePGsToConfig(IConnector WritableCon, UniqueVariableCreator variableCreator)
        {
            // Nothing is written when the host parameter set does not implement IParameterSet2.
            IParameterSet2 ps = WritableCon.HostParameterSet as IParameterSet2;
            if (ps != null)
            {
                IStringTable stable = ps.StringTable;
                // Converter to IEC strings, used to encode names, descriptions and units as
                // double-byte strings on write.
                IConverterToIEC3 converter = (IConverterToIEC3)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IEC_General);
                IParameter12 parameter = null;
                IStringRef itmp;
                IParameterSection3 section;
                // Decides the scaling inversion and which parameters are downloaded for this
                // device.
                Boolean bLocalDevice = J1939Helper.IsLocalDevice(WritableCon.GetDeviceObject());

                // Section name formats; e.g. the second PG with PGN 65262 is named "PG 1: PGN
                // 65262" and its first signal with SPN 110 "Signal 0: SPN 110". Both passes build
                // names from the same formats, so a renamed section is found again by
                // GetOrCreateSection.
                string strPGSignalFormat = "Signal {0}: SPN {1}";
                string strPGFormat = "PG {0}: PGN {1}";

                if (ps != null && stable != null)
                {
                    // Batches all changes into one update when the set supports it; the finally
                    // block ends the update even if an exception escapes.
                    if (ps as IParameterSet5 != null)
                        (ps as IParameterSet5).BeginUpdate();

                    try
                    {
                        // Mappings are read for every signal before the first pass below removes
                        // each existing IO channel parameter at +3, so the second pass can restore
                        // them through cs.Mapping.
                        foreach(ConfigParameterGroup pg in PgList)
                        {
                            foreach (ConfigSignal cs in pg.SignalList)
                            {
                                cs.ReadCurrentMapping(WritableCon);
                            }
                        }

                        // Update or create parameters
                        long currentPGParamGroupID = _bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID;
                        // First pass: PGCounter is the list index matched to each existing block;
                        // blocks beyond the list are removed and the rest are renamed to match
                        // their entry.
                        uint PGCounter = 0;
                        for (long PGParamGroupID = currentPGParamGroupID; PGParamGroupID <= (_bTxPGs ? J1939Constants.LAST_TXPG_OFFLINE_ID : J1939Constants.LAST_RXPG_OFFLINE_ID); PGParamGroupID += J1939Constants.PG_OFFSET)
                        {
                            ConfigParameterGroup pg = null;
                            ChannelType ioChannelType = ChannelType.Unspecified;

                            // Stops at the first missing PG block, the same end rule
                            // LoadPGsFromConfig uses.
                            if (!ps.Contains(PGParamGroupID))
                            {
                                break;
                            }
                            else
                            {
                                // Positional match: block k pairs with PgList[k]; once k reaches
                                // PgList.Count, pg stays null and the block is deleted below.
                                if (PGCounter + 1 <= PgList.Count)
                                    pg = PgList[(int)PGCounter];
                            }

                            // For a kept PG, the section is renamed only if the name changed, e.g.
                            // after the PGN was edited.
                            if (pg != null)
                            {
                                parameter = (IParameter12)ps.GetParameter(PGParamGroupID);
                                section = parameter.Section as IParameterSection3;
                                if (section != null)
                                {
                                    string name = string.Format(strPGFormat, PGCounter, pg.uiPGN);
                                    if (!section.Name.Equals(name))
                                    {
                                        itmp = stable.CreateStringRef("", "", name);
                                        section.SetName(itmp);
                                    }
                                }

                                ioChannelType = pg.IoChannelType(bLocalDevice, _bTxPGs);
                            }

                            // Removes the whole PG block (offline, online and, if present,
                            // transmission settings); the signal loop below then still runs with
                            // pg null and removes every signal of this block.
                            if (pg == null)
                            {
                                ps.RemoveParameter(PGParamGroupID);
                                if (ps.Contains(PGParamGroupID + 1))
                                {
                                    ps.RemoveParameter(PGParamGroupID + 1);
                                }
                                if (ps.Contains(PGParamGroupID + 2))
                                {
                                    ps.RemoveParameter(PGParamGroupID + 2);
                                }
                            }

                            // Update or create parameters
                            uint SignalCounter = 0;
                            // Walks the existing signal IDs of this block, ending at the first
                            // missing one, as LoadPGsFromConfig does.
                            for (long SignalParamGroupID = PGParamGroupID + J1939Constants.PGSIGNAL_OFFSET; SignalParamGroupID <= (PGParamGroupID + 4095); SignalParamGroupID += J1939Constants.SIGNAL_OFFSET)
                            {
                                ConfigSignal cs = null;

                                if (!ps.Contains(SignalParamGroupID))
                                {
                                    break;
                                }
                                else
                                {
                                    // Signals are matched by position too; with pg null or the
                                    // index past the signal list, cs stays null and the signal is
                                    // removed.
                                    if (pg != null && SignalCounter + 1 <= pg.SignalList.Count)
                                        cs = pg.SignalList[(int)SignalCounter];
                                }

                                // An unmatched signal loses its offline and online parameters; its
                                // conversion and IO channel parameters are removed by the checks
                                // below.
                                if (cs == null)
                                {
                                    ps.RemoveParameter(SignalParamGroupID);

                                    if (ps.Contains(SignalParamGroupID + 1))
                                    {
                                        ps.RemoveParameter(SignalParamGroupID + 1);
                                    }
                                }
                                else
                                {
                                    parameter = (IParameter12)ps.GetParameter(SignalParamGroupID);
                                    section = parameter.Section as IParameterSection3;
                                    if (section != null)
                                    {
                                        string name = string.Format(strPGSignalFormat, SignalCounter, cs.uiSPN);
                                        if (!section.Name.Equals(name))
                                        {
                                            itmp = stable.CreateStringRef("", "", name);
                                            section.SetName(itmp);
                                        }
                                    }
                                }

                                // The conversion parameter is dropped when the signal is gone or
                                // conversion is off, so the second pass recreates it fresh with
                                // the current values.
                                if (cs == null || !cs.bEnableConversion)
                                {
                                    if (ps.Contains(SignalParamGroupID + 2))
                                    {
                                        ps.RemoveParameter(SignalParamGroupID + 2);
                                    }
                                }

                                // The IO channel parameter is removed for every existing signal
                                // here; the second pass recreates it only when the PG has an IO
                                // channel type, reusing the mapping read at the start.
                                if (ps.Contains(SignalParamGroupID + 3))
                                {
                                    ps.RemoveParameter(SignalParamGroupID + 3);
                                }

                                SignalCounter++;
                            }

                            PGCounter++;
                        }

                        // Second pass: all PG sections hang under one root section, "Tx PGs" or
                        // "Rx PGs", created if missing.
                        IParameterSection2 PGRootSection = ParameterHelper.GetOrCreateSection(ps, null, _bTxPGs ? "Tx PGs" : "Rx PGs");
                        // Shared empty string reference used as the description of new parameters
                        // and to clear a unit.
                        IStringRef emptyString = stable.CreateStringRef("", "", "");
                        int activePGs = 0;

                        // The ID counter restarts at the first PG block, so list entry k is
                        // written to the same block the first pass matched it to.
                        currentPGParamGroupID = _bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID;
                        foreach (ConfigParameterGroup pg in PgList)
                        {
                            // Online parameters are downloaded only for enabled PGs, with further
                            // limits for remote devices below.
                            bool bPGOnlineParamsDownloadEnabled = pg.bEnabled;

                            // For a remote device, Rx PGs and P2P Tx PGs are never downloaded;
                            // e.g. an enabled Rx PG on a remote device is stored but not counted
                            // in activePGs.
                            if (bPGOnlineParamsDownloadEnabled && !bLocalDevice)
                            {
                                if (_bTxPGs && pg.Type == ParameterGroup.PGType.P2P)
                                {
                                    bPGOnlineParamsDownloadEnabled = false;
                                }
                                if (!_bTxPGs)
                                {
                                    bPGOnlineParamsDownloadEnabled = false;
                                }
                            }

                            // Counts exactly the PGs whose online data will be downloaded; the
                            // total is written to the activated-PGs parameter at the end.
                            if (bPGOnlineParamsDownloadEnabled)
                                activePGs++;

                            ChannelType ioChannelType = pg.IoChannelType(bLocalDevice, _bTxPGs);

                            // Uses the PG's list index so the name matches the one set in the
                            // first pass.
                            string PGSectionName = string.Format(strPGFormat, PgList.IndexOf(pg), pg.uiPGN);
                            IParameterSection2 PGSection = ParameterHelper.GetOrCreateSection(ps, PGRootSection, PGSectionName);

                            // Parameter Group Offline Data
                            string strType = string.Empty;
                            // Existing offline parameters are moved into the PG's section if
                            // needed; missing ones are created with the offline type in that
                            // section.
                            if (ps.Contains(currentPGParamGroupID))
                            {
                                parameter = (IParameter12)ps.GetParameter(currentPGParamGroupID);
                                if (!object.Equals(parameter.Section, PGSection))
                                    parameter.MoveToSection(PGSection);
                            }
                            else
                            {
                                itmp = stable.CreateStringRef("", "", "PG Offline Data");
                                strType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_OFFLINE_PARAMS_TYPE;
                                parameter = (IParameter12)ps.AddParameter(currentPGParamGroupID, itmp, emptyString, AccessRight.Read,
                                    AccessRight.ReadWrite | AccessRight.Write, ChannelType.Unspecified, strType, PGSection);
                            }
                            // Syncs the EnablePG custom item with bEnabled; LoadPGsFromConfig
                            // reads the enabled state only from the presence of this item.
                            ICustomItemList2 items = parameter.CustomItems as ICustomItemList2;
                            int[] iIndexesEnablePGParams = items.FindCustomItems("EnablePG");
                            if (iIndexesEnablePGParams.Length > 0 && !pg.bEnabled)
                            {
                                items.RemoveAt(iIndexesEnablePGParams[0]);
                            }
                            else if (iIndexesEnablePGParams.Length <= 0 && pg.bEnabled)
                            {
                                items.Add("<EnablePG />", -1);
                            }

                            // Offline data is never downloaded; it only keeps names and
                            // descriptions in the configuration.
                            parameter.SetDownload(false);
                            parameter.SubElements[J1939Constants.PG_OFFLINE_NAME].Value = converter.GetDoubleByteString(pg.sName, true);
                            parameter.SubElements[J1939Constants.PG_OFFLINE_DESC].Value = converter.GetDoubleByteString(pg.sDescription, true);

                            // The online type depends on direction and PG type: Rx P2P PGs use the
                            // P2P type with a source address, all others the plain online type.
                            if (!_bTxPGs && pg.Type == ParameterGroup.PGType.P2P)
                            {
                                strType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_P2PONLINE_PARAMS_TYPE;
                            }
                            else
                            {
                                strType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_ONLINE_PARAMS_TYPE;
                            }

                            // An existing online parameter of the wrong type, e.g. after an Rx PG
                            // switched to P2P, is removed and recreated, because its sub-elements
                            // differ.
                            bool bCreateNewParam = true;
                            if (ps.Contains(currentPGParamGroupID + 1))
                            {
                                parameter = (IParameter12)ps.GetParameter(currentPGParamGroupID + 1);
                                if (!object.Equals(parameter.Section, PGSection))
                                    parameter.MoveToSection(PGSection);

                                // Compares against the type chosen above; a match keeps the
                                // parameter and only its values are overwritten.
                                if (!parameter.ParamType.Equals(strType))
                                {
                                    // Type has changed, recreate parameter
                                    ps.RemoveParameter(currentPGParamGroupID + 1);
                                }
                                else
                                {
                                    // Don't recreate parameter
                                    bCreateNewParam = false;
                                }
                            }
                            if (bCreateNewParam)
                            {
                                itmp = stable.CreateStringRef("", "", "PG Online Data");
                                parameter = (IParameter12)ps.AddParameter(currentPGParamGroupID + 1, itmp, emptyString, AccessRight.Read,
                                    AccessRight.ReadWrite | AccessRight.Write, ChannelType.Unspecified, strType, PGSection);
                            }

                            // Downloaded only when the rules above allow it for this PG.
                            parameter.SetDownload(bPGOnlineParamsDownloadEnabled);
                            if (!_bTxPGs && pg.Type == ParameterGroup.PGType.P2P)
                            {
                                parameter.SubElements[J1939Constants.PG_P2PONLINE_PGN].Value = pg.uiPGN.ToString();
                                parameter.SubElements[J1939Constants.PG_P2PONLINE_LENGTH].Value = pg.usLength.ToString();
                                parameter.SubElements[J1939Constants.PG_P2PONLINE_SOURCEADDRESS].Value = pg.SourceAddress.ToString();
                            }
                            else
                            {
                                parameter.SubElements[J1939Constants.PG_ONLINE_PGN].Value = pg.uiPGN.ToString();
                                parameter.SubElements[J1939Constants.PG_ONLINE_LENGTH].Value = pg.usLength.ToString();
                            }

                            // Transmission settings exist only for Tx PGs and are downloaded only
                            // for a local device with the PG enabled.
                            if (_bTxPGs)
                            {
                                // Parameter Group Transmission Settings
                                if (ps.Contains(currentPGParamGroupID + 2))
                                {
                                    parameter = (IParameter12)ps.GetParameter(currentPGParamGroupID + 2);
                                    if (!object.Equals(parameter.Section, PGSection))
                                        parameter.MoveToSection(PGSection);
                                }
                                else
                                {
                                    itmp = stable.CreateStringRef("", "", "PG Transmission Settings");
                                    strType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_TRANSMISSION_TYPE;
                                    parameter = (IParameter12)ps.AddParameter(currentPGParamGroupID + 2, itmp, emptyString, AccessRight.Read,
                                        AccessRight.ReadWrite | AccessRight.Write, ChannelType.Unspecified, strType, PGSection);
                                }
                                // Unlike the online data, a remote Tx PG never downloads its
                                // transmission settings.
                                parameter.SetDownload(bLocalDevice && bPGOnlineParamsDownloadEnabled);
                                parameter.SubElements[J1939Constants.PG_TRANSMISSION_PRIORITY].Value = pg.byPriority.ToString();
                                parameter.SubElements[J1939Constants.PG_TRANSMISSION_TRANS_MODE].Value = ((byte)pg.TxSettings.eMode).ToString();
                                parameter.SubElements[J1939Constants.PG_TRANSMISSION_CYCLETIMEFACTOR].Value = pg.TxSettings.uiCycleTimeFactor.ToString();
                                parameter.SubElements[J1939Constants.PG_TRANSMISSION_DEST_ADDRESS].Value = pg.TxSettings.byDestination.ToString();
                            }

                            //////////////////////////////////////////////////////////////////////////
                            // Signals

                            IParameterSection2 PGIOSection = null;
                            // PGs with an IO channel type get a top-level section named after the
                            // PG that holds their signals' IO channel parameters.
                            if (ioChannelType != ChannelType.Unspecified)
                            {
                                // Created at root level (parent null), not under the PG section,
                                // and keyed by the PG name rather than its index.
                                PGIOSection = ParameterHelper.GetOrCreateSection(ps, null, pg.sName);
                            }

                            // All signal sections of the PG go under a "Signals" subsection of the
                            // PG section.
                            IParameterSection2 PGSignalsSection = ParameterHelper.GetOrCreateSection(ps, PGSection, "Signals");

                            // Signal IDs start at +PGSIGNAL_OFFSET of this PG block and advance
                            // one SIGNAL_OFFSET per signal, matching the layout LoadPGsFromConfig
                            // reads.
                            long currentSignalID = currentPGParamGroupID + J1939Constants.PGSIGNAL_OFFSET;
                            foreach(ConfigSignal cs in pg.SignalList)
                            {
                                string SignalSectionName = string.Format(strPGSignalFormat, pg.SignalList.IndexOf(cs), cs.uiSPN);
                                // One section per signal holds its offline, online and conversion
                                // parameters.
                                IParameterSection2 PGSignalOfflineSection = ParameterHelper.GetOrCreateSection(ps, PGSignalsSection, SignalSectionName, "");

                                // Signal Offline Data
                                if (ps.Contains(currentSignalID))
                                {
                                    parameter = (IParameter12)ps.GetParameter(currentSignalID);
                                    if (!object.Equals(parameter.Section, PGSignalOfflineSection))
                                        parameter.MoveToSection(PGSignalOfflineSection);
                                }
                                else
                                {
                                    itmp = stable.CreateStringRef("", "", "Signal Offline Data");
                                    strType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_OFFLINE_PARAMS_TYPE;
                                    parameter = (IParameter12)ps.AddParameter(currentSignalID, itmp, emptyString, AccessRight.Read,
                                        AccessRight.ReadWrite | AccessRight.Write, ChannelType.Unspecified, strType, PGSignalOfflineSection);
                                }
                                // Offline signal data, like the PG offline data, is never
                                // downloaded.
                                parameter.SetDownload(false);
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_SPN].Value = cs.uiSPN.ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_SPNNAME].Value = converter.GetDoubleByteString(cs.sName, true);
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_DESC].Value = converter.GetDoubleByteString(cs.sDescription, true);
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_UNIT].Value = converter.GetDoubleByteString(cs.sUnit, true);
                                // The comma replacement writes a decimal point even under cultures
                                // that use a comma, e.g. 1,5 becomes 1.5, so the invariant-culture
                                // parse in LoadPGsFromConfig reads it back.
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_MIN].Value = cs.dMin.ToString().Replace(',', '.');
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_MAX].Value = cs.dMax.ToString().Replace(',', '.');

                                // Signal Online Data
                                if (ps.Contains(currentSignalID + 1))
                                {
                                    parameter = (IParameter12)ps.GetParameter(currentSignalID + 1);
                                    if (!object.Equals(parameter.Section, PGSignalOfflineSection))
                                        parameter.MoveToSection(PGSignalOfflineSection);
                                }
                                else
                                {
                                    itmp = stable.CreateStringRef("", "", "Signal Online Data");
                                    strType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_ONLINE_PARAMS_TYPE;
                                    parameter = (IParameter12)ps.AddParameter(currentSignalID + 1, itmp, emptyString, AccessRight.Read,
                                        AccessRight.ReadWrite | AccessRight.Write, ChannelType.Unspecified, strType, PGSignalOfflineSection);
                                }
                                // Online signal data follows the PG's download decision.
                                parameter.SetDownload(bPGOnlineParamsDownloadEnabled);
                                parameter.SubElements[J1939Constants.SIGNAL_ONLINE_BITSIZE].Value = cs.usBitSize.ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_ONLINE_BITPOS].Value = cs.Link.usBitPos.ToString();

                                // Signal Convert Data
                                if (ps.Contains(currentSignalID + 2))
                                {
                                    parameter = (IParameter12)ps.GetParameter(currentSignalID + 2);
                                    if (!object.Equals(parameter.Section, PGSignalOfflineSection))
                                        parameter.MoveToSection(PGSignalOfflineSection);
                                }
                                else
                                {
                                    itmp = stable.CreateStringRef("", "", "Convert Data");
                                    strType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_CONVERT64_PARAMS_TYPE;
                                    parameter = (IParameter12)ps.AddParameter(currentSignalID + 2, itmp, emptyString, AccessRight.Read,
                                        AccessRight.ReadWrite | AccessRight.Write, ChannelType.Unspecified, strType, PGSignalOfflineSection);
                                }
                                // Conversion data is downloaded only for a downloaded PG whose
                                // signal has conversion enabled; LoadPGsFromConfig reads
                                // bEnableConversion back from this flag.
                                parameter.SetDownload(bPGOnlineParamsDownloadEnabled && cs.bEnableConversion);

                                // Both low flag bits are always set so scaling and offset are read
                                // on load; bit 0x4 marks big-endian.
                                byte flags = 0x3;
                                if(cs.bBigEndian)
                                    flags |= 0x4;

                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_FLAGS].Value = flags.ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_RAWDATATYPE].Value = ((byte)cs.eDatatype).ToString();
                                // For a local Tx signal the reciprocal is written, e.g. 0.5 is
                                // stored as 2.0; EPSILON guards against dividing by a value near
                                // zero.
                                double scaling = cs.dScaling;

                                if (bLocalDevice && _bTxPGs && Math.Abs(scaling) > J1939Constants.EPSILON)
                                {
                                    // Workaround for an issue in the runtime code which requires an inverted
                                    // scaling for transmitted data    
                                    scaling = 1d / scaling;
                                }

                                // Stored as the decimal text of the double's raw bits, the form
                                // LoadPGsFromConfig decodes with Int64BitsToDouble.
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value = ((ulong)BitConverter.DoubleToInt64Bits(scaling)).ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_OFFSET].Value = ((ulong)BitConverter.DoubleToInt64Bits(cs.dOffset)).ToString();
                                // This sub-element is always reset to 0 on save.
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_PSIGVALUE].Value = "0";
                                // Stores the data type class of the signal's IO channel alongside
                                // the raw data type.
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_DATATYPE].Value = ((byte)cs.IOChannelTypeClass).ToString();

                                // Signal IO Channel
                                if (ioChannelType != ChannelType.Unspecified)
                                {
                                    // After the first pass removed every IO channel at +3, this
                                    // parameter is normally created again here, typed with the
                                    // channel type of the PG and the signal's IO data type, in the
                                    // PG's IO section.
                                    if (ps.Contains(currentSignalID + 3))
                                    {
                                        parameter = (IParameter12)ps.GetParameter(currentSignalID + 3);
                                    }
                                    else
                                    {
                                        itmp = stable.CreateStringRef("", "", cs.sName);
                                        parameter = (IParameter12)ps.AddParameter(currentSignalID + 3, itmp, emptyString, AccessRight.Read,
                                            AccessRight.ReadWrite | AccessRight.Write, ioChannelType, cs.IOChannelDataType, PGIOSection);
                                    }

                                    // The IO channel shows the signal's unit only when conversion
                                    // is enabled; otherwise the unit is cleared.
                                    string newUnit = string.Empty;
                                    if (cs.bEnableConversion)
                                    {
                                        newUnit = cs.sUnit;
                                    }
                                    // The unit is rewritten only when it differs, using the shared
                                    // empty reference for an empty unit.
                                    if (!newUnit.Equals(parameter.Unit))
                                    {
                                        if(string.IsNullOrEmpty(newUnit))
                                        {
                                            itmp = emptyString;
                                        }
                                        else
                                        {
                                            itmp = stable.CreateStringRef("", "", newUnit);
                                        }
                                        parameter.SetUnit(itmp);
                                    }

                                    // A signal with a mapping read at the start gets it restored
                                    // on the new parameter; a new signal gets a fresh variable
                                    // mapping instead.
                                    if (cs.Mapping != null)
                                    {
                                        cs.Mapping.RestoreMappings(parameter);
                                    }
                                    else
                                    {
                                        // Get a unique identifier for the variable
                                        string baseName = J1939Helper.BuildIecIdentifier(cs.sName);
                                        // The creator makes the identifier unique, so two signals
                                        // with the same name get distinct variables.
                                        string uniqueName = variableCreator.CreateUniqueIdentifier(baseName);
                                        parameter.IoMapping.VariableMappings.AddMapping(uniqueName, true);
                                    }

                                    // Records the IO channel ID, the same value LoadPGsFromConfig
                                    // assigns when the +3 parameter exists.
                                    cs.lCurIOChannelID = currentSignalID + 3;
                                }

                                // Advances to the next signal slot; the next PG block's signals
                                // restart from its own base.
                                currentSignalID += J1939Constants.SIGNAL_OFFSET;
                            }   // Signal

                            // Advances to the next PG block, keeping list entry and block in step.
                            currentPGParamGroupID += J1939Constants.PG_OFFSET;
                        }   // Parameter Group

                        // Number of active PGs
                        if (ps.Contains(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID))
                        {
                            // The activated-PGs parameter lives at a fixed ID per direction and is
                            // created, as read-only std:UDINT under the root section, when
                            // missing.
                            parameter = (IParameter12)ps.GetParameter(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID);
                        }
                        else
                        {
                            itmp = stable.CreateStringRef("", "", "Activated PGs");
                            parameter = (IParameter12)ps.AddParameter(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID, itmp, emptyString, AccessRight.Read,
                                AccessRight.Read, ChannelType.Unspecified, "std:UDINT", PGRootSection);
                        }

                        // Always rewritten and downloaded, including 0 when no PG qualifies.
                        parameter.Value = activePGs.ToString();
                        parameter.SetDownload(true);
                    }   // try
                    finally
                    {
                        // Runs even when an exception escapes the try, so BeginUpdate is always
                        // paired with EndUpdate.
                        if (ps as IParameterSet5 != null)
                            (ps as IParameterSet5).EndUpdate();
                    }
                }   // If Parametersets are there
            }
        }

        /// <summary>
        /// Inverts the stored scaling of every Tx signal that has a conversion parameter, turning
        /// each stored value into its reciprocal, e.g. 4.0 becomes 0.25; Rx helpers return at once.
        /// </summary>
        public void OnLocalDeviceChanged(IConnector WritableCon)
        {
            // Only Tx PGs store an inverted scaling, so Rx PGs are left unchanged.
            if (!_bTxPGs)
            {
                return;
            }

            Boolean bLocalDevice = J1939Helper.IsLocalDevice(WritableCon.GetDeviceObject());
            IParameterSet2 ps = WritableCon.HostParameterSet as IParameterSet2;
            long currentPGParamGroupID = J1939Constants.FIRST_TXPG_OFFLINE_ID;
            if (ps != null)
            {
                // Walks the Tx PG blocks with the same first-gap end rule as load and save.
                for (long PGParamGroupID = currentPGParamGroupID; PGParamGroupID <= J1939Constants.LAST_TXPG_OFFLINE_ID; PGParamGroupID += J1939Constants.PG_OFFSET)
                {
                    if (!ps.Contains(PGParamGroupID))
                    {
                        break;
                    }

                    // Walks this PG's signals until the first missing signal ID.
                    for (long SignalParamGroupID = PGParamGroupID + J1939Constants.PGSIGNAL_OFFSET; SignalParamGroupID <= (PGParamGroupID + 4095); SignalParamGroupID += J1939Constants.SIGNAL_OFFSET)
                    {
                        if (!ps.Contains(SignalParamGroupID))
                        {
                            break;
                        }

                        // Only signals with a conversion parameter at +2 carry a scaling to
                        // invert.
                        if (ps.Contains(SignalParamGroupID + 2))
                        {
                            IParameter parameter = ps.GetParameter(SignalParamGroupID + 2);
                            ulong doubleBits = 0;
                            ulong.TryParse(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value, out doubleBits);
                            // Decodes the raw 64-bit pattern the same way LoadPGsFromConfig does;
                            // an unparsable value gives 0.0.
                            double scaling = BitConverter.Int64BitsToDouble((long)doubleBits);
                            // Applied to every stored scaling, without the EPSILON check used in
                            // load and save; the result is written back as raw bits.
                            scaling = 1d / scaling;
                            parameter.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value = ((ulong)BitConverter.DoubleToInt64Bits(scaling)).ToString();
                        }
                    }
                }
            }
        }
    }
}
