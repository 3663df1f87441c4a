/*
 * Applies the conditions from a Sercos device description to one connector's proprietary
 * parameters and function groups, and edits the parameter byte images in place. The constructor
 * loads the parameter sets and function groups, then copies each set's configured and default
 * bytes into a container keyed by the set's list position. DoConditions first restores the limits.
 * It then runs the conditions of every parameter whose current value matches an enumerated value;
 * these can toggle visibility or editability, write values, tighten limits, or switch a function
 * group's channel. Last, it applies the global conditions tied to each function group's selected
 * channel. Two flags record whether any data or channel layout changed, and SaveChanges clears
 * them.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;

using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Holds one connector's parameter sets, their byte images and its function groups. These are
    /// loaded once in the constructor, and every later call edits these same objects.
    /// </summary>
    internal class Sercos3Conditions
    {
        #region Members

        /// <summary>
        /// Byte images keyed by the position of the parameter set in _proparameters. A set has an
        /// entry only when it had both configured and default data.
        /// </summary>
        private IUsrPrmContainer _usrPrm;
        private Sercos3ConfigHelper _confighelper;
        private _3S.ElreVia.DeviceEditor.IConnectorEditorFrame _frame;
        private int _nConnectorId;
        /// <summary>
        /// Parameter sets read from the file helper. A set's list position is the key used in the
        /// byte images and is the index SearchParameter reports.
        /// </summary>
        private List<SercosPropritaryParameterSet> _proparameters;
        private Sercos3XMLFileHelper _filehelper;
        /// <summary>
        /// Raised by CheckFunctionGroupData when a block's channel number or width changes; only
        /// SaveChanges clears it.
        /// </summary>
        private bool _bFunctionGroupChange;
        /// <summary>
        /// Raised when a condition writes a different value or clamps a stored value to a new
        /// limit; only SaveChanges clears it.
        /// </summary>
        private bool _bParameterChange;

        public bool ParameterChange { get { return _bParameterChange; } }
        public bool FunctionGroupChange { get { return _bFunctionGroupChange; } }

        #endregion

        #region Constructor

        /// <summary>
        /// The order of steps matters: _confighelper must exist before the function groups are
        /// read, and _filehelper must be stored before the parameter sets are read from it.
        /// </summary>
        public Sercos3Conditions(_3S.ElreVia.DeviceEditor.IConnectorEditorFrame frame, int nConnectorId, Sercos3XMLFileHelper filehelper)
        {
            _frame = frame;
            _nConnectorId = nConnectorId;
            _confighelper = new Sercos3ConfigHelper(_frame.GetConnector(_nConnectorId, false));
            _arFuncGroups = _confighelper.GetFunctionGroups();
            _filehelper = filehelper;
            _proparameters = _filehelper.ReadPropritaryParameters();
            // Starts with empty dictionaries, so only the sets added by the loop below have
            // images.
            _usrPrm = new UsrPrmContainer(new System.Collections.Generic.Dictionary<int, byte[]>(), new System.Collections.Generic.Dictionary<int,byte[]>(), false);

            for (int n = 0; n < _proparameters.Count; n++)
            {
                SercosPropritaryParameterSet proparam = _proparameters[n];
                // Sets missing either array get no entry, so later ContainsKey checks skip them
                // and no condition writes into them. Example: with three sets where set 1 has no
                // default data, the keys are 0 and 2, not 0 and 1.
                if (proparam.byConfigData != null && proparam.byDefData != null)
                {
                    _usrPrm.DataImage.Add(n, proparam.byConfigData);
                    _usrPrm.DefDataImage.Add(n, proparam.byDefData);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The order matters. A uniquename condition can switch a function group's channel, and the
        /// global conditions run afterwards against the channel selected by that switch.
        /// </summary>
        public void DoConditions()
        {
            ParameterConditions();
            FunctionGroupConditions();
        }

        /// <summary>
        /// Walks sections recursively and restores each leaf's minimum and maximum from its bit
        /// description, which undoes limits set by earlier minimum or maximum conditions. An empty
        /// limit string leaves the current limit unchanged, and visibility and read-only flags are
        /// not touched here.
        /// </summary>
        private void ResetConditions(SercosParameter sercosParam)
        {
            if (!sercosParam.IsSection)
            {
                SercosPropritaryParameter param = sercosParam as SercosPropritaryParameter;
                if (param.bitDescription != null)
                {
                    if (!string.IsNullOrEmpty(param.bitDescription.Minimum))
                    {
                        param.lMinimum = Sercos3XMLFileHelper.GetValue(param.bitDescription.Minimum, param.stDatatype);
                    }

                    if (!string.IsNullOrEmpty(param.bitDescription.Maximum))
                    {
                        param.lMaximimum = Sercos3XMLFileHelper.GetValue(param.bitDescription.Maximum, param.stDatatype);
                    }
                }
            }
            else
            {
                foreach (SercosParameter subParam in (sercosParam as SercosPropritarySection).Parameters)
                {
                    ResetConditions(subParam);
                }
            }
        }

        /// <summary>
        /// Resets every parameter in every set, including sets that have no byte image.
        /// </summary>
        private void ResetConditions()
        {
            for (int n = 0; n < _proparameters.Count; n++)
            {
                foreach (SercosParameter sercosParam in _proparameters[n].Parameters)
                {
                    ResetConditions(sercosParam);
                }
            }
        }

        /// <summary>
        /// Runs after the reset, so the limits in force come only from the current values. Sets are
        /// evaluated in list order, so a later condition aimed at the same target overwrites the
        /// effect of an earlier one.
        /// </summary>
        private void ParameterConditions()
        {
            ResetConditions();

            for (int n = 0; n < _proparameters.Count; n++)
            {
                SercosPropritaryParameterSet proparam = _proparameters[n];
                // Sets without an image are skipped entirely, so their parameters trigger no
                // conditions.
                if (_usrPrm.DataImage.ContainsKey(n))
                {
                    byte[] byDataImage = (byte[])_usrPrm.DataImage[n];
                    foreach (SercosParameter sercosParam in proparam.Parameters)
                    {
                        ParameterConditions(sercosParam, byDataImage);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a leaf's current value from its set's image and, for each enumerated value equal
        /// to it, applies that value's conditions to the parameters they name. Those targets may
        /// lie in any set. Sections recurse with the same image.
        /// </summary>
        private void ParameterConditions(SercosParameter sercosParam, byte[] byDataImage)
        {
            if (!sercosParam.IsSection)
            {
                int index = -1;
                SercosPropritaryParameter param = sercosParam as SercosPropritaryParameter;
                DataType type = param.DataType;
                // uiOffset is a bit offset, and dividing by 8 gives the byte position, dropping
                // the bits within the byte. Example: an offset of 20 reads from byte 2.
                long lValue = PrmDataUtil.GetValue(byDataImage, param.uiOffset / 8, type, param.IsBigEndian);
                foreach (PossibleValue possibleVal in param.possibleValueList)
                {
                    // Only possible values that equal the current value and carry conditions act;
                    // if none match, nothing changes for this parameter.
                    if (lValue == possibleVal.lEnumValue && possibleVal.conditionList.Count > 0)
                    {
                        foreach (Condition condition in possibleVal.conditionList)
                        {
                            // Attribute names are matched without regard to case, and names not
                            // handled below are ignored.
                            string stAttribute = condition.stAttribute.ToLowerInvariant();
                            if (stAttribute == "visible")
                            {
                                bool bValue;
                                // If the text is not a valid boolean, TryParse leaves bValue
                                // false, so the target is hidden.
                                bool.TryParse(condition.stAttributeValue, out bValue);
                                // The search covers all sets, so a condition may target a
                                // parameter outside the set being evaluated; an unknown name finds
                                // nothing and the condition does nothing.
                                SercosPropritaryParameter newParam = SearchParameter(_proparameters, condition.stBitDescription, out index);
                                if (newParam != null)
                                {
                                    newParam.bVisible = bValue;
                                }
                            }

                            if (stAttribute == "editable")
                            {
                                bool bValue;
                                // An unparsable value yields false, which makes the target
                                // read-only.
                                bool.TryParse(condition.stAttributeValue, out bValue);
                                SercosPropritaryParameter newParam = SearchParameter(_proparameters, condition.stBitDescription, out index);
                                if (newParam != null)
                                {
                                    newParam.bReadOnly = !bValue;
                                }
                            }

                            // The attribute value names a channel; each function group's four data
                            // blocks are searched for a channel with that unique name.
                            if (stAttribute == "uniquename")
                            {
                                foreach (FunctionGroupItem item in _arFuncGroups)
                                {
                                    CheckFunctionGroupData(condition, item.PDIn);
                                    CheckFunctionGroupData(condition, item.PDOut);
                                    CheckFunctionGroupData(condition, item.DiagIn);
                                    CheckFunctionGroupData(condition, item.DiagOut);
                                }
                            }

                            if (stAttribute == "value")
                            {
                                SercosPropritaryParameter newParam = SearchParameter(_proparameters, condition.stBitDescription, out index);
                                // Requires the target's own set to have an image; the index from
                                // the search, not the set being evaluated, selects which image is
                                // written. String parameters are left alone.
                                if (newParam != null && index >= 0 && _usrPrm.DataImage.ContainsKey(index))
                                {
                                    byte[] byData = _usrPrm.DataImage[index] as byte[];
                                    if (newParam.stDatatype != "String")
                                    {
                                        long lVal = PrmDataUtil.GetValue(byData, newParam.uiOffset / 8, newParam.DataType, param.IsBigEndian);
                                        long lnewVal = lVal;
                                        // Without a bit description, lnewVal stays equal to lVal
                                        // and nothing is written.
                                        if (newParam.bitDescription != null)
                                        {
                                            // The type defaults to xsint. When both type
                                            // properties are specified, Datatype wins because it
                                            // is checked last.
                                            BitdescriptionDataType dataType = BitdescriptionDataType.xsint;
                                            if (newParam.bitDescription.DataTypeSpecified)
                                            {
                                                dataType = newParam.bitDescription.DataType;
                                            }
                                            if (newParam.bitDescription.DatatypeSpecified)
                                            {
                                                dataType = newParam.bitDescription.Datatype;
                                            }
                                            switch (dataType)
                                            {
                                                case BitdescriptionDataType.xshexBinary:
                                                case BitdescriptionDataType.xsbase64Binary:
                                                    {
                                                        byte[] byValue = Sercos3XMLFileHelper.HexStringToBytes(condition.stAttributeValue);
                                                        // Hex and base64 texts both go through
                                                        // HexStringToBytes, and the value is read from the
                                                        // start of those bytes with a width equal to the bit
                                                        // size rounded up to whole bytes. Example: 12 bits
                                                        // gives (12 + 7) / 8 = 2 bytes.
                                                        lnewVal = PrmDataUtil.GetValue(byValue, 0, new DataType("", ((int)newParam.uiBitSize + 7) / 8, false));
                                                    }
                                                    break;
                                                default:
                                                    // Other types parse the text according to the
                                                    // parameter's declared datatype string.
                                                    lnewVal = Sercos3XMLFileHelper.GetValue(condition.stAttributeValue, newParam.stDatatype);
                                                    break;
                                            }
                                        }
                                        // Writing and flagging only on a real difference keeps
                                        // ParameterChange false when the image already holds the
                                        // value.
                                        if (lnewVal != lVal)
                                        {
                                            _bParameterChange = true;
                                            PrmDataUtil.SetValue(byData, newParam.uiOffset / 8, newParam.DataType, lnewVal, param.IsBigEndian);
                                        }

                                    }
                                }
                            }

                            // Replaces the target's lower limit and, if the stored value is now
                            // below it, raises the stored value to the limit. A target without a
                            // bit description is left untouched.
                            if (stAttribute == "minimum")
                            {
                                SercosPropritaryParameter newParam = SearchParameter(_proparameters, condition.stBitDescription, out index);
                                if (newParam != null && index >= 0 && _usrPrm.DataImage.ContainsKey(index))
                                {
                                    byte[] byData = _usrPrm.DataImage[index] as byte[];
                                    if (newParam.bitDescription != null)
                                    {
                                        BitdescriptionDataType dataType = BitdescriptionDataType.xsint;
                                        if (newParam.bitDescription.DataTypeSpecified)
                                        {
                                            dataType = newParam.bitDescription.DataType;
                                        }
                                        if (newParam.bitDescription.DatatypeSpecified)
                                        {
                                            dataType = newParam.bitDescription.Datatype;
                                        }
                                        switch (dataType)
                                        {
                                            case BitdescriptionDataType.xshexBinary:
                                            case BitdescriptionDataType.xsbase64Binary:
                                                {
                                                    byte[] byValue = Sercos3XMLFileHelper.HexStringToBytes(condition.stAttributeValue);
                                                    newParam.lMinimum= PrmDataUtil.GetValue(byValue, 0, new DataType("", ((int)newParam.uiBitSize + 7) / 8, false));
                                                }
                                                break;
                                            default:
                                                newParam.lMinimum = Sercos3XMLFileHelper.GetValue(condition.stAttributeValue, newParam.stDatatype);
                                                break;
                                        }
                                        // Example: a new minimum of 10 with a stored value of 3
                                        // writes 10 and sets ParameterChange, while a stored 12 is
                                        // left alone.
                                        if (PrmDataUtil.GetValue(byData, newParam.uiOffset / 8, newParam.DataType, param.IsBigEndian) < newParam.lMinimum)
                                        {
                                            _bParameterChange = true;
                                            PrmDataUtil.SetValue(byData, newParam.uiOffset / 8, newParam.DataType, newParam.lMinimum, param.IsBigEndian);
                                        }
                                    }
                                }
                            }

                            // Mirrors the minimum case: it sets the upper limit and lowers a
                            // stored value that exceeds it. Example: a maximum of 100 turns a
                            // stored 150 into 100.
                            if (stAttribute == "maximum")
                            {
                                SercosPropritaryParameter newParam = SearchParameter(_proparameters, condition.stBitDescription, out index);
                                if (newParam != null && index >= 0 && _usrPrm.DataImage.ContainsKey(index))
                                {
                                    byte[] byData = _usrPrm.DataImage[index] as byte[];
                                    if (newParam.bitDescription != null)
                                    {
                                        BitdescriptionDataType dataType = BitdescriptionDataType.xsint;
                                        if (newParam.bitDescription.DataTypeSpecified)
                                        {
                                            dataType = newParam.bitDescription.DataType;
                                        }
                                        if (newParam.bitDescription.DatatypeSpecified)
                                        {
                                            dataType = newParam.bitDescription.Datatype;
                                        }
                                        switch (dataType)
                                        {
                                            case BitdescriptionDataType.xshexBinary:
                                            case BitdescriptionDataType.xsbase64Binary:
                                                {
                                                    byte[] byValue = Sercos3XMLFileHelper.HexStringToBytes(condition.stAttributeValue);
                                                    newParam.lMaximimum = PrmDataUtil.GetValue(byValue, 0, new DataType("", ((int)newParam.uiBitSize + 7) / 8, false));
                                                }
                                                break;
                                            default:
                                                newParam.lMaximimum = Sercos3XMLFileHelper.GetValue(condition.stAttributeValue, newParam.stDatatype);
                                                break;
                                        }

                                        if (PrmDataUtil.GetValue(byData, newParam.uiOffset / 8, newParam.DataType, param.IsBigEndian) > newParam.lMaximimum)
                                        {
                                            _bParameterChange = true;
                                            PrmDataUtil.SetValue(byData, newParam.uiOffset / 8, newParam.DataType, newParam.lMaximimum, param.IsBigEndian);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A section has no value of its own, so its children are checked against the same
                // image.
                foreach (SercosParameter subParam in (sercosParam as SercosPropritarySection).Parameters)
                {
                    ParameterConditions(subParam, byDataImage);
                }
            }
        }

        /// <summary>
        /// Applies the global conditions to all four data blocks of every function group.
        /// </summary>
        private bool FunctionGroupConditions()
        {
            bool bChanged = false;
            foreach (FunctionGroupItem item in _arFuncGroups)
            {
                CheckFunctionGroupConditions(item.PDIn);
                CheckFunctionGroupConditions(item.PDOut);
                CheckFunctionGroupConditions(item.DiagIn);
                CheckFunctionGroupConditions(item.DiagOut);
            }
            return bChanged;
        }

        /// <summary>
        /// Only the channel whose number and width equal the block's current selection contributes.
        /// Its global condition keys are matched by name against the file helper's global
        /// conditions, and every condition with that name is applied. Only the visible, editable
        /// and value attributes are handled here.
        /// </summary>
        private void CheckFunctionGroupConditions(FunctionGroupData funcData)
        {
            int index = -1;
            foreach (MultipleChannel channel in funcData.liMultipleChannels)
            {
                // Example: a block set to number 2 and width 8 uses only a channel entry with
                // number 2 and width 8; if no entry matches, no global condition runs for this
                // block.
                if (funcData.uiChannelNbr == channel.uiChannelNbr && funcData.uiChannelWidth == channel.uiChannelWidth)
                {
                    foreach (string stGlobalCondKey in channel.liGlobalConditions)
                    {
                        foreach (Condition condition in _filehelper.GlobalConditions)
                        {
                            if (condition.stConditionName == stGlobalCondKey)
                            {
                                string stAttribute = condition.stAttribute.ToLowerInvariant();
                                if (stAttribute == "visible")
                                {
                                    bool bValue;
                                    bool.TryParse(condition.stAttributeValue, out bValue);
                                    SercosPropritaryParameter newParam = SearchParameter(_proparameters, condition.stBitDescription, out index);
                                    if (newParam != null)
                                    {
                                        newParam.bVisible = bValue;
                                    }
                                }

                                if (stAttribute == "editable")
                                {
                                    bool bValue;
                                    bool.TryParse(condition.stAttributeValue, out bValue);
                                    SercosPropritaryParameter newParam = SearchParameter(_proparameters, condition.stBitDescription, out index);
                                    if (newParam != null)
                                    {
                                        newParam.bReadOnly = !bValue;
                                    }
                                }

                                if (stAttribute == "value")
                                {
                                    // Because the search found the parameter, index holds the
                                    // position of its set, and the loop below stops there.
                                    SercosPropritaryParameter newParam = SearchParameter(_proparameters, condition.stBitDescription, out index);
                                    if (newParam != null)
                                    {
                                        int nParamIndex = new int();
                                        nParamIndex = 0;
                                        // Looks for the set that holds the parameter, including
                                        // inside sections, as reported by the search above. The
                                        // ContainsKey check below decides whether anything is
                                        // written.
                                        for (; nParamIndex < _proparameters.Count; nParamIndex++)
                                        {
                                            if (nParamIndex == index)
                                                break;
                                        }

                                        if (_usrPrm.DataImage.ContainsKey(nParamIndex))
                                        {

                                            byte[] byData = _usrPrm.DataImage[nParamIndex] as byte[];
                                            // An entry that is not a byte array, or a target of
                                            // type String, is skipped.
                                            if (byData != null && newParam.stDatatype != "String")
                                            {
                                                long lVal = PrmDataUtil.GetValue(byData, newParam.uiOffset / 8, newParam.DataType, newParam.IsBigEndian);
                                                long lnewVal = lVal;
                                                if (newParam.bitDescription != null)
                                                {
                                                    BitdescriptionDataType dataType = BitdescriptionDataType.xsint;
                                                    if (newParam.bitDescription.DataTypeSpecified)
                                                    {
                                                        dataType = newParam.bitDescription.DataType;
                                                    }
                                                    if (newParam.bitDescription.DatatypeSpecified)
                                                    {
                                                        dataType = newParam.bitDescription.Datatype;
                                                    }
                                                    switch (dataType)
                                                    {
                                                        case BitdescriptionDataType.xshexBinary:
                                                        case BitdescriptionDataType.xsbase64Binary:
                                                            {
                                                                byte[] byValue = Sercos3XMLFileHelper.HexStringToBytes(condition.stAttributeValue);
                                                                lnewVal = PrmDataUtil.GetValue(byValue, 0, new DataType("", ((int)newParam.uiBitSize + 7) / 8, false));
                                                            }
                                                            break;
                                                        default:
                                                            lnewVal = Sercos3XMLFileHelper.GetValue(condition.stAttributeValue, newParam.stDatatype);
                                                            break;
                                                    }
                                                }
                                                // As in the per-parameter path, the value is written
                                                // and the flag raised only when the new value
                                                // differs.
                                                if (lnewVal != lVal)
                                                {
                                                    _bParameterChange = true;
                                                    PrmDataUtil.SetValue(byData, newParam.uiOffset / 8, newParam.DataType, lnewVal, newParam.IsBigEndian);
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the channel named by a uniquename condition. Each channel whose unique name
        /// equals the condition's value has its number and width copied into the block, so if
        /// several channels share the name the last one wins. The flag is raised only when the
        /// selection actually differs.
        /// </summary>
        private void CheckFunctionGroupData(Condition condition, FunctionGroupData funcData)
        {
            foreach (MultipleChannel channel in funcData.liMultipleChannels)
            {
                if (channel.stUniqueName == condition.stAttributeValue)
                {
                    if (channel.uiChannelNbr != funcData.uiChannelNbr ||
                        channel.uiChannelWidth != funcData.uiChannelWidth)
                    {
                        funcData.uiChannelNbr = channel.uiChannelNbr;
                        funcData.uiChannelWidth = channel.uiChannelWidth;
                        _bFunctionGroupChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only clears both change flags and writes nothing, so callers that need ParameterChange
        /// or FunctionGroupChange must read them before this call.
        /// </summary>
        public void SaveChanges()
        {
            if (_bParameterChange)
            {
                _bParameterChange = false;
            }
            if (_bFunctionGroupChange)
            {
                _bFunctionGroupChange = false;
            }
        }


        /// <summary>
        /// Depth-first search through every set in list order. The first parameter whose name is
        /// exactly equal wins, and nIndex is its set's position. When nothing matches, the result
        /// is null and nIndex stays -1.
        /// </summary>
        private SercosPropritaryParameter SearchParameter(List<SercosPropritaryParameterSet> parameters, string stName, out int nIndex)
        {
            nIndex = -1;
            foreach (SercosPropritaryParameterSet subParam in parameters)
            {
                foreach (SercosParameter sercosParam in subParam.Parameters)
                {
                    SercosPropritaryParameter param = SearchParameter(sercosParam, stName);
                    if (param != null)
                    {
                        nIndex = parameters.IndexOf(subParam);
                        return param;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares a leaf's name, or recurses through a section's children in order and returns
        /// the first match found.
        /// </summary>
        private SercosPropritaryParameter SearchParameter(SercosParameter sercosParam, string stName)
        {
            if (!sercosParam.IsSection)
            {
                SercosPropritaryParameter param = sercosParam as SercosPropritaryParameter;
                if (param.stParameterName == stName)
                    return param;
            }
            else
            {
                foreach (SercosParameter subParam in (sercosParam as SercosPropritarySection).Parameters)
                {
                    SercosPropritaryParameter param = SearchParameter(subParam, stName);
                    if (param != null)
                        return param;
                }
            }
            return null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The images in this container are the same arrays the conditions write into, so callers
        /// see every change.
        /// </summary>
        public IUsrPrmContainer UsrPrm
        {
            get { return _usrPrm; }

        }

        /// <summary>
        /// Exposes the live sets whose visibility, read-only flags and limits the conditions
        /// change.
        /// </summary>
        public List<SercosPropritaryParameterSet> Parameters
        {
            get { return _proparameters; }

        }

        /// <summary>
        /// Function groups whose channel number and width a uniquename condition may have switched.
        /// </summary>
        public ArrayList FuncGroups
        {
            get { return _arFuncGroups; }
        }
        #endregion

        /// <summary>
        /// Field initializers run before the constructor body, so the constructor replaces this
        /// empty list when it reads the function groups.
        /// </summary>
        private ArrayList _arFuncGroups = new ArrayList();


    }

}
