/*
 * Converts parsed Sercos device data into device-description builder calls. BuildIecIdentifier
 * turns free text into identifiers and is used for most names built here. CreateInputOutputs
 * creates the data types for one function group through CreateFuncStructure, then optionally adds
 * a parameter to a section or connector. The remaining helpers record replaced function-group
 * EIDNs, write channel data as XML, build the device description string ref, and test whether an
 * IDN is listed as variably configurable for producing or consuming.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;


// for the SDD File format => !
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

// In the Compiler
using _3S.ElreVia.Core.LanguageModel;

// In the DeviceObject
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;



namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Implementation of the standardized device description converter interface for
    /// Sercos3
    /// </summary>
	public partial class Sercos3DeviceDescriptionConverter : 
        IDeviceDescriptionConverter4, 
        IDeviceDescriptionConverterMessages
    {
        #region IDeviceDescriptionConverter member and helper methods

        /// <summary>
        /// Requires a non-empty string, since stBase[0] is read before any length check. Letters
        /// and digits are kept, each run of other characters becomes one '_', and a leading digit
        /// gets a '_' in front. Example "3 Phase-In": '3' is a digit so '_' is prepended, then '3',
        /// then the space becomes '_', then "Phase", then '-' becomes '_', then "In", giving
        /// "_3_Phase_In".
        /// </summary>
        public string BuildIecIdentifier(string stBase)
        {
            // True while the last appended character is an underscore, so consecutive invalid
            // characters collapse into one '_' ("a--b" gives "a_b").
            bool bPrependUnderscore = false;
            StringBuilder builder = new StringBuilder();

            // prepend underscore if first character is a digit
            if("0123456789".IndexOf(stBase[0]) >= 0)
            {
                builder.Append('_');
                bPrependUnderscore = true;
            }

            // allow only letters and digits
            for(int i=0; i< stBase.Length; i++)
            {
                char c = stBase[i];
                if((c >= '0' && c <= '9') || 
                    (c >= 'a' && c <= 'z') || 
                    (c >='A' && c<='Z'))
                {
                    builder.Append(c);
                    bPrependUnderscore = false;
                }
                else if(!bPrependUnderscore)
                {
                    builder.Append('_');
                    bPrependUnderscore = true;
                }
            }

            string result = builder.ToString();

            // add underscore if name equals a reserved ELREVIA identifier
            // using GetNext instead of IsValidIdentifier() because
            // "0Bit" will result in valid TokenTypes because of scanner syntax
            // but also throws a syntax error because of a full parse     
            IToken token;
            // Only the first token of the result is scanned; when the scanner does not classify it
            // as an identifier, a trailing '_' is appended to make it one.
            APEnvironment.LanguageModelMgr.CreateScanner(result, false, false, false, false).GetNext(out token);
            if(token.Type != TokenType.Identifier)
            {
                return result + "_";        	    
            }
            return result;
        }


        #region Builder helpers
        // Fieldtype Functions

        bool CreateFuncStructure(IBuilder2 builder, ref string stFGStruct, string stFGName, 
            UInt32 uiChannelNbr, UInt32 uiChannelWidth, List<string> liChannelNames)
        {
            // Counts the bits already given to bitfield elements and carries on across loop
            // iterations, so every byte continues where the previous one stopped.
            int iStructChannelWidth = 0;
            int iStructElementCount = 0;
            bool bBitfieldElements = false;

            // Widths of 8, 16 and 32 give one element per channel. Any other width packs the
            // channels into bytes, rounding up: 10 channels of 1 bit give (10+7)/8 = 2 elements,
            // and 3 channels of 4 bits give (12+7)/8 = 2.
            switch(uiChannelWidth)
            {
                case 8:
                case 16:
                case 32:
                    iStructElementCount = (int)uiChannelNbr;
                    break;
                default:
                    iStructElementCount = (int)((uiChannelNbr * uiChannelWidth + 7) / 8);
                    bBitfieldElements = true;
                    break;
            }


            // Only build a structure if there is more than 1 entry
            // => with other words if there is more the a 7-Bit e.g. in the IO
            // => Create a new struct 
            IBuilderStructType structtype = null;
            
            // A single element gets no struct; instead stFGStruct is overwritten with the
            // element's type below, so the caller receives that type name through the ref
            // parameter.
            if(iStructElementCount > 1)
            {
                structtype = builder.AddStructType(stFGStruct);
            }

            bool bExportBitWiseOption = false;

            // Bitwise mode needs 1-bit channels with a name for every channel. Each byte then
            // becomes its own bitfield type holding one named BOOL per channel.
            if(uiChannelWidth == 1 && liChannelNames.Count >= uiChannelNbr)
            {
                bExportBitWiseOption = true;
            }

            // Create Fieldtypes for Input- and Output-images
            for(int i = 0; i < iStructElementCount; i++)
            {
                string stType = string.Empty;

                string stFgName = stFGName + " " + i.ToString();

                // Element names default to "<group> i". Outside bitwise mode, a channel name at
                // the same index replaces the default; in bitwise mode the name is "<group> Byte
                // i".
                if(!bExportBitWiseOption && liChannelNames.Count > i)
                {
                    stFgName = liChannelNames[i];
                }

                if(bExportBitWiseOption)
                {
                    stFgName = stFGName + " Byte " + i.ToString();
                }


                if (bBitfieldElements)
                {
                    if (!bExportBitWiseOption)
                    {
                        // Every full byte gets BITFIELDBYTE, and a final partial byte gets
                        // BITFIELDBYTE suffixed with its remaining bit count. For 10 one-bit
                        // channels, element 0 sees 10-0 >= 8 and takes BITFIELDBYTE (width becomes
                        // 8). Element 1 sees 10-8 = 2 and takes BITFIELDBYTE + "2".
                        if (((int)uiChannelNbr * (int)uiChannelWidth) - iStructChannelWidth >= 8)
                        {
                            stType = BITFIELDBYTE;
                            iStructChannelWidth += 8;
                        }
                        else
                        {
                            stType = BITFIELDBYTE + ((int)uiChannelNbr * (int)uiChannelWidth - iStructChannelWidth).ToString();
                        }
                    }
                    else
                    {
                        // Tracks names only within the current byte, so collisions are detected
                        // per bitfield type.
                        List<string> liUsedNames = new List<string>();
                        
                        // Create Bitfield for one byte
                        // create Bitfield Element
                        stType = builder.GetNewUniqueTypeName(@"Group" + i.ToString());
                        IBuilderBitfieldType bitfieldchannelt = builder.AddBitfieldType(stType, "std:BYTE");                        

                        // Fills at most 8 bits and stops once all channel bits are used. Because
                        // iStructChannelWidth is the global channel index, 10 channels put
                        // channels 0..7 in byte 0 and channels 8..9 in byte 1.
                        for (int iNumb1 = 0; iNumb1 < 8 && ((int)uiChannelNbr * (int)uiChannelWidth > iStructChannelWidth); iStructChannelWidth++, iNumb1++)
                        {
                            string stEntryName;
                            IBuilderStringRef stdescr;
                            if (liChannelNames.Count > iStructChannelWidth)
                            {
                                // The entry name is the bitfield type name plus the channel name,
                                // made an identifier and then made unique by the builder. If that
                                // name is already taken in this byte, the identifier plus "Bit<n>"
                                // is used instead.
                                stEntryName = builder.GetNewUniqueTypeName(BuildIecIdentifier((string)(stType + liChannelNames[iStructChannelWidth])));
                                if (liUsedNames.Contains(stEntryName))
                                {
                                    stEntryName = BuildIecIdentifier((string)(stType + liChannelNames[iStructChannelWidth])) + String.Format("Bit{0:d}", iNumb1);
                                }

                                liUsedNames.Add(stEntryName);
                                stdescr = builder.AddStringRef(Sercos3Constants.LANG_EN, stEntryName, liChannelNames[iStructChannelWidth]);
                            }
                            else
                            {
                                // Channels without a name are called Bit0..Bit7 by their position
                                // in the byte, so the same names repeat in every byte type.
                                stEntryName = String.Format("Bit{0:d}", iNumb1);
                                stdescr = builder.AddStringRef(Sercos3Constants.LANG_EN, stEntryName, stEntryName);
                            }

                            // Each bit is a BOOL component with default FALSE, and its description
                            // is the string ref made above.
                            IBuilderValueType valuetype = builder.CreateValueType(PREFIX_STD_BOOL);
                            valuetype.SetDefaultValue("FALSE");
                            bitfieldchannelt.AddComponent(stEntryName, PREFIX_STD_BOOL, valuetype, stdescr);
    
                        }
                    }
                }
                else
                {
                    // Only 8, 16 and 32 reach this branch, because the switch at the top sends
                    // every other width to the bitfield path.
                    switch (uiChannelWidth)
                    {
                        case 8:
                            stType = BITFIELDBYTE;
                            break;
                        case 16:
                            stType = BITFIELDWORD;
                            break;
                        case 32:
                            stType = BITFIELDDWORD;
                            break;
                    }
                }

                // Only add a type if there should be more than 7
                // if the struct type is not generated above, there is no struct containing
                // the fields
                if (iStructElementCount == 1)
                {
                    stFGStruct = stType;
                }

                // When a struct exists, each element becomes a component with a unique "Ident_"
                // name and a string ref keyed by the identifier form of the element name.
                if (structtype != null)
                {
                    IBuilderStringRef stringref = builder.AddStringRef(Sercos3Constants.LANG_EN, BuildIecIdentifier(stFgName), stFgName);
                    string stName = builder.GetNewUniqueTypeName(BuildIecIdentifier("Ident_" + stFgName));
                    structtype.AddComponent(stName, stType, null, stringref);
                }
            }

            // True only when a struct was created, that is, with more than one element. With zero
            // channels no element is built, false is returned and stFGStruct is left unchanged.
            if (structtype != null)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Does nothing unless the group has both a channel count and a width. iCounter grows once
        /// per such group and drives both the parameter id and the string ref key, so callers must
        /// pass the same counter across groups of one direction.
        /// </summary>
        void CreateInputOutputs(IBuilder2 builder, IBuilderParameterSection section, IBuilderConnector2 connectormodule, FunctionGroupData data, int iModule, int iFunctionGroupCount, ref int iCounter, string stInOut, string stFGName, ChannelType channeltype, bool bCreateParam)
        {
            // Sanitised once here because it is concatenated into type names, string ref keys and
            // the description identifier below.
            stInOut = BuildIecIdentifier(stInOut);

            if (data.uiChannelNbr > 0 && data.uiChannelWidth > 0)
            {
                string stFGStruct = string.Empty;

                // Incremented before use, so with iCounter 0 on entry the first parameter id is
                // the start address + 1.
                iCounter++;


                if (data.liMultipleChannels.Count > 0)
                {
                    foreach (MultipleChannel mp in data.liMultipleChannels)
                    {
                        // Each channel set gets its own type named after its count and width, made
                        // unique by the builder before it is built.
                        string stNameOfType = "TFunctionGroup_" + mp.uiChannelNbr.ToString() + "_" + mp.uiChannelWidth.ToString() + "_";

                        stNameOfType = builder.GetNewUniqueTypeName(stNameOfType);



                        if (CreateFuncStructure(builder, ref stNameOfType, stFGName, mp.uiChannelNbr, mp.uiChannelWidth, mp.liChannelNames))
                        {
                            // The structure name is recorded only when a real struct was built,
                            // with the local-types prefix added. It is later written out as the
                            // StructureName attribute of the channel XML.
                            mp.stStructureName = PREFIX_LOCAL_TYPES + ":" + stNameOfType;
                        }

                        // Only the first channel set decides the parameter type. If that set has a
                        // single channel with a name, the name also becomes the parameter's
                        // display text.
                        if (string.IsNullOrEmpty(stFGStruct))
                        {
                            stFGStruct = stNameOfType;

                            if (mp.uiChannelNbr == 1 &&
                                mp.liChannelNames != null &&
                                mp.liChannelNames.Count > 0)
                            {
                                stFGName = mp.liChannelNames[0];
                            }
                        }
                    }
                }
                else
                {
                    // Single-set groups are named by direction, module and group index. The return
                    // value is not needed because stFGStruct ends up holding either the struct
                    // name or the single element's type.
                    stFGStruct = "TFunctionGroup" + stInOut + "_" + iModule.ToString() + "_" + iFunctionGroupCount.ToString();

                    CreateFuncStructure(builder, ref stFGStruct, stFGName, data.uiChannelNbr, data.uiChannelWidth, data.liChannelNames);
                }

                //create parameter
                if (bCreateParam)
                {
                    int iEIDN = 0;

                    // The key combines direction, module and counter, and the display text is the
                    // group name, possibly replaced by the first channel name above.
                    IBuilderStringRef stringref = builder.AddStringRef(Sercos3Constants.LANG_EN, stInOut + iModule.ToString() + "_" + iCounter.ToString(), stFGName);
                    if (channeltype == ChannelType.Input)
                    {
                        // Input and output parameters use separate address ranges, offset by the
                        // per-direction counter.
                        iEIDN = Sercos3Constants.INPUTSTARTADDRESS + iCounter;
                    }
                    else
                    {
                        iEIDN = Sercos3Constants.OUTPUTSTARTADDRESS + iCounter;
                    }

                    IBuilderParameter2 param;
                    // A given section takes precedence; otherwise the connector receives the
                    // parameter, so one of the two must be non-null.
                    if (section != null)
                    {
                        param = (IBuilderParameter2)section.AddParameter(iEIDN, stFGStruct, stringref, null);
                    }
                    else
                    {
                        param = (IBuilderParameter2)connectormodule.AddParameter(iEIDN, stFGStruct, stringref, null);
                    }
                    // Marks the parameter read-write offline, tags it with its channel direction
                    // and includes it in the download.
                    param.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                    param.SetAttributeChannel(channeltype);
                    param.SetAttributeDownload(true);

                    if (data.stPDComment != string.Empty)
                    {
                        // The description key is built from direction, module and group index,
                        // while its text is the function group's process data comment.
                        IBuilderStringRef stringref2 = builder.AddStringRef(Sercos3Constants.LANG_EN,  BuildIecIdentifier("PD" + stInOut + "Descr" + iModule.ToString() + iFunctionGroupCount.ToString()), data.stPDComment);
                        param.SetDescription(stringref2);
                    }
                }
            }
        }


        void FillReplaceData(List<UInt32> liReplacedFg, List<ReplaceFgParam> liReplacedFgParams, FunctionGroupData fgitem)
        {
            // Groups with a zero EIDN are skipped entirely.
            if (fgitem.EIDN.Bin != 0)
            {
                EIDN ChannelEIDN = new EIDN();
                ChannelEIDN.Bin = fgitem.EIDN.Bin;
                // The group's EIDN is stored with SE and SI cleared, and added only once even when
                // several entries share it.
                ChannelEIDN.uiSE = 0;
                ChannelEIDN.uiSI = 0;

                if (!liReplacedFg.Contains(ChannelEIDN.Bin))
                {
                    liReplacedFg.Add(ChannelEIDN.Bin);
                }

                // Add Channel-Nbr
                ReplaceFgParam rpm = new ReplaceFgParam();
                // Maps the quantity EIDN, with SI cleared, to the channel count. Unlike
                // liReplacedFg, this list is appended to without a duplicate check.
                ChannelEIDN.Bin = fgitem.QuantityEIDN.Bin;
                ChannelEIDN.uiSI = 0;
                rpm.uiEidn = ChannelEIDN.Bin;
                rpm.uiParam = fgitem.uiChannelNbr;
                liReplacedFgParams.Add(rpm);

                // Add Channel-Width
                rpm = new ReplaceFgParam();
                // Maps the width EIDN, with SI cleared, to the channel width.
                ChannelEIDN.Bin = fgitem.WidthEIDN.Bin;
                ChannelEIDN.uiSI = 0;
                rpm.uiEidn = ChannelEIDN.Bin;
                rpm.uiParam = fgitem.uiChannelWidth;
                liReplacedFgParams.Add(rpm);

            }
        }

        private void AddShowEditor(IBuilderConnector3 connector)
        {
            // Each page name is registered on the connector in list order; a null or empty list
            // adds nothing.
            List<string> adaption = SercosIIIAdaption.GetEditorPages;
            if (adaption != null && adaption.Count > 0)
            {
                foreach (string name in adaption)
                {
                    connector.AddShowEditor(name);
                }
            }
        }
              
        /// <summary>
        /// Add Custom Function Group Data to XML
        /// </summary>
        /// <param name="xmlwriter">The XML Writer</param>
        /// <param name="funcdata">FuncGroup</param>
        /// <param name="stType">Type</param>
        private void AddCustomFunctionGroupData(XmlTextWriter xmlwriter, FunctionGroupData funcdata, string stType)
        {
            // Writes one element named stType containing one Channel element per channel set.
            // XmlWriter needs attributes to precede child content, which is why the attributes are
            // written before the ChannelNames and GlobalConditions children. Empty lists still
            // produce their wrapper elements.
            xmlwriter.WriteStartElement(stType);

            foreach (MultipleChannel mp in funcdata.liMultipleChannels)
            {
                xmlwriter.WriteStartElement("Channel");
                xmlwriter.WriteAttributeString("StructureName", mp.stStructureName);
                xmlwriter.WriteAttributeString("ChannelNbr", mp.uiChannelNbr.ToString());
                xmlwriter.WriteAttributeString("ChannelWidth", mp.uiChannelWidth.ToString());
                xmlwriter.WriteAttributeString("UniqueName", mp.stUniqueName);

                xmlwriter.WriteStartElement("ChannelNames");
                foreach (String stChannelName in mp.liChannelNames)
                {
                    xmlwriter.WriteStartElement("ChannelName");
                    xmlwriter.WriteString(stChannelName);
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement(); //ChannelNames

                xmlwriter.WriteStartElement("GlobalConditions");
                foreach (String stgc in mp.liGlobalConditions)
                {
                    xmlwriter.WriteStartElement("GlobalCondition");
                    xmlwriter.WriteString(stgc);
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement(); //GlobalConditions
                xmlwriter.WriteEndElement(); //Channel
            }

            xmlwriter.WriteEndElement();   // funcdata
        }

        #endregion

        /// <summary>
        /// Adds a string ref for every non-empty user text under the key "typedevicedescription",
        /// prefixed with the file name. For "devices/dev.xml" with text " Drive " the value is
        /// "dev.xml : Drive".
        /// </summary>
        internal IBuilderStringRef CreateDeviceDescription(Sercos3Device dev, IBuilder2 builder)
        {
            IBuilderStringRef result = null;
            if (dev.sercosdevice.DeviceInfo != null &&
                dev.sercosdevice.DeviceInfo.UserText != null)
            {
                foreach (var text in dev.sercosdevice.DeviceInfo.UserText)
                {
                    //add string refs with info
                    if (!String.IsNullOrEmpty(text.Value))
                    {
                        IBuilderStringRef stringref = builder.AddStringRef(
                            text.lang,
                            "typedevicedescription",
                            Path.GetFileName(dev.strFilename) + " : " + text.Value.Trim());

                        // The last added string with the EN Identifier is used
                        if (text.lang.ToLowerInvariant().StartsWith("en"))
                        {
                            result = stringref;
                        }
                    }
                }
            }
            // Without English user text, an English fallback is built from the file name and the
            // device description string.
            if (result == null)
            {
                string stringval =
                    "sercos slave imported from SDD XML: ";
                stringval += Path.GetFileName(dev.strFilename);
                stringval += " Device: ";
                stringval += dev.strDeviceDescription;
                result = builder.AddStringRef(Sercos3Constants.LANG_EN,
                    "typedevicedescription", stringval);
            }
            return result;
        }

        /// <summary>
        /// SCP is read first, and each compatibility entry with a producer list then overrides it,
        /// so the last such entry wins. The result is null when none is present.
        /// </summary>
        private string VarCfgProducerIdn(SubDeviceType subdevice)
        {
            string stSupportedProducers = null;
            if (subdevice.SCP != null &&
                subdevice.SCP.Classes != null &&
                subdevice.SCP.Classes.VariableConfigurationOfConnections != null &&
                subdevice.SCP.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsProducer != null)
            {
                stSupportedProducers = subdevice.SCP.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsProducer.IDNList;
            }
            if (subdevice.SCPCompatibilty != null)
            {
                foreach (SubDeviceTypeSCP scp in subdevice.SCPCompatibilty)
                {
                    if (scp.Classes != null &&
                        scp.Classes.VariableConfigurationOfConnections != null &&
                        scp.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsProducer != null)
                    {
                        stSupportedProducers = scp.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsProducer.IDNList;
                    }
                }
            }
            return stSupportedProducers;
        }

        /// <summary>
        /// The list has its quotes removed and is split on commas, and empty items, such as after a
        /// trailing comma, are skipped. An entry matches when its binary form is equal, or when
        /// both IDNs are SI-variable and equal apart from SI.
        /// </summary>
        private bool SearchVarCfgProducerIdn(SubDeviceType subdevice, string stIdnToSeach)
        {
            string stSupportedProducers = VarCfgProducerIdn(subdevice);
            if(!string.IsNullOrEmpty(stSupportedProducers))
            {
                EIDN eidnToSearch = new EIDN();
                eidnToSearch.Parse(stIdnToSeach);
                string[] idns = stSupportedProducers.Replace("\"", "").Split(',');
                foreach (string stIDN in idns)
                {
                    if(!string.IsNullOrEmpty(stIDN))
                    {
                        // compare
                        EIDN eidn = new EIDN();
                        eidn.Parse(stIDN);
                        if (eidn.Bin == eidnToSearch.Bin
                            || (eidn.bIsSIVariable && eidnToSearch.bIsSIVariable && eidn.CompareWithoutSI(eidnToSearch)))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same override order as the producer lookup: SCP first, then the last compatibility entry
        /// with a consumer list wins.
        /// </summary>
        private string VarCfgConsumerId(SubDeviceType subdevice)
        {
            string stSupportedConsumers = null;
            if (subdevice.SCP != null &&
                subdevice.SCP.Classes != null &&
                subdevice.SCP.Classes.VariableConfigurationOfConnections != null &&
                subdevice.SCP.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsConsumer != null)
            {
                stSupportedConsumers = subdevice.SCP.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsConsumer.IDNList;
            }
            if (subdevice.SCPCompatibilty != null)
            {
                foreach (SubDeviceTypeSCP scp in subdevice.SCPCompatibilty)
                {
                    if (scp.Classes != null &&
                        scp.Classes.VariableConfigurationOfConnections != null &&
                        scp.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsConsumer != null)
                    {
                        stSupportedConsumers = scp.Classes.VariableConfigurationOfConnections.IDNlistOfConfigurableDataAsConsumer.IDNList;
                    }
                }
            }
            return stSupportedConsumers;
        }

        /// <summary>
        /// Uses the same matching rules as the producer search, applied to the consumer list.
        /// </summary>
        private bool SearchVarCfgConsumerIdn(SubDeviceType subdevice, string stIdnToSeach)
        {
            string stSupportedConsumers = VarCfgConsumerId(subdevice);

            if (!string.IsNullOrEmpty(stSupportedConsumers))
            {
                EIDN eidnToSearch = new EIDN();
                eidnToSearch.Parse(stIdnToSeach);
                string[] idns = stSupportedConsumers.Replace("\"", "").Split(',');
                foreach (string stIDN in idns)
                {
                    if(!string.IsNullOrEmpty(stIDN))
                    {
                        // compare
                        EIDN eidn = new EIDN();
                        eidn.Parse(stIDN);
                        if (eidn.Bin == eidnToSearch.Bin
                            || (eidn.bIsSIVariable && eidnToSearch.bIsSIVariable && eidn.CompareWithoutSI(eidnToSearch)))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Parses space-separated integers and inclusive "a..b" ranges: "1 3..5" gives [1, 3, 4,
        /// 5]. A null input gives an empty list, and a range with a minimum above its maximum adds
        /// nothing.
        /// </summary>
        private static List<int> ValueListT_to_Int_List(string valueList)
        {
            List<int> result = new List<int>();
            if (valueList != null)
            {
                string[] idns = valueList.Split(' ');
                foreach (string stIDN in idns)
                {
                    //check for range
                    if (stIDN.Contains(".."))
                    {
                        // Splitting on ".." gives the two bounds; a bound that is not an integer
                        // makes int.Parse throw.
                        string[] bounds = stIDN.Split(new string[] { ".." }, StringSplitOptions.None);
                        int minimum = int.Parse(bounds[0]);
                        int maximum = int.Parse(bounds[1]);
                        for (int i = minimum; i <= maximum; ++i)
                        {
                            result.Add(i);
                        }
                    }
                    else
                    {
                        result.Add(int.Parse(stIDN));
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
