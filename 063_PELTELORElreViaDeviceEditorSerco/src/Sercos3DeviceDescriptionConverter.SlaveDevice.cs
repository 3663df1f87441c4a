/*
 * Converts one parsed Sercos III device, either a slave or a module, into a device description and
 * writes it to the given stream through a builder taken from the environment. CreateSlaveDevice
 * first registers namespaces, the shared bitfield and struct types and their string refs, then the
 * identification and device info. It then adds a child connector toward the master and parent
 * connectors for plain modules, slot ports and subdevices, followed by general, logical-device and
 * per-module function-group parameters. Types, string refs and connectors are only used after they
 * are created, and BuildDeviceDescription must stay the final call because it writes out
 * everything registered before it.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using _3S.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

using System.Xml;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// This component can create a device description object (for importing in Device Repository). The following steps are neccessary 
    /// to create a device description:
    /// <list type="number">
    /// <item>
    /// Call IApplication.CreateDeviceDescriptionBuilder to create a builder object.
    /// </item>
    /// <item>
    /// Use the builder interface to specify meta-information about the device like device identification, name, description, hierarchy and communication interfaces.
    /// </item>
    /// <item>
    /// Call BuildDeviceDescription to create the actual device description stream.
    /// </item>
    /// </list>
    /// </summary>
    public partial class Sercos3DeviceDescriptionConverter :
        IDeviceDescriptionConverter4,
        IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// The actual device description converter routine,
        /// This creates a device description from your modules, and builds a device description from it.
        /// </summary>
        public void CreateSlaveDevice(Stream stream, PELTELOR.ElreVia.DeviceEditorSercos3.Sercos3Device dev)
        {
            // Every definition made in this method is registered on this one builder instance.
            // Nothing reaches the stream until BuildDeviceDescription at the very end, so all
            // type, string, file and connector registrations must be made on this object before
            // that call.
            IBuilder2 builder = APEnvironment.CreateDeviceDescriptionBuilder();

            // Strings and files share the local namespace while types get their own. The nested
            // struct components further down name their member structs as PREFIX_LOCAL_TYPES + ":"
            // + struct name, so those references only resolve while they match the types namespace
            // set here.
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
            builder.SetFilesNamespace(PREFIX_LOCAL);
            // Optional builder features are reached by testing for a newer interface. A builder
            // that does not implement IBuilder5 or IBuilder6 skips the call, and the description
            // is still produced without the import plugin version or the missing-converter mark.
            if (builder is IBuilder5)
            {
                (builder as IBuilder5).SetImportPluginVersion(SDDMLImportVersion);
            }
            // The missing-converter mark needs both conditions: the builder must support IBuilder6
            // and the device must report bMissingLogical. If either is false, the description
            // carries no such mark.
            if (builder is IBuilder6 && dev.bMissingLogical)
            {
                (builder as IBuilder6).SetExternalConverterMissing();
            }

            // filename stays empty when the device has no source path. It is later the only name
            // given to the XML file reference that is attached to the device info and to each
            // slave module's info.
            string filename = string.Empty;

            if (!string.IsNullOrEmpty(dev.strFilename))
            {
                // LastIndexOf returns -1 when the path holds no backslash, and Substring(0) then
                // keeps the whole string. For C:\sdd\drive.xml the last backslash is at index 6,
                // so filename becomes drive.xml.
                int pos = dev.strFilename.LastIndexOf("\\");
                filename = dev.strFilename.Substring(pos + 1);
            }


            // The full byte bitfield gets eight BOOL components Bit0 to Bit7. Each defaults to
            // FALSE and is labelled by an English string ref whose key and text are both the bit
            // name.
            IBuilderBitfieldType bitfieldByte = builder.AddBitfieldType(BITFIELDBYTE, "std:BYTE");
            for (int index = 0; index < 8; index++)
            {
                string bitName = string.Format("Bit{0:d}", index);
                IBuilderStringRef bsrBitName = builder.AddStringRef(Sercos3Constants.LANG_EN, bitName, bitName);
                IBuilderValueType bvtBitType = builder.CreateValueType(PREFIX_STD_BOOL);
                bvtBitType.SetDefaultValue("FALSE");
                bitfieldByte.AddComponent(bitName, PREFIX_STD_BOOL, bvtBitType, bsrBitName);
            }

            // Seven more byte bitfields cover partial bytes. The type named BITFIELDBYTE followed
            // by n holds only Bit0 to Bit(n-1), so for n = 3 it has Bit0, Bit1 and Bit2. The full
            // eight-bit case is the type registered just above under the plain name, which is why
            // this loop stops at 7.
            for (int n = 1; n <= 7; n++)
            {
                bitfieldByte = builder.AddBitfieldType(BITFIELDBYTE + n.ToString(), "std:BYTE");
                for (int index = 0; index < n; index++)
                {
                    string bitName = string.Format("Bit{0:d}", index);
                    IBuilderStringRef bsrBitName = builder.AddStringRef(Sercos3Constants.LANG_EN, bitName, bitName);
                    IBuilderValueType bvtBitType = builder.CreateValueType(PREFIX_STD_BOOL);
                    bvtBitType.SetDefaultValue("FALSE");
                    bitfieldByte.AddComponent(bitName, PREFIX_STD_BOOL, bvtBitType, bsrBitName);
                }
            }


            // The WORD bitfield follows the same pattern with 16 BOOL components. AddStringRef is
            // called again for bit names already registered by the byte loops, each time with the
            // same key and text.
            IBuilderBitfieldType bitfieldWord = builder.AddBitfieldType(BITFIELDWORD, "std:WORD");
            for (int index = 0; index < 16; index++)
            {
                string bitName = string.Format("Bit{0:d}", index);
                IBuilderStringRef bsrBitName = builder.AddStringRef(Sercos3Constants.LANG_EN, bitName, bitName);
                IBuilderValueType bvtBitType = builder.CreateValueType(PREFIX_STD_BOOL);
                bvtBitType.SetDefaultValue("FALSE");
                bitfieldWord.AddComponent(bitName, PREFIX_STD_BOOL, bvtBitType, bsrBitName);
            }
            // The DWORD bitfield repeats the pattern for 32 components, Bit0 to Bit31, all BOOL
            // and defaulting to FALSE.
            IBuilderBitfieldType bitfieldDWord = builder.AddBitfieldType(BITFIELDDWORD, "std:DWORD");

            for (int index = 0; index < 32; index++)
            {
                string bitName = string.Format("Bit{0:d}", index);
                IBuilderStringRef bsrBitName = builder.AddStringRef(Sercos3Constants.LANG_EN, bitName, bitName);
                IBuilderValueType bvtBitType = builder.CreateValueType(PREFIX_STD_BOOL);
                bvtBitType.SetDefaultValue("FALSE");
                bitfieldDWord.AddComponent(bitName, PREFIX_STD_BOOL, bvtBitType, bsrBitName);
            }
  

            // Each struct component below is built from three calls. An English string ref
            // supplies the display name, a value type created for the component's base type
            // carries the default, and AddComponent ties the component name, the type name and
            // both objects together.
            IBuilderStructType structAvailParam = builder.AddStructType(STRUCTAVAILABLEPARAMS);
            IBuilderStringRef bsrIDN = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IDN, SERCOS_NAME_IDN);
            IBuilderValueType bvtIDN = builder.CreateValueType(PREFIX_STD_STRING);
            // Defaults are passed as text in IEC syntax. String components use an empty text or
            // the literal '' (two single quotes), booleans use TRUE or FALSE, and hexadecimal
            // words use the 16# prefix. The text is handed to the builder as written and is not
            // parsed here.
            bvtIDN.SetDefaultValue("");
            structAvailParam.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_STRING, bvtIDN, bsrIDN);

            IBuilderStringRef bsrDV = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DEFAULTVALUE, SERCOS_NAME_DEFAULTVALUE);
            IBuilderValueType bvtDV = builder.CreateValueType(PREFIX_STD_STRING);
            bvtDV.SetDefaultValue("");
            structAvailParam.AddComponent(SERCOS_PARAMETER_DEFAULTVALUE, PREFIX_STD_STRING, bvtDV, bsrDV);

            IBuilderStringRef bsrMinValue = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_MINVALUE, SERCOS_NAME_MINVALUE);
            IBuilderValueType bvtMinValue = builder.CreateValueType(PREFIX_STD_STRING);
            bvtMinValue.SetDefaultValue("");
            structAvailParam.AddComponent(SERCOS_PARAMETER_MINVALUE, PREFIX_STD_STRING, bvtMinValue, bsrMinValue);

            IBuilderStringRef bsrMaxValue = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_MAXVALUE, SERCOS_NAME_MAXVALUE);
            IBuilderValueType bvtMaxValue = builder.CreateValueType(PREFIX_STD_STRING);
            bvtMaxValue.SetDefaultValue("");
            structAvailParam.AddComponent(SERCOS_PARAMETER_MAXVALUE, PREFIX_STD_STRING, bvtMaxValue, bsrMaxValue);

            IBuilderStringRef bsrRealTime = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_REALTIME, SERCOS_NAME_REALTIME);
            IBuilderValueType bvtRealTime = builder.CreateValueType(PREFIX_STD_BOOL);
            // The realtime, readable and writable flags, together with the three phase-writable
            // flags further down, all default to TRUE. An available-parameter entry that sets no
            // values therefore keeps all six flags TRUE.
            bvtRealTime.SetDefaultValue("TRUE");
            structAvailParam.AddComponent(SERCOS_PARAMETER_REALTIME, PREFIX_STD_BOOL, bvtRealTime, bsrRealTime);

            IBuilderStringRef bsrWriteable = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_WRITABLE, SERCOS_NAME_WRITABLE);
            IBuilderValueType bvtWriteable = builder.CreateValueType(PREFIX_STD_BOOL);
            bvtWriteable.SetDefaultValue("TRUE");
            structAvailParam.AddComponent(SERCOS_PARAMETER_WRITABLE, PREFIX_STD_BOOL, bvtWriteable, bsrWriteable);

            IBuilderStringRef bsrReadable = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_READABLE, SERCOS_NAME_READABLE);
            IBuilderValueType bvtReadable = builder.CreateValueType(PREFIX_STD_BOOL);
            bvtReadable.SetDefaultValue("TRUE");
            structAvailParam.AddComponent(SERCOS_PARAMETER_READABLE, PREFIX_STD_BOOL, bvtReadable, bsrReadable);


            IBuilderStringRef bsrPhase2Writeable = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PHASE2WRITEABLE, SERCOS_NAME_PHASE2WRITEABLE);
            IBuilderValueType bvtPhase2Writeable = builder.CreateValueType(PREFIX_STD_BOOL);
            bvtPhase2Writeable.SetDefaultValue("TRUE");
            structAvailParam.AddComponent(SERCOS_PARAMETER_PHASE2WRITEABLE, PREFIX_STD_BOOL, bvtPhase2Writeable, bsrPhase2Writeable);

            IBuilderStringRef bsrPhase3Writeable = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PHASE3WRITEABLE, SERCOS_NAME_PHASE3WRITEABLE);
            IBuilderValueType bvtPhase3Writeable = builder.CreateValueType(PREFIX_STD_BOOL);
            bvtPhase3Writeable.SetDefaultValue("TRUE");
            structAvailParam.AddComponent(SERCOS_PARAMETER_PHASE3WRITEABLE, PREFIX_STD_BOOL, bvtPhase3Writeable, bsrPhase3Writeable);

            IBuilderStringRef bsrPhase4Writeable = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PHASE4WRITEABLE, SERCOS_NAME_PHASE4WRITEABLE);
            IBuilderValueType bvtPhase4Writeable = builder.CreateValueType(PREFIX_STD_BOOL);
            bvtPhase4Writeable.SetDefaultValue("TRUE");
            structAvailParam.AddComponent(SERCOS_PARAMETER_PHASE4WRITEABLE, PREFIX_STD_BOOL, bvtPhase4Writeable, bsrPhase4Writeable);


            IBuilderStringRef bsrDataType = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DATATYPE, SERCOS_NAME_DATATYPE);
            IBuilderValueType bvtDataType = builder.CreateValueType(PREFIX_STD_STRING);
            // The data type and dimension components default to the IEC empty string literal, with
            // two single quotes. The IDN, default, min and max components above are given an empty
            // text instead.
            bvtDataType.SetDefaultValue("''");
            structAvailParam.AddComponent(SERCOS_PARAMETER_DATATYPE, PREFIX_STD_STRING, bvtDataType, bsrDataType);

            IBuilderStringRef bsrDimension = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DIMENSION, SERCOS_NAME_DIMENSION);
            IBuilderValueType bvtDimension = builder.CreateValueType(PREFIX_STD_STRING);
            bvtDimension.SetDefaultValue("''");
            structAvailParam.AddComponent(SERCOS_PARAMETER_DIMENSION, PREFIX_STD_STRING, bvtDimension, bsrDimension);

            IBuilderStringRef bsrSercosAttribute = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SERCOSATTRIBUTE, SERCOS_NAME_SERCOSATTRIBUTE);
            IBuilderValueType bvtSercosAttribute = builder.CreateValueType(PREFIX_STD_DWORD);
            // The Sercos attribute is a DWORD whose default is written as the IEC hex literal
            // 16#0.
            bvtSercosAttribute.SetDefaultValue("16#0");
            structAvailParam.AddComponent(SERCOS_PARAMETER_SERCOSATTRIBUTE, PREFIX_STD_DWORD, bvtSercosAttribute, bsrSercosAttribute);


            // The length components of this struct and of the following ones carry fixed literal
            // defaults: 14 here, then 28, 14, 9 and 79. They are typed in rather than computed
            // from the components, so adding or removing a component leaves them unchanged.
            IBuilderStructType structSercosParameter = builder.AddStructType(STRUCTSERCOSPARAMETER);
            IBuilderStringRef bsrLengthOfStruct = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_LENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            IBuilderValueType btvLengthOfStruct = builder.CreateValueType(PREFIX_STD_DWORD);
            btvLengthOfStruct.SetDefaultValue("14");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCT, PREFIX_STD_DWORD, btvLengthOfStruct, bsrLengthOfStruct);

            // This IDN component reuses the component name SERCOS_PARAMETER_IDN, but here it is a
            // DWORD with default 0. The available-parameter struct above stores the IDN as a
            // string.
            IBuilderStringRef bsrIDNParam = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PIDN, SERCOS_NAME_IDN);
            IBuilderValueType btvIDNParam = builder.CreateValueType(PREFIX_STD_DWORD);
            btvIDNParam.SetDefaultValue("0");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_DWORD, btvIDNParam, bsrIDNParam);

            IBuilderStringRef bsrSize = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SIZE, SERCOS_NAME_SIZE);
            IBuilderValueType btvSize = builder.CreateValueType(PREFIX_STD_DWORD);
            btvSize.SetDefaultValue("0");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_SIZE, PREFIX_STD_DWORD, btvSize, bsrSize);

            IBuilderStringRef bsrAbortIfError = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_ABORTIFERROR, SERCOS_NAME_ABORTIFERROR);
            IBuilderValueType btvAbortIfError = builder.CreateValueType(PREFIX_STD_BOOL);
            btvAbortIfError.SetDefaultValue("FALSE");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_ABORTIFERROR, PREFIX_STD_BOOL, btvAbortIfError, bsrAbortIfError);

            IBuilderStringRef bsrJumpToLine = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_JUMPTOLINE, SERCOS_NAME_JUMPTOLINE);
            IBuilderValueType btvJumpToLine = builder.CreateValueType(PREFIX_STD_BOOL);
            btvJumpToLine.SetDefaultValue("FALSE");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_JUMPTOLINE, PREFIX_STD_BOOL, btvJumpToLine, bsrJumpToLine);

            IBuilderStringRef bsrLine = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_LINE, SERCOS_NAME_LINE);
            // The line component is a UINT. The abort and jump flags before it are BOOL components
            // defaulting to FALSE.
            IBuilderValueType btvLine = builder.CreateValueType(PREFIX_STD_UINT);
            btvLine.SetDefaultValue("0");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_LINE, PREFIX_STD_UINT, btvLine, bsrLine);

            IBuilderStringRef bsrSercosAttributeParam = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PSERCOSATTRIBUTE, SERCOS_NAME_SERCOSATTRIBUTE);
            IBuilderValueType btvSercosAttributeParam = builder.CreateValueType(PREFIX_STD_DWORD);
            btvSercosAttributeParam.SetDefaultValue("16#0");
            structSercosParameter.AddComponent(SERCOS_PARAMETER_SERCOSATTRIBUTE, PREFIX_STD_DWORD, btvSercosAttributeParam, bsrSercosAttributeParam);

            // The in/out channel struct gathers one function group's configuration words, its IDN,
            // and the number, width and attribute of its output and input channels. The
            // function-group loop later fills one value of this type for each group.
            IBuilderStructType structFunctionGroup = builder.AddStructType(STRUCTINOUTCHANNEL);
            IBuilderStringRef bsrLengthOfStructIO = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            IBuilderValueType btvLengthOfStructIO = builder.CreateValueType(PREFIX_STD_DWORD);
            btvLengthOfStructIO.SetDefaultValue("28");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCT, PREFIX_STD_DWORD, btvLengthOfStructIO, bsrLengthOfStructIO);

            IBuilderStringRef bsrConfigWriteableFunctionGroup = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONFIGWRITEABLE, SERCOS_NAME_CONFIGWRITEABLE);
            IBuilderValueType btvConfigWriteableFunctionGroup = builder.CreateValueType(PREFIX_STD_WORD);
            btvConfigWriteableFunctionGroup.SetDefaultValue("0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_CONFIGWRITEABLE, PREFIX_STD_WORD, btvConfigWriteableFunctionGroup, bsrConfigWriteableFunctionGroup);

            IBuilderStringRef bsrConfigFunctionGroup = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONFIGFG, SERCOS_NAME_CONFIGFG);
            IBuilderValueType btvConfigFunctionGroup = builder.CreateValueType(PREFIX_STD_WORD);
            btvConfigFunctionGroup.SetDefaultValue("0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_CONFIGFG, PREFIX_STD_WORD, btvConfigFunctionGroup, bsrConfigFunctionGroup);

            IBuilderStringRef bsrEIDN = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN, SERCOS_NAME_IDN);
            IBuilderValueType btvEIDN = builder.CreateValueType(PREFIX_STD_DWORD);
            btvEIDN.SetDefaultValue("0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_DWORD, btvEIDN, bsrEIDN);

            IBuilderStringRef bsrOutChannelNbr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_OUTCHANNELNBR, SERCOS_NAME_OUTCHANNELNBR);
            IBuilderValueType btvOutChannelNbr = builder.CreateValueType(PREFIX_STD_WORD);
            btvOutChannelNbr.SetDefaultValue("0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_OUTCHANNELNBR, PREFIX_STD_WORD, btvOutChannelNbr, bsrOutChannelNbr);

            IBuilderStringRef bsrOutChannelWidth = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_OUTCHANNELWIDTH, SERCOS_NAME_OUTCHANNELWIDTH);
            IBuilderValueType btvOutChannelWidth = builder.CreateValueType(PREFIX_STD_WORD);
            btvOutChannelWidth.SetDefaultValue("0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_OUTCHANNELWIDTH, PREFIX_STD_WORD, btvOutChannelWidth, bsrOutChannelWidth);

            IBuilderStringRef bsrOutAttribute = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_OUTSERCOSATTRIBUTE, SERCOS_NAME_OUTSERCOSATTRIBUTE);
            IBuilderValueType btvOutAttribute = builder.CreateValueType(PREFIX_STD_DWORD);
            btvOutAttribute.SetDefaultValue("16#0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_OUTSERCOSATTRIBUTE, PREFIX_STD_DWORD, btvOutAttribute, bsrOutAttribute);

            IBuilderStringRef bsrInChannelNbr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_INCHANNELNBR, SERCOS_NAME_INCHANNELNBR);
            IBuilderValueType btvInChannelNbr = builder.CreateValueType(PREFIX_STD_WORD);
            btvInChannelNbr.SetDefaultValue("0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_INCHANNELNBR, PREFIX_STD_WORD, btvInChannelNbr, bsrInChannelNbr);

            IBuilderStringRef bsrInChannelWidth = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_INCHANNELWIDTH, SERCOS_NAME_INCHANNELWIDTH);
            IBuilderValueType btvInChannelWidth = builder.CreateValueType(PREFIX_STD_WORD);
            btvInChannelWidth.SetDefaultValue("0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_INCHANNELWIDTH, PREFIX_STD_WORD, btvInChannelWidth, bsrInChannelWidth);

            IBuilderStringRef bsrInAttribute = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_INSERCOSATTRIBUTE, SERCOS_NAME_INSERCOSATTRIBUTE);
            IBuilderValueType btvInAttribute = builder.CreateValueType(PREFIX_STD_DWORD);
            btvInAttribute.SetDefaultValue("16#0");
            structFunctionGroup.AddComponent(SERCOS_PARAMETER_INSERCOSATTRIBUTE, PREFIX_STD_DWORD, btvInAttribute, bsrInAttribute);


            // This per-channel struct is reused four times inside the extended function group
            // below, once each for process data out, process data in, diagnosis out and diagnosis
            // in.
            IBuilderStructType structFunctionGroupData = builder.AddStructType(STRUCT_FUNCTIONGROUPDATA);
            IBuilderStringRef bsrLengthOfStructFunctionGroupData = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            IBuilderValueType btvLengthOfStructFunctionGroupData = builder.CreateValueType(PREFIX_STD_DWORD);
            btvLengthOfStructFunctionGroupData.SetDefaultValue("14");
            structFunctionGroupData.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCT, PREFIX_STD_DWORD, btvLengthOfStructFunctionGroupData, bsrLengthOfStructFunctionGroupData);

            IBuilderStringRef bsrEIDNFunctionGroupData = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN, SERCOS_NAME_IDN);
            IBuilderValueType btvEIDNFunctionGroupData = builder.CreateValueType(PREFIX_STD_DWORD);
            btvEIDNFunctionGroupData.SetDefaultValue("0");
            structFunctionGroupData.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_DWORD, btvEIDNFunctionGroupData, bsrEIDNFunctionGroupData);

            IBuilderStringRef bsrChannelNbrFunctionGroupData = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, SERCOS_NAME_FG_CHANNELNBR);
            IBuilderValueType btvChannelNbrFunctionGroupData = builder.CreateValueType(PREFIX_STD_WORD);
            btvChannelNbrFunctionGroupData.SetDefaultValue("0");
            structFunctionGroupData.AddComponent(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, PREFIX_STD_WORD, btvChannelNbrFunctionGroupData, bsrChannelNbrFunctionGroupData);

            IBuilderStringRef bsrChannelWidthFunctionGroupData = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, SERCOS_NAME_FG_CHANNELWIDTH);
            IBuilderValueType btvChannelWidthFunctionGroupData = builder.CreateValueType(PREFIX_STD_WORD);
            btvChannelWidthFunctionGroupData.SetDefaultValue("0");
            structFunctionGroupData.AddComponent(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, PREFIX_STD_WORD, btvChannelWidthFunctionGroupData, bsrChannelWidthFunctionGroupData);

            IBuilderStringRef bsrCCFunctionGroupData = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, SERCOS_NAME_FG_CHANNELCC);
            IBuilderValueType btvCCFunctionGroupData = builder.CreateValueType(PREFIX_STD_BOOL);
            // Both channel flags of the function-group data struct default to true in lowercase
            // text, unlike the uppercase TRUE used for the other boolean defaults in this method.
            btvCCFunctionGroupData.SetDefaultValue("true");
            structFunctionGroupData.AddComponent(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, PREFIX_STD_BOOL, btvCCFunctionGroupData, bsrCCFunctionGroupData);

            IBuilderStringRef bsrContainerFunctionGroupData = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, SERCOS_NAME_FG_CHANNELOUTSIDEC);
            IBuilderValueType btvContainerFunctionGroupData = builder.CreateValueType(PREFIX_STD_BOOL);
            btvContainerFunctionGroupData.SetDefaultValue("true");
            structFunctionGroupData.AddComponent(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, PREFIX_STD_BOOL, btvContainerFunctionGroupData, bsrContainerFunctionGroupData);


            // The IO monitoring struct keeps separate input and output IDNs, both DWORD with
            // default 0. Its length component is added under
            // SERCOS_PARAMETER_LENGTHOFSTRUCTIOMONITORING, not under the plain length name used by
            // the other structs.
            IBuilderStructType structIoMonitoring = builder.AddStructType(STRUCT_FUNCTIONGROUPIOMONITORING);
            IBuilderStringRef bsrLengthOfStructFunctionGroupIOMonitoringTypesNamespace= builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            IBuilderValueType btvLengthOfStructFunctionGroupIOMonitoring = builder.CreateValueType(PREFIX_STD_DWORD);
            btvLengthOfStructFunctionGroupIOMonitoring.SetDefaultValue("9");
            structIoMonitoring.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCTIOMONITORING, PREFIX_STD_DWORD, btvLengthOfStructFunctionGroupIOMonitoring, bsrLengthOfStructFunctionGroupIOMonitoringTypesNamespace);

            IBuilderStringRef bsrEIDNIn = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN_IN, SERCOS_NAME_IDN_IN);
            IBuilderValueType btvEIDNIn = builder.CreateValueType(PREFIX_STD_DWORD);
            btvEIDNIn.SetDefaultValue("0");
            structIoMonitoring.AddComponent(SERCOS_PARAMETER_IDN_IN, PREFIX_STD_DWORD, btvEIDNIn, bsrEIDNIn);

            IBuilderStringRef bsrEIDNOut = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN_OUT, SERCOS_NAME_IDN_OUT);
            IBuilderValueType btvEIDNOut = builder.CreateValueType(PREFIX_STD_DWORD);
            btvEIDNOut.SetDefaultValue("0");
            structIoMonitoring.AddComponent(SERCOS_PARAMETER_IDN_OUT, PREFIX_STD_DWORD, btvEIDNOut, bsrEIDNOut);

            IBuilderStringRef bsrContainerMonitoring = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, SERCOS_NAME_FG_CHANNELOUTSIDEC);
            IBuilderValueType btvContainerMonitoring = builder.CreateValueType(PREFIX_STD_BOOL);
            btvContainerMonitoring.SetDefaultValue("true");
            structIoMonitoring.AddComponent(SERCOS_FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER, PREFIX_STD_BOOL, btvContainerMonitoring, bsrContainerMonitoring);

            // The extended function group combines the header words with removable and replace
            // flags and five nested structs. The function-group loop fills one value of this type
            // per group and stores it as a separate, extended parameter.
            IBuilderStructType structExtendedFunctionGroup = builder.AddStructType(STRUCT_EXTENDED_FUNCTIONGROUP);

            IBuilderStringRef bsrLengthOfFunctionGroupTypesNamespace = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOLENGTHOFSTRUCT, SERCOS_NAME_LENGTHOFSTRUCT);
            IBuilderValueType btvLengthOfFunctionGroup = builder.CreateValueType(PREFIX_STD_DWORD);
            btvLengthOfFunctionGroup.SetDefaultValue("79");
            structExtendedFunctionGroup.AddComponent(SERCOS_PARAMETER_LENGTHOFSTRUCT, PREFIX_STD_DWORD, btvLengthOfFunctionGroup, bsrLengthOfFunctionGroupTypesNamespace);

            IBuilderStringRef bsrConfigWriteable = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONFIGWRITEABLE, SERCOS_NAME_CONFIGWRITEABLE);
            IBuilderValueType btvConfigWriteable = builder.CreateValueType(PREFIX_STD_WORD);
            btvConfigWriteable.SetDefaultValue("0");
            structExtendedFunctionGroup.AddComponent(SERCOS_PARAMETER_CONFIGWRITEABLE, PREFIX_STD_WORD, btvConfigWriteable, bsrConfigWriteable);

            IBuilderStringRef bsrConfigFg= builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONFIGFG, SERCOS_NAME_CONFIGFG);
            IBuilderValueType btvConfigFg = builder.CreateValueType(PREFIX_STD_WORD);
            btvConfigFg.SetDefaultValue("0");
            structExtendedFunctionGroup.AddComponent(SERCOS_PARAMETER_CONFIGFG, PREFIX_STD_WORD, btvConfigFg, bsrConfigFg);

            IBuilderStringRef bsrEIDNExtended = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOIDN, SERCOS_NAME_IDN);
            IBuilderValueType btvEIDNExtended = builder.CreateValueType(PREFIX_STD_DWORD);
            btvEIDNExtended.SetDefaultValue("0");
            structExtendedFunctionGroup.AddComponent(SERCOS_PARAMETER_IDN, PREFIX_STD_DWORD, btvEIDNExtended, bsrEIDNExtended);

            IBuilderStringRef bsrConfigRemovable = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOREMOVABLE, SERCOS_NAME_CONFIGREMOVABLE);
            IBuilderValueType btvConfigRemovable = builder.CreateValueType(PREFIX_STD_BOOL);
            btvConfigRemovable.SetDefaultValue("TRUE");
            structExtendedFunctionGroup.AddComponent(SERCOS_FUNCTIONGROUP_REMOVABLE, PREFIX_STD_BOOL, btvConfigRemovable, bsrConfigRemovable);

            IBuilderStringRef bsrConfigReplace = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOREPLACE, SERCOS_NAME_CONFIGREPLACE);
            IBuilderValueType btvConfigReplace = builder.CreateValueType(PREFIX_STD_BOOL);
            btvConfigReplace.SetDefaultValue("FALSE");
            structExtendedFunctionGroup.AddComponent(SERCOS_FUNCTIONGROUP_REPLACE, PREFIX_STD_BOOL, btvConfigReplace, bsrConfigReplace);

            IBuilderStringRef bsrConfigOut = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PDOUT, SERCOS_NAME_CONFIGPDOUT);
            // Nested components pass null as their default and name their type as the qualified
            // member struct. They therefore carry no default of their own and depend on the member
            // struct having been registered above.
            structExtendedFunctionGroup.AddComponent(SERCOS_FUNCTIONGROUP_PDOUT, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPDATA, null, bsrConfigOut);

            IBuilderStringRef bsrConfigIn = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PDIN, SERCOS_NAME_CONFIGPDIN);
            structExtendedFunctionGroup.AddComponent(SERCOS_FUNCTIONGROUP_PDIN, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPDATA, null, bsrConfigIn);

            IBuilderStringRef bsrConfigDiagIn = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DIAGOUT, SERCOS_NAME_CONFIGDIAGOUT);
            structExtendedFunctionGroup.AddComponent(SERCOS_FUNCTIONGROUP_DIAGOUT, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPDATA, null, bsrConfigDiagIn);

            IBuilderStringRef bsrConfigDiagOut = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_DIAGIN, SERCOS_NAME_CONFIGDIAGIN);
            structExtendedFunctionGroup.AddComponent(SERCOS_FUNCTIONGROUP_DIAGIN, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPDATA, null, bsrConfigDiagOut);

            IBuilderStringRef bsrConfigIoMonitoring = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_IOMONITORING, SERCOS_NAME_CONFIGIOMONITORING);
            structExtendedFunctionGroup.AddComponent(SERCOS_FUNCTIONGROUP_IOMONITORING, PREFIX_LOCAL_TYPES + ":" + STRUCT_FUNCTIONGROUPIOMONITORING, null, bsrConfigIoMonitoring);

            // The connection struct's telegram type defaults to 1. Instance, allowed data losses
            // and assigned connection default to 16#FFFF, while the setup word, number, length and
            // producer cycle time default to 0.
            IBuilderStructType structConneciton = builder.AddStructType(STRUCTCONNECTION);
            IBuilderStringRef bsrTelegramType = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_TELEGRAMTYPE, SERCOS_NAME_TELEGRAMTYPE);
            IBuilderValueType btvTelegramType = builder.CreateValueType(PREFIX_STD_DWORD);
            btvTelegramType.SetDefaultValue("1");
            structConneciton.AddComponent(SERCOS_PARAMETER_TELEGRAMTYPE, PREFIX_STD_DWORD, btvTelegramType, bsrTelegramType);

            IBuilderStringRef bsrInstance = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONNECTIONINSTANCE, SERCOS_NAME_CONNECTIONINSTANCE);
            IBuilderValueType btvInstance = builder.CreateValueType(PREFIX_STD_UINT);
            btvInstance.SetDefaultValue("16#FFFF");
            structConneciton.AddComponent(SERCOS_PARAMETER_CONNECTIONINSTANCE, PREFIX_STD_UINT, btvInstance, bsrInstance);

            IBuilderStringRef bsrConfigType = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONSETUP, SERCOS_NAME_CONSETUP);
            IBuilderValueType btvConfigType = builder.CreateValueType(PREFIX_STD_WORD);
            btvConfigType.SetDefaultValue("0");
            structConneciton.AddComponent(SERCOS_PARAMETER_CONSETUP, PREFIX_STD_WORD, btvConfigType, bsrConfigType);

            IBuilderStringRef bsrConNbr = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONNBR, SERCOS_NAME_CONNBR);
            IBuilderValueType btvConNbr = builder.CreateValueType(PREFIX_STD_UINT);
            btvConNbr.SetDefaultValue("0");
            structConneciton.AddComponent(SERCOS_PARAMETER_CONNBR, PREFIX_STD_UINT, btvConNbr, bsrConNbr);

            IBuilderStringRef bsrConLength = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONLENGTH, SERCOS_NAME_CONLENGTH);
            IBuilderValueType btvConLength = builder.CreateValueType(PREFIX_STD_UINT);
            btvConLength.SetDefaultValue("0");
            structConneciton.AddComponent(SERCOS_PARAMETER_CONLENGTH, PREFIX_STD_UINT, btvConLength, bsrConLength);

            IBuilderStringRef bsrProducerCycleTime = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_PRODUCERCYCLETIME, SERCOS_NAME_PRODUCERCYCLETIME);
            IBuilderValueType btvProducerCycleTime = builder.CreateValueType(PREFIX_STD_UDINT);
            btvProducerCycleTime.SetDefaultValue("0");
            structConneciton.AddComponent(SERCOS_PARAMETER_PRODUCERCYCLETIME, PREFIX_STD_UDINT, btvProducerCycleTime, bsrProducerCycleTime);

            IBuilderStringRef bsrAllowedDataLossesTime = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_ALLOWEDDATALOSSES, SERCOS_NAME_ALLOWEDDATALOSSES);
            IBuilderValueType btvAllowedDataLossesTime = builder.CreateValueType(PREFIX_STD_UINT);
            btvAllowedDataLossesTime.SetDefaultValue("16#FFFF");
            structConneciton.AddComponent(SERCOS_PARAMETER_ALLOWEDDATALOSSES, PREFIX_STD_UINT, btvAllowedDataLossesTime, bsrAllowedDataLossesTime);

            IBuilderStringRef bsrAssignedConnection = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_ASSIGNEDCONNECTION, SERCOS_NAME_ASSIGNEDCONNECTION);
            IBuilderValueType btvAssignedConnection = builder.CreateValueType(PREFIX_STD_UINT);
            btvAssignedConnection.SetDefaultValue("16#FFFF");
            structConneciton.AddComponent(SERCOS_PARAMETER_ASSIGNEDCONNECTION, PREFIX_STD_UINT, btvAssignedConnection, bsrAssignedConnection);

            // The safety SMP session types are only registered when the device has logical devices
            // or is a slave. A module without logical devices gets neither of these two structs.
            if (dev.LogicalDevices.Count > 0 || dev.bIsSlave)
            {
                // Each session pairs a UINT session id with a UDINT container IDN, both defaulting
                // to 0.
                IBuilderStructType structSafeSMPSession = builder.AddStructType(STRUCTSAFETYSMPSESSION);
                IBuilderStringRef bsrSafeSMPSessionSessionID = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SESSIONID, SERCOS_NAME_SESSIONID);
                IBuilderValueType btvSafeSMPSessionSessionID = builder.CreateValueType(PREFIX_STD_UINT);
                btvSafeSMPSessionSessionID.SetDefaultValue("0");
                structSafeSMPSession.AddComponent(SERCOS_PARAMETER_SESSIONID, PREFIX_STD_UINT, btvSafeSMPSessionSessionID, bsrSafeSMPSessionSessionID);

                IBuilderStringRef bsrSafeSMPSessionContainerIDN = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_CONTAINERIDN, SERCOS_NAME_CONTAINERIDN);
                IBuilderValueType btvSafeSMPSessionContainerIDN = builder.CreateValueType(PREFIX_STD_UDINT);
                btvSafeSMPSessionContainerIDN.SetDefaultValue("0");
                structSafeSMPSession.AddComponent(SERCOS_PARAMETER_CONTAINERIDN, PREFIX_STD_UDINT, btvSafeSMPSessionContainerIDN, bsrSafeSMPSessionContainerIDN);


                // The SMP connection struct holds one DWORD id component with no default value,
                // plus four session components of the session struct above, for cyclic in, cyclic
                // out, acyclic in and acyclic out.
                IBuilderStructType structSafeConnnectionSMP = builder.AddStructType(STRUCTSAFETYCONNECTIONSMP);
                IBuilderStringRef bsrCnConnSafeMonSafeSMPSaID = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONIECMODID, SERCOS_NAME_SMPSESSIONIECMODID);
                structSafeConnnectionSMP.AddComponent(SERCOS_SMPSESSIONIECMODID, PREFIX_STD_DWORD, null, bsrCnConnSafeMonSafeSMPSaID);

                IBuilderStringRef bsrSMPIn = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONCYCLICIN, SERCOS_NAME_SMPSESSIONCYCLICIN);
                structSafeConnnectionSMP.AddComponent(SERCOS_SMPSESSIONCYCLICIN, PREFIX_LOCAL_TYPES + ":" + STRUCTSAFETYSMPSESSION, null, bsrSMPIn);

                IBuilderStringRef bsrSMPOut = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONCYCLICOUT, SERCOS_NAME_SMPSESSIONCYCLICOUT);
                structSafeConnnectionSMP.AddComponent(SERCOS_SMPSESSIONCYCLICOUT, PREFIX_LOCAL_TYPES + ":" + STRUCTSAFETYSMPSESSION, null, bsrSMPOut);

                IBuilderStringRef bsrSMPAcyclicIn = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONACYCLICIN, SERCOS_NAME_SMPSESSIONACYCLICIN);
                structSafeConnnectionSMP.AddComponent(SERCOS_SMPSESSIONACYCLICIN, PREFIX_LOCAL_TYPES + ":" + STRUCTSAFETYSMPSESSION, null, bsrSMPAcyclicIn);

                IBuilderStringRef bsrSMPAcyclicOut = builder.AddStringRef(Sercos3Constants.LANG_EN, SERCOS3_PREFX_PARAMETER_SMPSESSIONACYCLICOUT, SERCOS_NAME_SMPSESSIONASCYCLICOUT);
                structSafeConnnectionSMP.AddComponent(SERCOS_SMPSESSIONACYCLICOUT, PREFIX_LOCAL_TYPES + ":" + STRUCTSAFETYSMPSESSION, null, bsrSMPAcyclicOut);
            }

            // The revision text gets the IEC hex prefix placed before the raw product revision
            // string. A revision of 0102 gives Revision=16#0102, and the same form is used for
            // dependent slave devices further down.
            string revision = "Revision=16#" + dev.strProductRevisionNo;
            IBuilderDeviceIdentification devIdent = null;
            // devIdent stays null when the device is neither slave nor module. When both flags are
            // set, the module identification wins because it is assigned second.
            if (dev.bIsSlave)
                devIdent = builder.CreateDeviceIdentification(Sercos3Constants.SERCOSSLAVE_TYPE, dev.GetDeviceIdString(), revision);
            if (dev.bIsModule)
                devIdent = builder.CreateDeviceIdentification(Sercos3Constants.SERCOSMODUL_TYPE, dev.GetDeviceIdString(), revision);

            // The English device name ref is only a fallback, because a user name from the parsed
            // device info may replace it below before the device info is created.
            IBuilderStringRef bsrDeviceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "devicename", dev.strDeviceName);

            // Every non-empty user name is registered, trimmed, under the key userdevicename in
            // its own language. Only an entry whose language code starts with en replaces the
            // fallback, and when there are several English entries the last one wins.
            if (dev.sercosdevice.DeviceInfo != null && dev.sercosdevice.DeviceInfo.UserName != null)
            {
                foreach (DeviceInfoTypeUserName d in dev.sercosdevice.DeviceInfo.UserName)
                {
                    if (!string.IsNullOrEmpty(d.Value))
                    {
                        IBuilderStringRef shortNameRef = builder.AddStringRef(d.lang, "userdevicename", d.Value.Trim());
                        // ToLowerInvariant makes the language test case-insensitive, so EN-us and
                        // en both match. d.lang must not be null here, or the call throws.
                        if (d.lang.ToLowerInvariant().StartsWith("en"))
                        {
                            bsrDeviceName = shortNameRef;
                        }
                    }
                }
            }

            // The vendor key is derived from the vendor name by removing spaces and then turning
            // every character outside a-z, A-Z and 0-9 into the letter a. Ab-C D becomes AbaCD.
            // The unchanged vendor name stays the displayed text of the ref.
            string vendorKey = dev.strVendorName.Replace(" ", "");
            vendorKey = Regex.Replace(vendorKey, "[^a-zA-Z0-9]", "a");
            IBuilderStringRef vendorKeyRef = builder.AddStringRef(Sercos3Constants.LANG_EN, vendorKey, dev.strVendorName);


            // CreateDeviceDescription receives the same builder and device and returns the string
            // ref used as the description in the device info created below.
            IBuilderStringRef nameRef = CreateDeviceDescription(dev, builder);
            IBuilderFileRef imageRef = null;
            // Graphic and icon paths are resolved relative to the folder of the SDD file. When the
            // device info, its pictures or the entry is missing, the matching ref stays null and
            // is passed as null to CreateDeviceInfo.
            if (dev.sercosdevice.DeviceInfo != null && dev.sercosdevice.DeviceInfo.Pictures != null && !string.IsNullOrEmpty(dev.sercosdevice.DeviceInfo.Pictures.Graphic))
            {
                string path = Path.Combine(Path.GetDirectoryName(dev.strFilename), dev.sercosdevice.DeviceInfo.Pictures.Graphic);
                imageRef = BuildDeviceImage(builder, path);
            }
            IBuilderFileRef iconRef = null;
            if (dev.sercosdevice.DeviceInfo != null && dev.sercosdevice.DeviceInfo.Pictures != null && !string.IsNullOrEmpty(dev.sercosdevice.DeviceInfo.Pictures.Icon))
            {
                string path = Path.Combine(Path.GetDirectoryName(dev.strFilename), dev.sercosdevice.DeviceInfo.Pictures.Icon);
                iconRef = BuildDeviceIcon(builder, path);
            }
            // The device info combines the display name chosen above, the description, the vendor
            // key ref, the order number and the optional image and icon. Later, the XML file ref
            // is attached to this same object.
            IBuilderDeviceInfo devInfo = builder.CreateDeviceInfo(bsrDeviceName, nameRef, vendorKeyRef, dev.strOrderNumber, imageRef, iconRef);

            // CreateDevice2 takes the hide flag, the identification and the info. All connectors,
            // adapters, module devices and logical devices created below hang off mainDevice.
            IBuilderDevice2 mainDevice = builder.CreateDevice2(dev.bHide, devIdent, devInfo);

            // Dependent devices are considered only when the device implements
            // IBuilderDependentDevice and strModulIndex is set.
            if (mainDevice is IBuilderDependentDevice && !string.IsNullOrEmpty(dev.strModulIndex))
            {
                foreach (Sercos3Device d in dev.liDependentDevices)
                {
                    // Only slave entries of liDependentDevices are added, and only through
                    // IBuilderDependentDevice2. The second argument is true exactly when the main
                    // device is not hidden.
                    if (d.bIsSlave && mainDevice is IBuilderDependentDevice2)
                    {
                        IBuilderDeviceIdentification devidentDep = builder.CreateDeviceIdentification(Sercos3Constants.SERCOSSLAVE_TYPE, d.GetDeviceIdString(), "Revision=16#" + d.strProductRevisionNo);
                        (mainDevice as IBuilderDependentDevice2).AddDependentDevice(devidentDep, dev.bHide == false);
                    }
                }
            }

            // This single-slot adapter serves the child connector, which is created below for a
            // slave or near the end for a module.
            IBuilderSlotAdapter slotAdapter = mainDevice.CreateSlotAdapter(1, false);
            IBuilderConnector2 connector = null;

            if (dev.bIsSlave)
            {
                // The slave faces the master as a child connector with host path -1 and connector
                // id 0. Because id 0 is taken here, iconId starts at 1 for the parent connectors.
                connector = (IBuilderConnector2)mainDevice.AddConnector(Sercos3Constants.SERCOSSLAVE_TYPE, INTERFACE_COMMON_SERCOS3_MASTER, slotAdapter);
                connector.SetConnectorRole(ConnectorRole.Child);
                connector.SetExplicit(false);
                connector.SetHostPath(-1);
                connector.SetConnectorId(0);

                // The master-side interface name uses the fixed key sercos, which is separate from
                // the module interface keys set below.
                IBuilderStringRef interfaceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercos", "sercos");
                connector.SetInterfaceName(interfaceName);

                //create slaves for modules
                IBuilderConnector2 connectorInf;

                // iconId is the running connector id for every parent connector added below. It is
                // shared by the module loop, the port loop and the subdevice loop, and each adds 1
                // right after creating a connector, so ids stay unique and follow creation order.
                int iconId = 1;
                bool hasRemoveableModule = false;
                // Each module becomes one parent connector here unless it is plugged through a
                // port or is removable. The interface ref stored in module.strInterface is reused
                // later as the interface name of that module's own child connector, so the two
                // sides get the same name.
                for (int n = 0; n < dev._modules.Count; n++)
                {
                    Sercos3Module module = (Sercos3Module)dev._modules[n];

                    // A module whose target type code matches any pluggable module of any
                    // subdevice counts as a port device. It receives only the shared sercosModule
                    // interface name and is left to the port and subdevice connectors.
                    bool noPortDevice = true;
                    if (dev.liSubDevices != null)
                    {
                        foreach (Sercos3SubDevice sub in dev.liSubDevices)
                        {
                            if (sub._listPluggableModules.Count > 0)
                            {
                                foreach (PluggableModule m in sub._listPluggableModules)
                                {
                                    if (m._uiModuleTypeCode == module.uiModulTypeCodeSoll)
                                        noPortDevice = false;
                                }
                            }
                        }
                    }
                    if (noPortDevice == false)
                    {
                        module.strInterface = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                        continue;
                    }
                    // All removable modules share one variable adapter connector with room for up
                    // to 255 children, created for the first removable module. Later removable
                    // modules only receive the same sercosModule interface key, and they add no
                    // connector and use no id.
                    if (module.Removable)
                    {
                        if (!hasRemoveableModule)
                        {
                            hasRemoveableModule = true;
                            IBuilderVarAdapter varAdapter = mainDevice.CreateVarAdapter();
                            // The connector type becomes SERCOSSLAVE_CONNECTOR_MODULE_TYPE instead
                            // of SERCOSMODUL_TYPE when the adaption option UseNewModuleType is
                            // set. The fixed module connectors below follow the same choice.
                            varAdapter.SetMax(255);
                            int moduleType = Sercos3Constants.SERCOSMODUL_TYPE;
                            if (SercosIIIAdaption.UseNewModuleType)
                                moduleType = Sercos3Constants.SERCOSSLAVE_CONNECTOR_MODULE_TYPE;
                            //The Hostpath in sercos is a simple index of the last element in the list
                            connectorInf = (IBuilderConnector2)mainDevice.AddConnector(moduleType, INTERFACE_COMMON_SERCOS3_SLAVE, varAdapter);
                            connectorInf.SetConnectorRole(ConnectorRole.Parent);
                            connectorInf.SetExplicit(false);
                            connectorInf.SetConnectorId(iconId);
                            connectorInf.SetHostPath(0);
                            module.strInterface = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                            connectorInf.SetInterfaceName(module.strInterface);
                            iconId++;
                            // Hiding from the status page is only possible on builders whose
                            // connector implements IBuilderConnector4. On other builders the
                            // connector stays visible there.
                            if (connectorInf is IBuilderConnector4)
                            {
                                (connectorInf as IBuilderConnector4).SetHideInStatusPage(true);
                            }
                        }
                        else
                        {
                            //use the same interface string
                            module.strInterface = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                        }
                        continue;
                    }

                    // The module ref id joins vendor code, product code, target type code and
                    // module index with underscores, then replaces spaces with underscores. Vendor
                    // 12, product 7 A, type 5 and index 2 give 12_7_A_5_2. When a module has no
                    // ModuleRefId, the module device registered in the function-group loop is
                    // built from the same parts.
                    string moduleRefId = dev.strVendorCode + "_" + dev.strProductCode + "_" + module.uiModulTypeCodeSoll.ToString();
                    moduleRefId += "_" + n.ToString();
                    moduleRefId = moduleRefId.Replace(" ", "_");

                    // A fixed adapter over a one-entry module list binds exactly this module
                    // device under its parent connector.
                    IBuilderModule moduleDevice = mainDevice.CreateModuleDevice(moduleRefId);
                    IBuilderModuleList moduleList = mainDevice.CreateModuleList(moduleDevice);
                    IBuilderFixedAdapter fixedAdapter = mainDevice.CreateFixedAdapter(moduleList);

                    int modType = Sercos3Constants.SERCOSMODUL_TYPE;
                    if (SercosIIIAdaption.UseNewModuleType)
                        modType = Sercos3Constants.SERCOSSLAVE_CONNECTOR_MODULE_TYPE;
                    connectorInf = (IBuilderConnector2)mainDevice.AddConnector(modType, INTERFACE_COMMON_SERCOS3_SLAVE, fixedAdapter);

                    connectorInf.SetConnectorRole(ConnectorRole.Parent);
                    connectorInf.SetExplicit(false);
                    connectorInf.SetConnectorId(iconId);
                    connectorInf.SetHostPath(0);

                    // BuildIecIdentifier turns the ref id into a key suffix. Each fixed module
                    // therefore gets its own interface key, sercosModule_ followed by that suffix,
                    // while the visible text stays sercos Module.
                    string connectorRef = BuildIecIdentifier(moduleRefId);
                    module.strInterface = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule_" + connectorRef, "sercos Module");

                    connectorInf.SetInterfaceName(module.strInterface);
                    iconId++;
                    if (connectorInf is IBuilderConnector4)
                    {
                        (connectorInf as IBuilderConnector4).SetHideInStatusPage(true);
                    }
                }

                //create slaves for ports
                int maxPort = 0;
                // Port scan: maxPort becomes the highest allowed slot over all pluggable modules
                // of all subdevices, and minPort becomes the highest fixed or used slot. Both
                // start at 0, and hasPortDevice turns true as soon as any module lists an allowed
                // slot.
                int minPort = 0;
                bool hasPortDevice = false;
                foreach (Sercos3SubDevice sub in dev.liSubDevices)
                {
                    foreach (PluggableModule module in sub._listPluggableModules)
                    {
                        foreach (int port in module._listAllowedSlots)
                        {
                            hasPortDevice = true;
                            if (port > maxPort)
                                maxPort = port;
                        }
                        foreach (int port in module._listFixedSlots)
                        {
                            if (port > minPort)
                                minPort = port;
                        }
                        foreach (int port in module._listUsedSlots)
                        {
                            if (port > minPort)
                                minPort = port;
                        }
                    }
                }
                // Without any allowed slot, no port connector is created and the code moves on to
                // the subdevice connectors.
                if (hasPortDevice)
                {
                    //search for fixed in slots

                    // if fixed inslot, check if allow in slot exist before fixed inslot
                    // if no allowinslot exist an error is thrown

                    //search mimimum port
                    foreach (Sercos3SubDevice sub in dev.liSubDevices)
                    {
                        foreach (PluggableModule module in sub._listPluggableModules)
                        {
                            // For a module that allows maxPort, minPort is raised to the highest
                            // slot below maxPort that this module does not allow, provided it lies
                            // above the current minPort. Once minPort moves, the loop condition
                            // ends the scan. With allowed slots 0, 1, 3, 4 and minPort 1, slots 4
                            // and 3 are allowed but 2 is not, so minPort becomes 2.
                            if (module._listAllowedSlots.Contains(maxPort))
                            {
                                for (int n = maxPort; n > minPort; n--)
                                {
                                    if (!module._listAllowedSlots.Contains(n))
                                    {
                                        minPort = n;
                                    }
                                }
                            }						
                        }
                    }

                    // Each port from 0 to maxPort is checked against every subdevice. For each
                    // subdevice the flags and collected ids start fresh, so a port is judged only
                    // by that subdevice's pluggable modules.
                    for (int nport = 0; nport <= maxPort; nport++)
                    {
                        foreach (Sercos3SubDevice sub in dev.liSubDevices)
                        {
                            bool isuseInSlot = false;
                            bool isFixedInSlot = false;
                            bool foundAllowInSlot = false;

                            // allowedIds collects the type code of every module that allows this
                            // port, and strmoduleRefId keeps the ref id of the last such module.
                            // fixedUsedOrAllowed takes the type code of the last module that is
                            // fixed or used at this port.
                            List<ulong> allowedIds = new List<ulong>();
                            ulong fixedUsedOrAllowed = 0;
                            string strmoduleRefId = string.Empty;

                            foreach (PluggableModule module in sub._listPluggableModules)
                            {
                                foreach (int port in module._listAllowedSlots)
                                {
                                    if (port == nport)
                                    {
                                        allowedIds.Add( module._uiModuleTypeCode);
                                        strmoduleRefId = module.stModuleRefId;
                                        foundAllowInSlot = true;
                                    }
                                }
                                foreach (int port in module._listFixedSlots)
                                {
                                    if (port == nport)
                                    {
                                        // A fixed or used slot must also be an allowed slot of the
                                        // same module. Otherwise an Exception naming the port is
                                        // thrown, which leaves CreateSlaveDevice, so nothing is
                                        // written to the stream.
                                        if(!module._listAllowedSlots.Contains(nport))
                                        {
                                            throw new Exception(string.Format("FixedInSlots {0} not in AllowedInSlots",nport));
                                        }
                                        isFixedInSlot = true;
                                        fixedUsedOrAllowed = module._uiModuleTypeCode;
                                    }
                                }
                                foreach (int port in module._listUsedSlots)
                                {
                                    if (port == nport)
                                    {
                                        if (!module._listAllowedSlots.Contains(nport))
                                        {
                                            throw new Exception(string.Format("UsedInSlots {0} not in AllowedInSlots", nport));
                                        }
                                        fixedUsedOrAllowed = module._uiModuleTypeCode;
                                        isuseInSlot = true;
                                    }
                                }
                            }
                            if (foundAllowInSlot)
                            {
                                // The connector interface is the common module interface, then the
                                // device vendor code, then the first allowed type code in
                                // lowercase hex. With vendor code 2a and type 31 the suffix is
                                // .2a.1f.
                                string connectorInterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode 
                                    + "." + allowedIds[0].ToString("x");
                                // Ports up to minPort get one connector each. The first port above
                                // minPort gets one variable adapter that stands for all remaining
                                // ports instead.
                                if (nport <= minPort)
                                {
                                    //fixed in slot, or used in slot get the reference to the module device
                                    int idmoduleDevice = -1;
                                    // The module index is looked up only when no pluggable module
                                    // supplied a ref id. It stays -1 when no module of the device
                                    // has the fixed or used type code.
                                    if (string.IsNullOrEmpty(strmoduleRefId))
                                    {
                                        for (int m = 0; m < dev._modules.Count; m++)
                                        {
                                            if (((Sercos3Module)dev._modules[m]).uiModulTypeCodeSoll == fixedUsedOrAllowed)
                                            {
                                                idmoduleDevice = m;
                                                break;
                                            }
                                        }
                                        // The continue moves on to the next subdevice for the same
                                        // port, so a fixed or used port without a matching module
                                        // gets no connector from this subdevice.
                                        if (idmoduleDevice < 0 && (isFixedInSlot|| isuseInSlot))
                                        {
                                            //Device not found but needed
                                            //Ignore the port
                                            continue;
                                        }
                                    }
                                    // A port that is not fixed becomes a slot adapter with one
                                    // slot. The second flag of CreateSlotAdapter is true only when
                                    // no module is used at this port.
                                    if (!isFixedInSlot)
                                    {
                                        //Device is a child
                                        IBuilderSlotAdapter slotAdapter2 = mainDevice.CreateSlotAdapter(1, !isuseInSlot);
                                        // A used port additionally gets a module list naming the
                                        // used module device, so the slot adapter refers to that
                                        // device.
                                        if (isuseInSlot)
                                        {
                                            // The module reference is built like the module device
                                            // ids: vendor, product and type code, then either the
                                            // module index found above or the pluggable ref id,
                                            // with spaces replaced by underscores.
                                            string moduleRef;
                                            if (string.IsNullOrEmpty(strmoduleRefId))
                                                moduleRef = dev.strVendorCode + "_" + dev.strProductCode + "_" + fixedUsedOrAllowed.ToString() + "_" + idmoduleDevice.ToString();
                                            else
                                                moduleRef = dev.strVendorCode + "_" + dev.strProductCode + "_" + fixedUsedOrAllowed.ToString() + "_" + strmoduleRefId;

                                            moduleRef = moduleRef.Replace(" ", "_");
                                            IBuilderModule moduleDevice2 = mainDevice.CreateModuleDevice(moduleRef);
                                            IBuilderModuleList moduleList2 = mainDevice.CreateModuleList(moduleDevice2);
                                            slotAdapter2.SetModuleList(moduleList2);
                                        }


                                        // The local variable named port holds the connector type
                                        // passed to AddConnector, not a port number.
                                        int port = Sercos3Constants.SERCOSMODUL_TYPE;
                                        connectorInf = (IBuilderConnector2)mainDevice.AddConnector(port, connectorInterface, slotAdapter2);
                                        connectorInf.SetConnectorRole(ConnectorRole.Parent);
                                        connectorInf.SetConnectorId(iconId);
                                        connectorInf.SetHostPath(0);
                                        if (connectorInf is IBuilderConnector4)
                                        {
                                            (connectorInf as IBuilderConnector4).SetHideInStatusPage(true);
                                        }

                                        // The first allowed id already forms the main interface,
                                        // so only ids from index 1 on are added as additional
                                        // interfaces. This only happens when the connector
                                        // implements IBuilderConnector3.
                                        for (int m = 1; m < allowedIds.Count; m++)
                                        {
                                            connectorInterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode
                                                + "." + allowedIds[m].ToString("x");
                                            if (connectorInf is IBuilderConnector3)
                                            {
                                                //Add interface name
                                                (connectorInf as IBuilderConnector3).AddAdditionalInterface(connectorInterface);
                                            }
                                        }

                                        iconId++;
                                    }
                                    else
                                    {
                                        // The device is only used as host module
                                        string moduleRef;
                                        // A fixed port binds its module through a fixed adapter,
                                        // the same way plain modules are bound in the module loop,
                                        // using the same reference scheme as the used-slot case.
                                        if (string.IsNullOrEmpty(strmoduleRefId))
                                            moduleRef = dev.strVendorCode + "_" + dev.strProductCode + "_" + fixedUsedOrAllowed.ToString() + "_" + idmoduleDevice.ToString();
                                        else
                                            moduleRef = dev.strVendorCode + "_" + dev.strProductCode + "_" + fixedUsedOrAllowed.ToString() + "_" + strmoduleRefId;

                                        moduleRef = moduleRef.Replace(" ", "_");
                                        IBuilderModule moduleDevice2 = mainDevice.CreateModuleDevice(moduleRef);
                                        IBuilderModuleList moduleList2 = mainDevice.CreateModuleList(moduleDevice2);

                                        IBuilderFixedAdapter fixedAdapter2 = mainDevice.CreateFixedAdapter(moduleList2);

                                        //The connector is a master connector
                                        int port = Sercos3Constants.SERCOSMODUL_TYPE;						
                                        connectorInf = (IBuilderConnector2)mainDevice.AddConnector(port, connectorInterface, fixedAdapter2);
                                        connectorInf.SetConnectorRole(ConnectorRole.Parent);
                                        connectorInf.SetConnectorId(iconId);
                                        connectorInf.SetHostPath(0);
                                        
                                        if (connectorInf is IBuilderConnector4)
                                        {
                                            (connectorInf as IBuilderConnector4).SetHideInStatusPage(true);
                                        }

                                        iconId++;
                                    }
                                }
                                else
                                {
                                    // Setting nport to maxPort makes the for loop end after this
                                    // pass, because the single variable adapter created next
                                    // stands for all ports above minPort.
                                    nport = maxPort;

                                    IBuilderVarAdapter varAdapter2 = mainDevice.CreateVarAdapter();
                                    // The adapter allows maxPort minus minPort children, which is
                                    // the number of ports above minPort. With maxPort 8 and
                                    // minPort 3 that is 5, covering ports 4 to 8.
                                    varAdapter2.SetMax(maxPort - minPort);
                                    int port = Sercos3Constants.SERCOSMODUL_TYPE;

                                    connectorInf = (IBuilderConnector2)mainDevice.AddConnector(port, connectorInterface, varAdapter2);
                                    connectorInf.SetConnectorRole(ConnectorRole.Parent);
                                    connectorInf.SetConnectorId(iconId);
                                    connectorInf.SetHostPath(0);
                                    if (connectorInf is IBuilderConnector4)
                                    {
                                        (connectorInf as IBuilderConnector4).SetHideInStatusPage(true);
                                    }
                                    // As for single ports, type codes from index 1 onward are
                                    // added as additional interfaces when the builder supports
                                    // IBuilderConnector3.
                                    for (int m = 1; m < allowedIds.Count; m++)
                                    {
                                        connectorInterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode
                                            + "." + allowedIds[m].ToString("x");
                                        if (connectorInf is IBuilderConnector3)
                                        {
                                            //Add interface name
                                            (connectorInf as IBuilderConnector3).AddAdditionalInterface(connectorInterface);
                                        }
                                    }
                                    iconId++;
                                }
                            }
                        }
                    }
                }

                // sub_no counts subdevices starting at 1. It forms the interface key and text when
                // the device has more than one subdevice.
                int sub_no = 0;
                foreach (Sercos3SubDevice sub in dev.liSubDevices)
                {
                    sub_no++;
                    if (sub._listPluggableModules.Count > 0 || sub._listAdditionalInterfaces.Count > 0)
                    {
                        string stdinterface = string.Empty;
                        if (sub._listPluggableModules.Count > 0)
                        {
                            // The main interface of a subdevice connector comes from the last
                            // pluggable module that has neither allowed nor fixed slots. It uses
                            // that module's own vendor code in hex when one is specified and the
                            // device vendor code otherwise.
                            foreach (PluggableModule m in sub._listPluggableModules)
                            {
                                if (m._listAllowedSlots.Count == 0 && m._listFixedSlots.Count == 0)
                                {
                                    if (m.bVendorCodeSpecified)
                                    {
                                        stdinterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + m.iVendorCode.ToString("x") + "." + m._uiModuleTypeCode.ToString("x");
                                    }
                                    else
                                    {
                                        stdinterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + m._uiModuleTypeCode.ToString("x");
                                    }
                                }
                            }
                        }
                        // If no such free module exists, the first additional interface of the
                        // subdevice becomes the main interface.
                        if (string.IsNullOrEmpty(stdinterface) && sub._listAdditionalInterfaces.Count > 0)
                        {
                            stdinterface = sub._listAdditionalInterfaces[0];
                        }
                        // A subdevice with neither a free module nor an additional interface gets
                        // no connector, and iconId is not advanced for it.
                        if (!string.IsNullOrEmpty(stdinterface))
                        {
                            // Each subdevice connector sits on its own variable adapter with room
                            // for up to 255 children, and its type follows UseNewModuleType like
                            // the module connectors.
                            IBuilderVarAdapter varAdapter = mainDevice.CreateVarAdapter();
                            varAdapter.SetMax(255);
                            int moduleType = Sercos3Constants.SERCOSMODUL_TYPE;
                            if (SercosIIIAdaption.UseNewModuleType)
                                moduleType = Sercos3Constants.SERCOSSLAVE_CONNECTOR_MODULE_TYPE;
                            //The Hostpath in sercos is a simple index of the last element in the list
                            connectorInf = (IBuilderConnector2)mainDevice.AddConnector(moduleType, stdinterface, varAdapter);

                            connectorInf.SetConnectorRole(ConnectorRole.Parent);

                            // The connector is made explicit only when the device has more than
                            // one subdevice.
                            if (dev.liSubDevices.Count > 1)
                                connectorInf.SetExplicit(true);
                            else
                                connectorInf.SetExplicit(false);
                            connectorInf.SetConnectorId(iconId);
                            connectorInf.SetHostPath(0);
                            if (connectorInf is IBuilderConnector4)
                            {
                                (connectorInf as IBuilderConnector4).SetHideInStatusPage(true);
                            }
                            IBuilderStringRef subInterfaceName;
                            // With several subdevices, each connector gets its own interface key,
                            // sercosSubDevice followed by the number, and the text Subdevice
                            // followed by the number. A single subdevice shares the sercosModule
                            // key.
                            if (dev.liSubDevices.Count > 1)
                                subInterfaceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosSubDevice" + sub_no.ToString(), "Subdevice " + sub_no.ToString());
                            else
                                subInterfaceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");

                            connectorInf.SetInterfaceName(subInterfaceName);

                            //create interfaces for each module in subdevices
                            foreach (PluggableModule m in sub._listPluggableModules)
                            {
                                // Every free module of the subdevice is added as an additional
                                // interface, including the one already chosen as the main
                                // interface above.
                                if (m._listAllowedSlots.Count == 0 && m._listFixedSlots.Count == 0)
                                {
                                    if (m.bVendorCodeSpecified)
                                    {
                                        stdinterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + m.iVendorCode.ToString("x") + "." + m._uiModuleTypeCode.ToString("x");
                                    }
                                    else
                                    {
                                        stdinterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + m._uiModuleTypeCode.ToString("x");
                                    }
                                    if (connectorInf is IBuilderConnector3)
                                    {
                                        //Add interface name
                                        (connectorInf as IBuilderConnector3).AddAdditionalInterface(stdinterface);
                                    }
                                    else if (connectorInf is IGenericInterfaceExtensionProvider && (connectorInf as IGenericInterfaceExtensionProvider).IsFunctionAvailable("AddAdditionalInterface"))
                                    {
                                        // When the connector lacks IBuilderConnector3 but offers
                                        // the generic AddAdditionalInterface function, the
                                        // interface is passed as an XML document of the form
                                        // <Input><value>interface</value></Input>. If neither way
                                        // is available, the interface is not added.
                                        XmlDocument doc = new XmlDocument();
                                        doc.AppendChild(doc.CreateElement("Input"));
                                        doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                                        doc.DocumentElement["value"].InnerText = stdinterface;
                                        (connectorInf as IGenericInterfaceExtensionProvider).CallFunction("AddAdditionalInterface", doc);
                                    }
                                }
                            }
                            // After the free modules, the subdevice's additional interfaces are
                            // added the same way and in list order.
                            foreach (string adds in sub._listAdditionalInterfaces)
                            {
                                if (connectorInf is IBuilderConnector3)
                                {
                                    //Add interface name
                                    (connectorInf as IBuilderConnector3).AddAdditionalInterface(adds);
                                }
                                else if (connectorInf is IGenericInterfaceExtensionProvider && (connectorInf as IGenericInterfaceExtensionProvider).IsFunctionAvailable("AddAdditionalInterface"))
                                {
                                    XmlDocument doc = new XmlDocument();
                                    doc.AppendChild(doc.CreateElement("Input"));
                                    doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                                    doc.DocumentElement["value"].InnerText = adds;
                                    (connectorInf as IGenericInterfaceExtensionProvider).CallFunction("AddAdditionalInterface", doc);
                                }

                            }
                            iconId++;
                        }
                    }
                }

            }
            // A module device exposes one child connector whose main interface is the common
            // module interface, the vendor code and the hex type code of its first module. Without
            // modules no connector is created, and connector stays null.
            if (dev.bIsModule)
            {
                string stdinterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode;
                if (dev._modules.Count > 0)
                {
                    stdinterface += "." + ((Sercos3Module)dev._modules[0]).uiModulTypeCodeSoll.ToString("x");
                    connector = (IBuilderConnector2)mainDevice.AddConnector(Sercos3Constants.SERCOSMODUL_TYPE, stdinterface, slotAdapter);

                    connector.SetConnectorRole(ConnectorRole.Child);
                    connector.SetExplicit(false);
                    connector.SetHostPath(-1);
                    connector.SetConnectorId(0);
                    IBuilderStringRef modinterfaceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "sercosModule", "sercos Module");
                    connector.SetInterfaceName(modinterfaceName);
                    // All additional interfaces of all subdevices are added to this child
                    // connector first.
                    foreach (Sercos3SubDevice sub in dev.liSubDevices)
                    {
                        foreach (string adds in sub._listAdditionalInterfaces)
                        {
                            if (connector is IBuilderConnector3)
                            {
                                //Add interface name
                                (connector as IBuilderConnector3).AddAdditionalInterface(adds);
                            }
                            else if (connector is IGenericInterfaceExtensionProvider && (connector as IGenericInterfaceExtensionProvider).IsFunctionAvailable("AddAdditionalInterface"))
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.AppendChild(doc.CreateElement("Input"));
                                doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                                doc.DocumentElement["value"].InnerText = adds;
                                (connector as IGenericInterfaceExtensionProvider).CallFunction("AddAdditionalInterface", doc);
                            }
                        }
                    }
                    // Then the interface of every module is added, including the first module
                    // whose interface is already the main one.
                    foreach (Sercos3Module devm in dev._modules)
                    {
                        stdinterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode
                                + "." + devm.uiModulTypeCodeSoll.ToString("x");
                        if (connector is IBuilderConnector3)
                        {
                            //Add interface name
                            (connector as IBuilderConnector3).AddAdditionalInterface(stdinterface);
                        }
                        else if (connector is IGenericInterfaceExtensionProvider && (connector as IGenericInterfaceExtensionProvider).IsFunctionAvailable("AddAdditionalInterface"))
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.AppendChild(doc.CreateElement("Input"));
                            doc.DocumentElement.AppendChild(doc.CreateElement("value"));
                            doc.DocumentElement["value"].InnerText = stdinterface;
                            (connector as IGenericInterfaceExtensionProvider).CallFunction("AddAdditionalInterface", doc);
                        }
                    }
                }
            }
            // Add a dummy parameter to add connectors in download
            IBuilderStringRef bsrDummy = builder.AddStringRef(Sercos3Constants.LANG_EN, "Dummy1", "Dummy Parameter");
            // The dummy parameter is added only to the child connector, which exists for every
            // slave and for every module device that has modules.
            IBuilderValueType btvDummy = builder.CreateValueType(PREFIX_STD_DWORD);
            btvDummy.SetDefaultValue("0");
            if (connector != null)
            {
                IBuilderParameter2 add = (IBuilderParameter2)connector.AddParameter(Sercos3Constants.SERCOS_DUMMY, PREFIX_STD_DWORD, bsrDummy, btvDummy);
                // The dummy is hidden offline, downloaded and not marked functional, and its
                // description reuses its own name ref.
                add.SetAttributeOfflineAccess(AccessRight.None);
                add.SetAttributeDownload(true);
                add.SetAttributeFunctional(false);
                add.SetDescription(bsrDummy);
            }

            //Param for selecting dialogs in diagnosis
            IBuilderStringRef bsrDialog = builder.AddStringRef(Sercos3Constants.LANG_EN, "DialogSwitch", "Switch for dialogs");
            // The dialog switch parameter is added only when iDialogSwitch is nonzero. It uses the
            // switch value as its default and is not downloaded. Its string ref is created
            // regardless, because the module connectors reuse it later.
            if (dev.iDialogSwitch != 0)
            {
                btvDummy = builder.CreateValueType(PREFIX_STD_DWORD);
                btvDummy.SetDefaultValue(dev.iDialogSwitch.ToString());
                if (connector != null)
                {
                    IBuilderParameter2 add = (IBuilderParameter2)connector.AddParameter(Sercos3Constants.SERCOS_DIALOGSWITCH, PREFIX_STD_DWORD, bsrDialog, btvDummy);
                    add.SetAttributeOfflineAccess(AccessRight.None);
                    add.SetAttributeDownload(false);
                    add.SetAttributeFunctional(false);
                    add.SetDescription(bsrDialog);
                }
            }

            // These string refs are created for slaves and modules alike. The section and count
            // refs are stored in instance fields, so they belong to the converter object and are
            // replaced on each call.
            IBuilderStringRef parentsection = builder.AddStringRef(Sercos3Constants.LANG_EN, "GeneralParameters", "General Parameters");
            _bsrSectionPhase2 = builder.AddStringRef(Sercos3Constants.LANG_EN, "Phase2", "Parameters for Phase 2");
            _bsrSectionPhase3 = builder.AddStringRef(Sercos3Constants.LANG_EN, "Phase3", "Parameters for Phase 3");
            _bsrSectionPhase4 = builder.AddStringRef(Sercos3Constants.LANG_EN, "Phase4", "Parameters for Phase 4");
            _bsrSectionAvailParams = builder.AddStringRef(Sercos3Constants.LANG_EN, "AvailableParameter", "Available Parameters");

            _bsrAvailParamsNumber = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberOfAvailabeParams", "Number of available Parameters");
            _bsrPhase2Number = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberParamsPhase2", "Number of Parameters For Phase 2");
            _bsrPhase3Number = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberParamsPhase3", "Number of Parameters For Phase 3");
            _bsrPhase4Number = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberParamsPhase4", "Number of Parameters For Phase 4");
            // For a slave, connector is the child connector created above, so the general section
            // can be added to it without a null check.
            if (dev.bIsSlave)
            {
                #region General parameters

                IBuilderParameterSection generalsection = connector.AddParameterSection(parentsection);

                IBuilderStringRef bsrSlaveOptional = builder.AddStringRef(Sercos3Constants.LANG_EN, "SlaveOptional", "Slave optional");
                IBuilderValueType btvSlaveOptional = builder.CreateValueType(PREFIX_STD_BOOL);
                btvSlaveOptional.SetDefaultValue("FALSE");
                IBuilderParameter2 addSlaveOptional= (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEOPTIONAL, PREFIX_STD_BOOL, bsrSlaveOptional, btvSlaveOptional);
                // SlaveOptional defaults to FALSE, is read-only offline and is downloaded.
                // SlaveActive below defaults to 1 in a DWORD and has the same attributes.
                addSlaveOptional.SetAttributeOfflineAccess(AccessRight.Read);
                addSlaveOptional.SetAttributeDownload(true);
                addSlaveOptional.SetAttributeFunctional(false);
                addSlaveOptional.SetDescription(bsrSlaveOptional);



                IBuilderStringRef bsrSlaveActive = builder.AddStringRef(Sercos3Constants.LANG_EN, "SlaveActive", "Slave active");
                IBuilderValueType btvSlaveActive = builder.CreateValueType(PREFIX_STD_DWORD);
                btvSlaveActive.SetDefaultValue("1");
                IBuilderParameter2 addSlaveActive = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEACTIVE, PREFIX_STD_DWORD, bsrSlaveActive, btvSlaveActive);
                addSlaveActive.SetAttributeOfflineAccess(AccessRight.Read);
                addSlaveActive.SetAttributeDownload(true);
                addSlaveActive.SetAttributeFunctional(false);
                addSlaveActive.SetDescription(bsrSlaveActive);

                

                IBuilderStringRef bsrLabelCheck = builder.AddStringRef(Sercos3Constants.LANG_EN, "LabelCheck", "Check the labels");
                IBuilderValueType btvLabelCheck = builder.CreateValueType(PREFIX_STD_DWORD);
                // LabelCheck takes its default from dev.ulLabelCheck. It is the only general
                // parameter that is writable offline (ReadWrite); the others are read-only or
                // hidden.
                btvLabelCheck.SetDefaultValue(dev.ulLabelCheck.ToString());
                IBuilderParameter2 addLabelCheck = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVELABELCHECK, PREFIX_STD_DWORD, bsrLabelCheck, btvLabelCheck);
                addLabelCheck.SetAttributeOfflineAccess(AccessRight.ReadWrite);
                addLabelCheck.SetAttributeDownload(true);
                addLabelCheck.SetAttributeFunctional(false);
                addLabelCheck.SetDescription(bsrLabelCheck);


                IBuilderStringRef bsrVendorName = builder.AddStringRef(Sercos3Constants.LANG_EN, "VendorName", "VendorName");
                IBuilderValueType btvVendorName = builder.CreateValueType(PREFIX_STD_STRING);
                // String defaults are wrapped in single quotes to form IEC string literals, so a
                // vendor name Ab C becomes 'Ab C'. Vendor and device names are for display only
                // and are not downloaded, while the vendor code below is downloaded.
                btvVendorName.SetDefaultValue("'" + dev.strVendorName + "'");
                IBuilderParameter2 addVendorName = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEVENDORNAME, PREFIX_STD_STRING, bsrVendorName, btvVendorName);
                addVendorName.SetAttributeOfflineAccess(AccessRight.Read);
                addVendorName.SetAttributeDownload(false);
                addVendorName.SetAttributeFunctional(false);
                addVendorName.SetDescription(bsrVendorName);

                IBuilderStringRef bsrVendorCode = builder.AddStringRef(Sercos3Constants.LANG_EN, "VendorCode", "VendorCode");
                IBuilderValueType btvVendorCode = builder.CreateValueType(PREFIX_STD_DWORD);
                btvVendorCode.SetDefaultValue(dev.ulVendorCodeSoll.ToString());
                IBuilderParameter2 addVendorCode = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEVENDORCODE, PREFIX_STD_DWORD, bsrVendorCode, btvVendorCode);
                addVendorCode.SetAttributeOfflineAccess(AccessRight.Read);
                addVendorCode.SetAttributeDownload(true);
                addVendorCode.SetAttributeFunctional(false);
                addVendorCode.SetDescription(bsrVendorCode);

                // bsrDeviceName is reassigned here to label the parameter. The device info created
                // earlier keeps the ref it was given.
                bsrDeviceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "DeviceName", "DeviceName");
                IBuilderValueType btvDeviceName = builder.CreateValueType(PREFIX_STD_STRING);
                btvDeviceName.SetDefaultValue("'" + dev.strDeviceName + "'");
                IBuilderParameter2 addDeviceName = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEDEVICENAME, PREFIX_STD_STRING, bsrDeviceName, btvDeviceName);
                addDeviceName.SetAttributeOfflineAccess(AccessRight.Read);
                addDeviceName.SetAttributeDownload(false);
                addDeviceName.SetAttributeFunctional(false);
                addDeviceName.SetDescription(bsrDeviceName);

                IBuilderStringRef bsrVendorDevID = builder.AddStringRef(Sercos3Constants.LANG_EN, "VendorDeviceID", "VendorDeviceID");
                IBuilderValueType btvVendorDevID = builder.CreateValueType(PREFIX_STD_STRING);
                btvVendorDevID.SetDefaultValue("'" + dev.strVendorDeviceIDSoll + "'");
                IBuilderParameter2 addVendorDevID = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEDEVICEID, PREFIX_STD_STRING, bsrVendorDevID, btvVendorDevID);
                addVendorDevID.SetAttributeOfflineAccess(AccessRight.Read);
                addVendorDevID.SetAttributeDownload(true);
                addVendorDevID.SetAttributeFunctional(false);
                addVendorDevID.SetDescription(bsrVendorDevID);

                IBuilderStringRef bsrSercAddr = builder.AddStringRef(Sercos3Constants.LANG_EN, "SercAddress", "sercos Address");
                IBuilderValueType btvSercAddr = builder.CreateValueType(PREFIX_STD_WORD);
                btvSercAddr.SetDefaultValue(dev.usSercAddrSoll.ToString());
                IBuilderParameter2 addSercAddr = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS, PREFIX_STD_WORD, bsrSercAddr, btvSercAddr);
                addSercAddr.SetAttributeOfflineAccess(AccessRight.Read);
                addSercAddr.SetAttributeDownload(true);
                addSercAddr.SetAttributeFunctional(false);
                addSercAddr.SetDescription(bsrSercAddr);

                IBuilderStringRef bsrSercAddrLog = builder.AddStringRef(Sercos3Constants.LANG_EN, "SercAddrLog", "Logical sercos Address");
                IBuilderValueType btvSercAddrLog = builder.CreateValueType(PREFIX_STD_WORD);
                // The logical address value comes from usSercAddrLog but is stored under the
                // parameter id SERCOS_SLAVEDEVICENUMBER.
                btvSercAddrLog.SetDefaultValue(dev.usSercAddrLog.ToString());
                
                //sercos 3.1
                //SercAddrLog-->SlaveDeviceNumber
                IBuilderParameter2 addSercAddrLog = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEDEVICENUMBER, PREFIX_STD_WORD, bsrSercAddrLog, btvSercAddrLog);
                addSercAddrLog.SetAttributeOfflineAccess(AccessRight.Read);
                addSercAddrLog.SetAttributeDownload(true);
                addSercAddrLog.SetAttributeFunctional(false);
                addSercAddrLog.SetDescription(bsrSercAddrLog);


                // The topological address parameter is left out entirely when the adaption option
                // HideTopologyAddress is set.
                if (!SercosIIIAdaption.HideTopologyAddress)
                {
                    IBuilderStringRef bsrSercAddrTop = builder.AddStringRef(Sercos3Constants.LANG_EN, "SercAddrTop", "Topological sercos Address");
                    IBuilderValueType btvSercAddrTop = builder.CreateValueType(PREFIX_STD_WORD);
                    btvSercAddrTop.SetDefaultValue(dev.usSercAddrTop.ToString());

                    //sercos 3.1
                    //SercAddrTop-->SlaveTopologicalAddress
                    IBuilderParameter2 addSercAddrTop = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS, PREFIX_STD_WORD, bsrSercAddrTop, btvSercAddrTop);
                    addSercAddrTop.SetAttributeOfflineAccess(AccessRight.Read);
                    addSercAddrTop.SetAttributeDownload(true);
                    addSercAddrTop.SetAttributeFunctional(false);
                    addSercAddrTop.SetDescription(bsrSercAddrTop);
                }

                IBuilderStringRef bsrFSPTypeSoll = builder.AddStringRef(Sercos3Constants.LANG_EN, "FSPType", "FSP Type");
                IBuilderValueType btvFSPTypeSoll = builder.CreateValueType(PREFIX_STD_DWORD);
                btvFSPTypeSoll.SetDefaultValue(dev.usFspTypeSoll.ToString());
                IBuilderParameter2 addFSPTypeSoll = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEFSPTYPE, PREFIX_STD_DWORD, bsrFSPTypeSoll, btvFSPTypeSoll);
                addFSPTypeSoll.SetAttributeOfflineAccess(AccessRight.Read);
                addFSPTypeSoll.SetAttributeDownload(true);
                addFSPTypeSoll.SetAttributeFunctional(false);
                addFSPTypeSoll.SetDescription(bsrFSPTypeSoll);

                IBuilderStringRef bsrPossAddr = builder.AddStringRef(Sercos3Constants.LANG_EN, "PossibleSercAddrList", "Possible sercos Address List");
                IBuilderValueType btvPossAddr = builder.CreateValueType(PREFIX_STD_STRING);
                // The possible address list starts empty and is not downloaded.
                btvPossAddr.SetDefaultValue("");
                IBuilderParameter2 addPossAddr = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEPOSSIBLESERCADDRLIST, PREFIX_STD_STRING, bsrPossAddr, btvPossAddr);
                addPossAddr.SetAttributeOfflineAccess(AccessRight.Read);
                addPossAddr.SetAttributeDownload(false);
                addPossAddr.SetAttributeFunctional(false);
                addPossAddr.SetDescription(bsrPossAddr);


                // The revision parameter exists only when dev.bRevisionAvailable is set. It is a
                // UINT for display and is not downloaded.
                if (dev.bRevisionAvailable)
                {
                    IBuilderStringRef bsrRevsion = builder.AddStringRef(Sercos3Constants.LANG_EN, "Revision", "Revision");
                    IBuilderValueType btvRevision = builder.CreateValueType(PREFIX_STD_UINT);
                    btvRevision.SetDefaultValue(dev.usRevision.ToString());
                    IBuilderParameter2 addRevsion = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEREVISION, PREFIX_STD_UINT, bsrRevsion, btvRevision);
                    addRevsion.SetAttributeOfflineAccess(AccessRight.Read);
                    addRevsion.SetAttributeDownload(false);
                    addRevsion.SetAttributeFunctional(false);
                    addRevsion.SetDescription(bsrRevsion);
                }

                // The SCP type list becomes a DWORD array parameter sized to the list, and only
                // when the list is non-empty.
                if (dev.liScpTypes.Count > 0)
                {
                    IBuilderStringRef bsrScpTypes = builder.AddStringRef(Sercos3Constants.LANG_EN, "ScpTypeList", "List of scp types");
                    string strArraySCPTypes = BuildArrayType("DWORD", dev.liScpTypes.Count);
                    IBuilderValueType btvScpTypes = builder.CreateValueType(strArraySCPTypes);

                    StringBuilder scpList = new StringBuilder();
                    scpList.Append("[");
                    for (int n = 0; n < dev.liScpTypes.Count; n++)
                    {
                        // Each entry is written with the 16# prefix in lowercase hex without
                        // padding, separated by commas. Types 1 and 16 give the default
                        // [16#1,16#10].
                        scpList.Append("16#" + Convert.ToString(((uint)dev.liScpTypes[n]), 16));
                        if (dev.liScpTypes.Count > n + 1)
                            scpList.Append(",");
                    }
                    scpList.Append("]");

                    btvScpTypes.SetDefaultValue(scpList.ToString());
                    IBuilderParameter2 addScpTypes = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SCPTYPELIST, strArraySCPTypes, bsrScpTypes, btvScpTypes);
                    addScpTypes.SetAttributeOfflineAccess(AccessRight.Read);
                    addScpTypes.SetAttributeDownload(false);
                    addScpTypes.SetAttributeFunctional(false);
                    addScpTypes.SetDescription(bsrScpTypes);
                }

                

                // Diagnosis string and acknowledge are hidden offline but downloaded. They carry
                // the Diag and DiagAck attributes respectively, and the string uses the
                // 255-character string type.
                IBuilderStringRef bsrDiagString = builder.AddStringRef(Sercos3Constants.LANG_EN, "DiagString", "Diag String");
                IBuilderValueType btvDiagString = builder.CreateValueType(PREFIX_STD_STRING255);
                btvDiagString.SetDefaultValue("");
                IBuilderParameter2 addDiagString = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEDIAGSTRING, PREFIX_STD_STRING255, bsrDiagString, btvDiagString);
                addDiagString.SetAttributeOfflineAccess(AccessRight.None);
                addDiagString.SetAttributeDownload(true);
                addDiagString.SetAttributeFunctional(false);
                addDiagString.SetAttributeDiag(DiagType.Diag);
                addDiagString.SetDescription(bsrDiagString);

                IBuilderStringRef bsrDiagAck = builder.AddStringRef(Sercos3Constants.LANG_EN, "DiagAck", "Diag Acknowledge");
                IBuilderValueType btvDiagAck = builder.CreateValueType(PREFIX_STD_BOOL);
                btvDiagAck.SetDefaultValue("FALSE");
                IBuilderParameter2 addDiagAck = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_SLAVEDIAGSTRINGACK, PREFIX_STD_BOOL, bsrDiagAck, btvDiagAck);
                addDiagAck.SetAttributeOfflineAccess(AccessRight.None);
                addDiagAck.SetAttributeDownload(true);
                addDiagAck.SetAttributeFunctional(false);
                addDiagAck.SetAttributeDiag(DiagType.DiagAck);
                addDiagAck.SetDescription(bsrDiagAck);

                // The two connection configuration parameters exist only when the adaption option
                // SupportConfigurationParameter is set. Configuration with default starts TRUE and
                // the config value starts 0.
                if (SercosIIIAdaption.SupportConfigurationParameter)
                {
                    IBuilderStringRef bsrConfigAuto = builder.AddStringRef(Sercos3Constants.LANG_EN, "ConfigurationWithDefault", "Configuration with default");
                    IBuilderValueType btvConfigAuto = builder.CreateValueType(PREFIX_STD_BOOL);
                    btvConfigAuto.SetDefaultValue("TRUE");
                    IBuilderParameter2 addConfigAuto = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT, PREFIX_STD_BOOL, bsrConfigAuto, btvConfigAuto);
                    addConfigAuto.SetAttributeOfflineAccess(AccessRight.Read);
                    addConfigAuto.SetAttributeDownload(true);

                    IBuilderStringRef bsrConfigValue = builder.AddStringRef(Sercos3Constants.LANG_EN, "ConnectionConfigValue", "Connection config value");
                    IBuilderValueType btvConfigValue = builder.CreateValueType(PREFIX_STD_INT);
                    btvConfigValue.SetDefaultValue("0");
                    IBuilderParameter2 addConfigValue = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG, PREFIX_STD_INT, bsrConfigValue, btvConfigValue);
                    addConfigValue.SetAttributeOfflineAccess(AccessRight.Read);
                    addConfigValue.SetAttributeDownload(true);
                }

                // The module diagnosis parameter is added only for devices that report module
                // diagnosis, and it defaults to FALSE.
                if (dev.bHasModuleDiagnosis)
                {
                    IBuilderStringRef bsrConfigAuto = builder.AddStringRef(Sercos3Constants.LANG_EN, "HasModuleDiagnosis", "Module Diagnosis enabled");
                    IBuilderValueType btvConfigAuto = builder.CreateValueType(PREFIX_STD_BOOL);
                    btvConfigAuto.SetDefaultValue("FALSE");
                    IBuilderParameter2 addConfigAuto = (IBuilderParameter2)generalsection.AddParameter(Sercos3Constants.SERCOS_MODULEDIAGNOSIS, PREFIX_STD_BOOL, bsrConfigAuto, btvConfigAuto);
                    addConfigAuto.SetAttributeOfflineAccess(AccessRight.Read);
                    addConfigAuto.SetAttributeDownload(true);
                }

                // The same helper is called with the slave device here and with each module in the
                // function-group loop, each time together with the connector that receives the
                // parameters.
                AddParametersSlaveOrModule(builder, connector, dev);

                // Unless SkipSercos3Library is set, the slave connector's extended driver info
                // requires the IoDrvSercos3 library, creates a Sercos3Slave instance named through
                // $(DeviceName), and names Initialize as its initialization method.
                if (!SercosIIIAdaption.SkipSercos3Library)
                {
                    ((IBuilderExtendedDriverInfo3)connector.SetExtendedDriverInfo(false)).
                        AddRequiredLib("IoDrvSercos3", "PELTELOR - Smart Software Solutions GmbH", "3.1.2.0", "IoDrvSercos3", "IoDrvSercos3").
                        AddFBInstance("Sercos3Slave", "$(DeviceName)").
                        SetInitialize("Initialize");
                }
                #endregion

            }
            // Logical devices are grouped by the first byte of their application type: 0 goes to
            // one IO logical device and 1 to one non-IO logical device. Each is created on first
            // use. Other values, or an empty array, give no group.
            if (dev.LogicalDevices.Count > 0)
            {
                IBuilderLogicalDevice logicalIo = null;
                IBuilderLogicalDevice logicalNonIo = null;

                // When the device does not implement IBuilderAddLogicalDevice, no logical devices,
                // dependent entries or CSoS sections are added.
                IBuilderAddLogicalDevice io = mainDevice as IBuilderAddLogicalDevice;

                if (io != null)
                {
                    foreach (Sercos3LogicalDevice logicalDeviceNode in dev.LogicalDevices)
                    {
                        IBuilderLogicalDevice logical = null;
                        if (logicalDeviceNode.CSosApplication.ApplicationType.Length > 0 && logicalDeviceNode.CSosApplication.ApplicationType[0] == 0)
                        {
                            if (logicalIo == null)
                            {
                                logicalIo = io.AddLogicalDevice();
                                // Auto index 0 is set unless SkipInsertAutoIndex is on. When it is
                                // on, only a device whose FSP type masked with FSP_MASK equals
                                // FSP_IO still gets it. The same rule applies to the non-IO group
                                // below.
                                if (!SercosIIIAdaption.SkipInsertAutoIndex || (logicalDeviceNode.Device.usFspTypeSoll & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                                    logicalIo.SetInsertAutoIndex(0);

                            }
                            logical = logicalIo;
                        }
                        if (logicalDeviceNode.CSosApplication.ApplicationType.Length > 0 && logicalDeviceNode.CSosApplication.ApplicationType[0] == 1)
                        {
                            if (logicalNonIo == null)
                            {
                                logicalNonIo = io.AddLogicalDevice();
                                if (!SercosIIIAdaption.SkipInsertAutoIndex || (logicalDeviceNode.Device.usFspTypeSoll & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                                    logicalNonIo.SetInsertAutoIndex(0);
                            }
                            logical = logicalNonIo;
                        }
                        // A node is added as a matching logical device only when its application
                        // type put it into a group.
                        if (logical != null)
                            logical.AddMatchingLogicalDevice(Sercos3Constants.LOGICAL_TYPE, logicalDeviceNode.DeviceIdentification, logicalDeviceNode.DeviceVersion);
                        // Each node is also recorded as a dependent device when supported, whether
                        // or not it matched a group.
                        if (mainDevice is IBuilderDependentDevice)
                        {
                            //Add dependent logical devices
                            IBuilderDeviceIdentification devidentDep = builder.CreateDeviceIdentification(Sercos3Constants.LOGICAL_TYPE, logicalDeviceNode.DeviceIdentification, logicalDeviceNode.DeviceVersion);
                            (mainDevice as IBuilderDependentDevice).AddDependentDevice(devidentDep);
                        }

                        // CSoS configuration data adds a section with a byte array parameter sized
                        // to ConfigurationDataSize. A size of 16 gives std:ARRAY[0..15] OF BYTE.
                        if (logicalDeviceNode.CSos.ConfigurationData != null)
                        {
                            IBuilderStringRef rsrCsos = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoS", "CSoS");
                            IBuilderParameterSection parametersectionIo = connector.AddParameterSection(rsrCsos);
                            IBuilderStringRef nameParamCSOS = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSDeviceParameters", "CSoSDeviceParameters");

                            string arrayElements = string.Format("std:ARRAY[0..{0}] OF BYTE", logicalDeviceNode.CSos.ConfigurationData.ConfigurationDataSize - 1u);

                            IBuilderValueType valueType = builder.CreateValueType(arrayElements);

                            // The CSoS parameter is downloaded but hidden both online and offline
                            // and carries no channel. Its value type has no default set here.
                            IBuilderParameter addParam = parametersectionIo.AddParameter(Sercos3Constants.SERCOS_CSOS_CONFIGPARAM, arrayElements, nameParamCSOS, valueType);
                            addParam.SetAttributeDownload(true);
                            addParam.SetAttributeChannel(ChannelType.None);
                            addParam.SetAttributeOnlineAccess(AccessRight.None);
                            addParam.SetAttributeOfflineAccess(AccessRight.None);
                        }
                    }
                }

                
            }

            // The XML file ref uses the bare file name taken from the path at the start. It is
            // attached to the main device info here and to each slave module's info at the end of
            // the module loop.
            IBuilderFileRef xmlFileRef = builder.AddFileRef(null, "local", "XMLFile", filename);
            devInfo.AddFileRef(Sercos3Constants.FILEKEY_COMMON_XML, xmlFileRef);

            IBuilderStringRef parentSectionFGs;
            IBuilderStringRef nameInOutChannelSection;
            IBuilderStringRef nameNumberOfFGs;
            IBuilderStringRef nameNumberOutputs;
            IBuilderStringRef nameNumberInputs;

            // These five refs are shared by the function-group sections of every module created
            // below.
            parentSectionFGs = builder.AddStringRef(Sercos3Constants.LANG_EN, "Functiongroups", "Function Groups");
            nameInOutChannelSection = builder.AddStringRef(Sercos3Constants.LANG_EN, "InOutSection", "Parameters for input and output channels");
            nameNumberOfFGs = builder.AddStringRef(Sercos3Constants.LANG_EN, "NbrOfFunctionGroups", "Number of Function Groups");
            nameNumberOutputs = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberOutputs", "Number of Output Channels");
            nameNumberInputs = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberInputs", "Number of Input Channels");

            //create Functiongroups
            //additional connection and parameter for it
            for (int n = 0; n < dev._modules.Count; n++)
            {
                Sercos3Module module;
                // For each module, the loop picks the connector that carries its function groups.
                // For a slave this is the child connector of a separate module device; for a
                // module device it is the main child connector, so all modules of a module device
                // fill one connector.
                module = (Sercos3Module)dev._modules[n];

                IBuilderConnector2 connectorFG = null;
                IBuilderDeviceInfo devInfoModule = null;
                if (dev.bIsSlave)
                {

                    IBuilderSlotAdapter slotAdapter2 = mainDevice.CreateSlotAdapter(1, false);
                    // Module name keys carry the module index, so each module gets its own name
                    // ref even when two modules have the same name.
                    IBuilderStringRef moduleName = builder.AddStringRef(Sercos3Constants.LANG_EN, "Modulename" + n.ToString(), module.strModuleName);
                    string desc = "sercos module imported from SDD XML: ";
                    desc += Path.GetFileName(dev.strFilename);
                    desc += " Device: ";
                    desc += module.strModuleName;
                    IBuilderFileRef imageModRef = null;
                    IBuilderFileRef iconModRef = null;
                    // Module graphic and icon are resolved relative to the SDD file folder, like
                    // the device pictures, and stay null when the module has no Modul entry.
                    if (module.Modul != null)
                    {
                        if (!string.IsNullOrEmpty(module.Modul.Graphic))
                        {
                            string path = Path.Combine(Path.GetDirectoryName(dev.strFilename), module.Modul.Graphic);
                            imageModRef = BuildDeviceImage(builder, path);
                        }
                        if (!string.IsNullOrEmpty(module.Modul.Icon))
                        {
                            string path = Path.Combine(Path.GetDirectoryName(dev.strFilename), module.Modul.Icon);
                            iconModRef = BuildDeviceIcon(builder, path);
                        }
                    }
                    // The description key joins type code and index, so two modules with the same
                    // type code still get distinct keys.
                    IBuilderStringRef moduleDescription = builder.AddStringRef(Sercos3Constants.LANG_EN, "Moduledescription" + module.uiModulTypeCodeSoll.ToString() + "_" + n.ToString(), desc);
                    devInfoModule = builder.CreateDeviceInfo(moduleName, moduleDescription, vendorKeyRef, dev.strOrderNumber, imageModRef, iconModRef);
                    string moduleRefId;
                    // The module device id mirrors the references built by the connector loops.
                    // With an empty ModuleRefId it ends in the module index, otherwise in
                    // ModuleRefId, and spaces become underscores.
                    if (string.IsNullOrEmpty(module.ModuleRefId))
                        moduleRefId = dev.strVendorCode + "_" + dev.strProductCode + "_" + module.uiModulTypeCodeSoll.ToString() + "_" + n.ToString();
                    else
                        moduleRefId = dev.strVendorCode + "_" + dev.strProductCode + "_" + module.uiModulTypeCodeSoll.ToString() + "_" + module.ModuleRefId;

                    moduleRefId = moduleRefId.Replace(" ", "_");
                    IBuilderModuleDevice moduleDevice2 = builder.AddModuleDevice(moduleRefId, devInfoModule);
                    // The parent interface defaults to the common slave interface. It is replaced
                    // by a pluggable module's interface when one has this module's type code, and
                    // with several matches the last one wins.
                    string parentInterface = INTERFACE_COMMON_SERCOS3_SLAVE;
                    if (dev.liSubDevices != null)
                    {
                        foreach (Sercos3SubDevice sub in dev.liSubDevices)
                        {
                            foreach (PluggableModule m in sub._listPluggableModules)
                            {
                                if (m._uiModuleTypeCode == module.uiModulTypeCodeSoll)
                                {
                                    if (m.bVendorCodeSpecified)
                                    {
                                        parentInterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + m.iVendorCode.ToString("x") + "." + m._uiModuleTypeCode.ToString("x");
                                    }
                                    else
                                    {
                                        parentInterface = INTERFACE_COMMON_SERCOS3_MODULE + "." + dev.strVendorCode + "." + m._uiModuleTypeCode.ToString("x");
                                    }
                                }
                                    
                            }
                        }
                    }
                    // The module device's child connector mirrors the slave's: a single slot, host
                    // path -1, connector id 0 and not explicit.
                    connectorFG = (IBuilderConnector2)moduleDevice2.AddConnector(Sercos3Constants.SERCOSMODUL_TYPE, parentInterface, slotAdapter2);
                    connectorFG.SetConnectorRole(ConnectorRole.Child);
                    connectorFG.SetExplicit(false);
                    connectorFG.SetHostPath(-1);
                    connectorFG.SetConnectorId(0);
                    // The child connector reuses the interface name ref stored on the module when
                    // the parent connectors were built.
                    connectorFG.SetInterfaceName(module.strInterface);
                }
                else
                {
                    // For a module device, connectorFG is the main connector. It is null only when
                    // the device has no modules, in which case this loop has no passes and it is
                    // never used.
                    connectorFG = connector;
                }
                // AddShowEditor is applied only when the connector implements IBuilderConnector3.
                if (connectorFG is IBuilderConnector3)
                    AddShowEditor(connectorFG as IBuilderConnector3);

                if (dev.bIsSlave)
                {

                    //Add "Dummy" child connector for App Manager to switch to other connectors
                    btvDummy = builder.CreateValueType(PREFIX_STD_DWORD);
                    // The dummy and dialog parameters are repeated on each slave module connector
                    // with the same string refs and attributes as on the main connector. For
                    // module devices, connectorFG is the main connector, which already has them.
                    btvDummy.SetDefaultValue("0");
                    if (connectorFG != null)
                    {
                        IBuilderParameter2 add = (IBuilderParameter2)connectorFG.AddParameter(Sercos3Constants.SERCOS_DUMMY, PREFIX_STD_DWORD, bsrDummy, btvDummy);
                        add.SetAttributeOfflineAccess(AccessRight.None);
                        add.SetAttributeDownload(true);
                        add.SetAttributeFunctional(false);
                        add.SetDescription(bsrDummy);
                    }
                    if (dev.iDialogSwitch != 0)
                    {
                        btvDummy = builder.CreateValueType(PREFIX_STD_DWORD);
                        btvDummy.SetDefaultValue(dev.iDialogSwitch.ToString());
                        if (connectorFG != null)
                        {
                            IBuilderParameter2 add = (IBuilderParameter2)connectorFG.AddParameter(Sercos3Constants.SERCOS_DIALOGSWITCH, PREFIX_STD_DWORD, bsrDialog, btvDummy);
                            add.SetAttributeOfflineAccess(AccessRight.None);
                            add.SetAttributeDownload(false);
                            add.SetAttributeFunctional(false);
                            add.SetDescription(bsrDialog);
                        }
                    }
                }

                // The general section reuses the GeneralParameters ref, so each module connector
                // gets a section with the same title as the slave's.
                IBuilderParameterSection parametersectionFG = connectorFG.AddParameterSection(parentsection);



                IBuilderValueType btvModulTypeCode;
                IBuilderParameterSection parametersection;
                IBuilderStringRef bsrModulTypeCode = builder.AddStringRef(Sercos3Constants.LANG_EN, "ModulTypeCode", "Modul Type Code");
                btvModulTypeCode = builder.CreateValueType(PREFIX_STD_LWORD);
                btvModulTypeCode.SetDefaultValue(module.uiModulTypeCodeSoll.ToString());
                IBuilderParameter2 addModulTypeCode = (IBuilderParameter2)parametersectionFG.AddParameter(Sercos3Constants.MODULTYPECODESOLL, PREFIX_STD_LWORD, bsrModulTypeCode, btvModulTypeCode);
                addModulTypeCode.SetAttributeOfflineAccess(AccessRight.Read);
                // The type code is an LWORD default taken from uiModulTypeCodeSoll, and it is
                // downloaded unless the module is Passive. The SDD major and minor revisions below
                // are for display only and are not downloaded.
                addModulTypeCode.SetAttributeDownload(!module.Passive);
                addModulTypeCode.SetAttributeFunctional(false);
                addModulTypeCode.SetDescription(bsrModulTypeCode);

                IBuilderStringRef bsrMajor = builder.AddStringRef(Sercos3Constants.LANG_EN, "MajorRevision", "MajorRevision");
                IBuilderValueType btvMajor = builder.CreateValueType(PREFIX_STD_WORD);
                btvMajor.SetDefaultValue(dev.uiMajorRevision.ToString());
                IBuilderParameter2 addbsrMajor = (IBuilderParameter2)parametersectionFG.AddParameter(Sercos3Constants.SDDMAJORREVISION, PREFIX_STD_WORD, bsrMajor, btvMajor);
                addbsrMajor.SetAttributeOfflineAccess(AccessRight.Read);
                addbsrMajor.SetAttributeDownload(false);

                IBuilderStringRef bsrMinor = builder.AddStringRef(Sercos3Constants.LANG_EN, "MinorRevision", "MinorRevision");
                IBuilderValueType btvMinor = builder.CreateValueType(PREFIX_STD_WORD);
                btvMinor.SetDefaultValue(dev.uiMinorRevision.ToString());
                IBuilderParameter2 addbsrMinor = (IBuilderParameter2)parametersectionFG.AddParameter(Sercos3Constants.SDDMINORREVISION, PREFIX_STD_WORD, bsrMinor, btvMinor);
                addbsrMinor.SetAttributeOfflineAccess(AccessRight.Read);
                addbsrMinor.SetAttributeDownload(false);


                parametersection = connectorFG.AddParameterSection(parentSectionFGs);

                IBuilderValueType btvNumberOfFunctionGroups = builder.CreateValueType(PREFIX_STD_WORD);
                // The function-group count is stored at the id FUNCTIONGROUPSTARTID. The groups
                // themselves follow at offsets m + 1 from it, and the extended variants use
                // FUNCTIONGROUPSTARTIDEXTENDED with the same offsets.
                btvNumberOfFunctionGroups.SetDefaultValue(module.NbrOfFunctionGroups.ToString());
                IBuilderParameter2 addNumberOfFunctionGroups = (IBuilderParameter2)parametersection.AddParameter(Sercos3Constants.FUNCTIONGROUPSTARTID, PREFIX_STD_WORD, nameNumberOfFGs, btvNumberOfFunctionGroups);
                addNumberOfFunctionGroups.SetAttributeOfflineAccess(AccessRight.Read);
                addNumberOfFunctionGroups.SetAttributeDownload(true);
                addNumberOfFunctionGroups.SetAttributeFunctional(false);
                addNumberOfFunctionGroups.SetDescription(nameNumberOfFGs);


                // fgReplaceData and fgReplaceParams collect replace data over all function groups
                // of this module. customReplaceFG maps each function group item to its extended
                // parameter, so custom XML can be attached to it in the second pass.
                List<uint> fgReplaceData = new List<uint>();
                List<ReplaceFgParam> fgReplaceParams = new List<ReplaceFgParam>();
                Hashtable customReplaceFG = new Hashtable();

                //Create the function groups
                //Only the module id must be set, because for slaves FG_unconfigured is not allvowed to set
                for (int m = 0; m < module.NbrOfFunctionGroups; m++)
                {
                    // The loop reads NbrOfFunctionGroups entries from _FunctionsGroups, so that
                    // count must not exceed the number of stored groups.
                    FunctionGroupItem functionGroup = (FunctionGroupItem)module._FunctionsGroups[m];
                    //add a additional channels
                    if (functionGroup.bReplace)
                    {
                        // Only groups marked bReplace contribute. FillReplaceData receives their
                        // PDIn, PDOut, DiagIn and DiagOut sets in that order.
                        FillReplaceData(fgReplaceData, fgReplaceParams, functionGroup.PDIn);
                        FillReplaceData(fgReplaceData, fgReplaceParams, functionGroup.PDOut);
                        FillReplaceData(fgReplaceData, fgReplaceParams, functionGroup.DiagIn);
                        FillReplaceData(fgReplaceData, fgReplaceParams, functionGroup.DiagOut);                            
                    }
                    
                    
                    
                    // The name key carries the module and group index, so module 1 group 3 gives
                    // FunctionGroup1_3. The same ref labels both the plain and the extended
                    // parameter of the group.
                    IBuilderStringRef FGname = builder.AddStringRef(Sercos3Constants.LANG_EN, "FunctionGroup" + n.ToString() + "_" + m.ToString(), functionGroup.stName);

                    IBuilderValueType fg = builder.CreateValueType(STRUCTINOUTCHANNEL);
                    // IDNs and attributes are written as IEC hex literals in lowercase without
                    // padding, so a Bin of 0x2A gives 16#2a. Channel counts, widths and
                    // configuration words are written in decimal.
                    fg.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + functionGroup.EIDN.Bin.ToString("x"));
                    fg.AddElementValue(SERCOS_PARAMETER_CONFIGFG, functionGroup.uiConfigFG.ToString());
                    fg.AddElementValue(SERCOS_PARAMETER_CONFIGWRITEABLE, functionGroup.uiConfigWriteable.ToString());
                    fg.AddElementValue(SERCOS_PARAMETER_OUTCHANNELNBR, functionGroup.PDOut.uiChannelNbr.ToString());
                    fg.AddElementValue(SERCOS_PARAMETER_OUTCHANNELWIDTH, functionGroup.PDOut.uiChannelWidth.ToString());
                    fg.AddElementValue(SERCOS_PARAMETER_OUTSERCOSATTRIBUTE, "16#" + functionGroup.PDOut.ulSercosAttribute.ToString("x"));
                    fg.AddElementValue(SERCOS_PARAMETER_INCHANNELNBR, functionGroup.PDIn.uiChannelNbr.ToString());
                    fg.AddElementValue(SERCOS_PARAMETER_INCHANNELWIDTH, functionGroup.PDIn.uiChannelWidth.ToString());
                    fg.AddElementValue(SERCOS_PARAMETER_INSERCOSATTRIBUTE, "16#" + functionGroup.PDIn.ulSercosAttribute.ToString("x"));

                    // The plain in/out channel parameter is read-only offline and downloaded.
                    IBuilderParameter2 addFG = (IBuilderParameter2)parametersection.AddParameter(Sercos3Constants.FUNCTIONGROUPSTARTID + m + 1, STRUCTINOUTCHANNEL, FGname, fg);
                    addFG.SetAttributeOfflineAccess(AccessRight.Read);
                    addFG.SetAttributeDownload(true);

                    // The extended value repeats the header words and adds the replace and
                    // removable flags as .NET bool text, True or False.
                    fg = builder.CreateValueType(STRUCT_EXTENDED_FUNCTIONGROUP);
                    fg.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + functionGroup.EIDN.Bin.ToString("x"));
                    fg.AddElementValue(SERCOS_PARAMETER_CONFIGWRITEABLE, functionGroup.uiConfigWriteable.ToString());
                    fg.AddElementValue(SERCOS_PARAMETER_CONFIGFG, functionGroup.uiConfigFG.ToString());
                    fg.AddElementValue(SERCOS_FUNCTIONGROUP_REPLACE, functionGroup.bReplace.ToString());
                    fg.AddElementValue(SERCOS_FUNCTIONGROUP_REMOVABLE, functionGroup.bRemovable.ToString());

                    IBuilderValueType data;
                    data = builder.CreateValueType(STRUCT_FUNCTIONGROUPDATA);
                    data.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + functionGroup.PDOut.EIDN.Bin.ToString("x"));
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, functionGroup.PDOut.uiChannelNbr.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, functionGroup.PDOut.uiChannelWidth.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, functionGroup.PDOut.bConfigurableAsCC.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, functionGroup.PDOut.bConfigurableOutsideContainer.ToString());
                    // One channel-data value is nested per direction, in the order PDOut, PDIn,
                    // DiagOut, DiagIn, followed by the IO monitoring value with its input and
                    // output IDNs.
                    fg.AddElementValue(SERCOS_FUNCTIONGROUP_PDOUT, data);

                    data = builder.CreateValueType(STRUCT_FUNCTIONGROUPDATA);
                    data.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + functionGroup.PDIn.EIDN.Bin.ToString("x"));
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, functionGroup.PDIn.uiChannelNbr.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, functionGroup.PDIn.uiChannelWidth.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, functionGroup.PDIn.bConfigurableAsCC.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, functionGroup.PDIn.bConfigurableOutsideContainer.ToString());
                    fg.AddElementValue(SERCOS_FUNCTIONGROUP_PDIN, data);

                    data = builder.CreateValueType(STRUCT_FUNCTIONGROUPDATA);
                    data.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + functionGroup.DiagOut.EIDN.Bin.ToString("x"));
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, functionGroup.DiagOut.uiChannelNbr.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, functionGroup.DiagOut.uiChannelWidth.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, functionGroup.DiagOut.bConfigurableAsCC.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, functionGroup.DiagOut.bConfigurableOutsideContainer.ToString());
                    fg.AddElementValue(SERCOS_FUNCTIONGROUP_DIAGOUT, data);

                    data = builder.CreateValueType(STRUCT_FUNCTIONGROUPDATA);
                    data.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + functionGroup.DiagIn.EIDN.Bin.ToString("x"));
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELNBR, functionGroup.DiagIn.uiChannelNbr.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CHANNELWIDTH, functionGroup.DiagIn.uiChannelWidth.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCC, functionGroup.DiagIn.bConfigurableAsCC.ToString());
                    data.AddElementValue(SERCOS_FUNCTIONGROUPDATA_CONFIGURABLEASCONTAINER, functionGroup.DiagIn.bConfigurableOutsideContainer.ToString());
                    fg.AddElementValue(SERCOS_FUNCTIONGROUP_DIAGIN, data);                        

                    data = builder.CreateValueType(STRUCT_FUNCTIONGROUPIOMONITORING);
                    data.AddElementValue(SERCOS_PARAMETER_IDN_IN, "16#" + functionGroup.IoMonitoring.EIDN_IN.Bin.ToString("x"));
                    data.AddElementValue(SERCOS_PARAMETER_IDN_OUT, "16#" + functionGroup.IoMonitoring.EIDN_OUT.Bin.ToString("x"));
                    data.AddElementValue(SERCOS_FUNCTIONGROUPIOMONITORING_CONFIGURABLEASCONTAINER, functionGroup.IoMonitoring.bConfigurableOutsideContainer.ToString());
                    fg.AddElementValue(SERCOS_FUNCTIONGROUP_IOMONITORING, data);                        
                    
                    IBuilderParameter2 addFGext = (IBuilderParameter2)parametersection.AddParameter(Sercos3Constants.FUNCTIONGROUPSTARTIDEXTENDED  + m + 1, STRUCT_EXTENDED_FUNCTIONGROUP , FGname, fg);

                    
                    addFGext.SetAttributeOfflineAccess(AccessRight.Read);
                    // The extended parameter is readable offline but downloaded only when the
                    // adaption option DownloadExtendedFunctionsGroup is set.
                    if (SercosIIIAdaption.DownloadExtendedFunctionsGroup)
                        addFGext.SetAttributeDownload(true);
                    else
                        addFGext.SetAttributeDownload(false);

                    // Hashtable.Add throws if the same function group item appears twice in the
                    // module's list.
                    customReplaceFG.Add(functionGroup, addFGext);
                }

                // The replace section is added only when some group contributed replace data. It
                // holds the count and EIDN array of replaced groups, then the count, EIDN array
                // and number array of replaced parameters.
                if (fgReplaceData.Count > 0)
                {
                    //Add the Replace parameter section
                    IBuilderStringRef nameReplace = builder.AddStringRef(Sercos3Constants.LANG_EN, "Replacedata", "Replace Data");
                    IBuilderParameterSection parametersectionReplace = connectorFG.AddParameterSection(nameReplace);

                    IBuilderStringRef nameNrFGs = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberReplacedFg", "Number of replaced function groups");
                    IBuilderValueType btvNrFGs = builder.CreateValueType(PREFIX_STD_DWORD);
                    btvNrFGs.SetDefaultValue(fgReplaceData.Count.ToString());
                    IBuilderParameter2 addNrFGs = (IBuilderParameter2)parametersectionReplace.AddParameter(Sercos3Constants.NUMBEROFREPLACEDFG, PREFIX_STD_DWORD, nameNrFGs, btvNrFGs);
                    addNrFGs.SetAttributeOfflineAccess(AccessRight.Read);
                    addNrFGs.SetAttributeDownload(true);

                    IBuilderStringRef nameReplaceFGs = builder.AddStringRef(Sercos3Constants.LANG_EN, "ReplacedFgEIDN", "Replaced function groups");
                    // The array bounds run from 0 to the count minus 1, so three entries give
                    // std:ARRAY [0..2] OF DWORD.
                    string strArrayReplaceFGs = string.Format("std:ARRAY [0..{0}] OF DWORD",
                            fgReplaceData.Count - 1);

                    IBuilderValueType btvReplaceFGs = builder.CreateValueType(strArrayReplaceFGs);

                    String replaceFGs = "[";
                    bool first = true;
                    foreach (uint eidn in fgReplaceData)
                    {
                        if (!first)
                            replaceFGs += ",";
                        // Each replaced EIDN is written in uppercase hex, comma-separated inside
                        // brackets, for example [16#1A,16#2B]; first suppresses the comma before
                        // the first entry.
                        replaceFGs += "16#" + eidn.ToString("X");
                        first = false;
                    }
                    replaceFGs += "]";
                    btvReplaceFGs.SetDefaultValue(replaceFGs);
                    IBuilderParameter2 addReplaceFGs = (IBuilderParameter2)parametersectionReplace.AddParameter(Sercos3Constants.REPLACEDFGEIDN, strArrayReplaceFGs, nameReplaceFGs, btvReplaceFGs);
                    addReplaceFGs.SetAttributeOfflineAccess(AccessRight.Read);
                    addReplaceFGs.SetAttributeDownload(true);

                    IBuilderStringRef nameNroFGParams = builder.AddStringRef(Sercos3Constants.LANG_EN, "NumberReplacedFGParam", "Number of replaced function group params");
                    IBuilderValueType btvNroFGParams = builder.CreateValueType(PREFIX_STD_DWORD);
                    btvNroFGParams.SetDefaultValue(fgReplaceParams.Count.ToString());
                    IBuilderParameter2 addNroFGParams = (IBuilderParameter2)parametersectionReplace.AddParameter(Sercos3Constants.NUMBEROFREPLACEDPARAM, PREFIX_STD_DWORD, nameNroFGParams, btvNroFGParams);
                    addNroFGParams.SetAttributeOfflineAccess(AccessRight.Read);
                    addNroFGParams.SetAttributeDownload(true);


                    //parameter array
                    IBuilderStringRef nameReplaceParam = builder.AddStringRef(Sercos3Constants.LANG_EN, "ReplacedParamFGEIDN", "Replaced function group params EIDN");
                    // The parameter EIDN array is sized by fgReplaceParams, not by fgReplaceData,
                    // and uses the same uppercase hex format.
                    string strArrayReplaceParam = string.Format("std:ARRAY [0..{0}] OF DWORD",
                                    fgReplaceParams.Count - 1);

                    String replaceFGsPara = "[";
                    first = true;
                    foreach (ReplaceFgParam eidn in fgReplaceParams)
                    {
                        if (!first)
                            replaceFGsPara += ",";
                        replaceFGsPara += "16#" + eidn.uiEidn.ToString("X");
                        first = false;
                    }
                    replaceFGsPara += "]";
                    btvReplaceFGs = builder.CreateValueType(strArrayReplaceParam);
                    btvReplaceFGs.SetDefaultValue(replaceFGsPara);
                    IBuilderParameter2 addReplaceParams = (IBuilderParameter2)parametersectionReplace.AddParameter(Sercos3Constants.REPLACEDFGPARAMEIDN, strArrayReplaceParam, nameReplaceParam, btvReplaceFGs);
                    addReplaceParams.SetAttributeOfflineAccess(AccessRight.Read);
                    addReplaceParams.SetAttributeDownload(true);

                    //number array
                    IBuilderStringRef nameReplaceNumbers = builder.AddStringRef(Sercos3Constants.LANG_EN, "ReplacedParamFG", "Replaced function group params");
                    string strArrayReplaceNumbers = string.Format("std:ARRAY [0..{0}] OF WORD",
                                    fgReplaceParams.Count - 1);

                    // The number array uses WORD elements and writes uiParam in decimal, in the
                    // same order as the parameter EIDN array just built.
                    String replaceFGNumbers = "[";
                    first = true;
                    foreach (ReplaceFgParam number in fgReplaceParams)
                    {
                        if (!first)
                            replaceFGNumbers += ",";
                        replaceFGNumbers += number.uiParam.ToString();
                        first = false;
                    }
                    replaceFGNumbers += "]";
                    btvReplaceFGs = builder.CreateValueType(strArrayReplaceNumbers);
                    btvReplaceFGs.SetDefaultValue(replaceFGNumbers);
                    IBuilderParameter2 addReplaceNumbers = (IBuilderParameter2)parametersectionReplace.AddParameter(Sercos3Constants.REPLACEDFGPARAM, strArrayReplaceNumbers, nameReplaceNumbers, btvReplaceFGs);
                    addReplaceNumbers.SetAttributeOfflineAccess(AccessRight.Read);
                    addReplaceNumbers.SetAttributeDownload(true);
                }

                // Both counters start at 0 for each module and are passed by reference to every
                // CreateInputOutputs call. Their values after the loop are written as the input
                // and output start address parameters.
                int inChannelAddressStart = 0;
                int outChannelAddressStart = 0;


                //Allow the io-monitoring of a channelgroup
                for (int m = 0; m < module.NbrOfFunctionGroups; m++)
                {
                    // This second pass over the same groups builds the channel sections. It relies
                    // on the customReplaceFG map filled in the first pass.
                    FunctionGroupItem functionGroup = (FunctionGroupItem)module._FunctionsGroups[m];
                    //Look if the extended set fast sercos channels is available
                    EIDN modulFastFunctionEidn = new EIDN();
                    modulFastFunctionEidn.Bin = functionGroup.EIDN.Bin;
                    // The lookup EIDN copies the group's EIDN and sets uiSE to 2. Phase 2
                    // parameters are compared with it through CompareWithoutSI.
                    modulFastFunctionEidn.uiSE = 2;

                    bool localIoMonitoring = false;
                    // The four disable flags start true and are cleared only by a matching phase 2
                    // parameter. Without one, all four stay true and local IO monitoring stays
                    // off.
                    bool disableInput = true;
                    bool disableDiagIn = true;
                    bool disableDiagOut = true;
                    bool disableOutput = true;

                    //Check if the flags included and if the phase two parameter allow the flat
                    for (int i = 0; i < module._ParamsPhase2.Count; i++)
                    {
                        IDNITEM param = module._ParamsPhase2[i] as IDNITEM;
                        if (param.EIDN.CompareWithoutSI(modulFastFunctionEidn))
                        {
                            // The default text of the matching parameter is converted to bytes
                            // using its size. A null or empty result stops the search and leaves
                            // all flags at their start values.
                            byte[] bvals = SercosPropritaryParameterSet.ConvertStringToArray(param.stDefault, param.ulSize);
                            if (bvals == null || bvals.Length == 0)
                            {
                                //Something wrong ignor all values
                                break;
                            }

                            //Only part of the flags defined use this settings
                            if ((bvals[0] & 1) != 0)
                                disableOutput = false;
                            // Only the first byte counts. Bit 0 clears disableOutput, bit 1 clears
                            // disableInput, bit 2 turns on local IO monitoring, bit 3 clears
                            // disableDiagOut and bit 4 clears disableDiagIn. A first byte of 0x07
                            // has the first three effects and leaves both diagnosis flags true.
                            if ((bvals[0] & 2) != 0)
                                disableInput = false;
                            if ((bvals[0] & 4) != 0)
                                localIoMonitoring = true;
                            if ((bvals[0] & 8) != 0)
                                disableDiagOut = false;
                            if ((bvals[0] & 16) == 0)
                                break;
                            disableDiagIn = false;
                            break;
                        }
                    }


                    // The section key concatenates module and group index with no separator, so
                    // module 0 group 3 gives FunctionGroupSection03.
                    IBuilderStringRef bsrFG = builder.AddStringRef(Sercos3Constants.LANG_EN, "FunctionGroupSection" + n.ToString() + m.ToString(), functionGroup.stName);
                    IBuilderParameterSection parametersectionFGSet = connectorFG.AddParameterSection(bsrFG);
                    string channelName = functionGroup.stName;

                    // Channels are created in the order DiagIn, DiagOut, PDIn, PDOut. Inputs
                    // receive the input counter and outputs the output counter. For process data,
                    // the final argument is true only when the ConfigFG disable bit is clear and
                    // the phase 2 flags left the matching disable flag true.
                    CreateInputOutputs(builder, parametersectionFGSet, connectorFG, functionGroup.DiagIn, n, m, ref inChannelAddressStart, "DiagIn", strings.RealtimeDiagIn, ChannelType.Input, disableDiagIn);
                    CreateInputOutputs(builder, parametersectionFGSet, connectorFG, functionGroup.DiagOut, n, m, ref outChannelAddressStart, "DiagOut", strings.RealtimeDiagOut, ChannelType.Output, disableDiagOut);
                    CreateInputOutputs(builder, parametersectionFGSet, connectorFG, functionGroup.PDIn, n, m, ref inChannelAddressStart, "Input", channelName, ChannelType.Input, (functionGroup.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0 && disableInput);
                    CreateInputOutputs(builder, parametersectionFGSet, connectorFG, functionGroup.PDOut, n, m, ref outChannelAddressStart, "Output", channelName, ChannelType.Output, (functionGroup.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0 && disableOutput);

                    
                    
                    // Local IO monitoring adds monitoring channels in chunks of up to 8, each with
                    // channel number 1. For 20 input channels, the loop creates widths 8, 8 and 4.
                    if (localIoMonitoring)
                    {
                        if ((functionGroup.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0 && disableInput)
                        {
                            for (int i = functionGroup.PDIn.uiChannelNbr; i > 0; i -= 8)
                            {
                                FunctionGroupData iodata = new FunctionGroupData();
                                iodata.uiChannelWidth = (ushort)(i > 8 ? 8 : i);
                                iodata.uiChannelNbr = 1;

                                CreateInputOutputs(builder, parametersectionFGSet, connectorFG, iodata, n, m, ref inChannelAddressStart, strings.RealtimeIoMonitoring, strings.RealtimeIoMonitoring, ChannelType.Input, true);
                            }
                        }
                        // Monitoring for outputs uses the same chunking, and its channels are
                        // created as input channels on the input address counter.
                        if ((functionGroup.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0 && disableOutput)
                        {
                            for (int i = functionGroup.PDOut.uiChannelNbr; i > 0; i -= 8)
                            {
                                FunctionGroupData iodata = new FunctionGroupData();
                                iodata.uiChannelWidth = (ushort)(i > 8 ? 8 : i);
                                iodata.uiChannelNbr = 1;
                                CreateInputOutputs(builder, parametersectionFGSet, connectorFG, iodata, n, m, ref inChannelAddressStart, strings.RealtimeIoMonitoring, strings.RealtimeIoMonitoring, ChannelType.Input, true);
                            }
                        }
                    }
                    
                    //Add custom parameters the function groups,
                    if (customReplaceFG.Contains(functionGroup))
                    {
                        // The custom XML is a FunctionGroupData element filled by
                        // AddCustomFunctionGroupData for PDIn, PDOut, DiagIn and DiagOut, in that
                        // order.
                        IBuilderParameter2 omf = customReplaceFG[functionGroup] as IBuilderParameter2;
                        if (omf != null)
                        {
                            StringWriter customWriter = new StringWriter();
                            XmlTextWriter customxmlWriter = new XmlTextWriter(customWriter);
                            customxmlWriter.WriteStartElement("FunctionGroupData");

                            AddCustomFunctionGroupData(customxmlWriter, functionGroup.PDIn, SERCOS_FUNCTIONGROUP_PDIN);
                            AddCustomFunctionGroupData(customxmlWriter, functionGroup.PDOut, SERCOS_FUNCTIONGROUP_PDOUT);
                            AddCustomFunctionGroupData(customxmlWriter, functionGroup.DiagIn, SERCOS_FUNCTIONGROUP_DIAGIN);
                            AddCustomFunctionGroupData(customxmlWriter, functionGroup.DiagOut, SERCOS_FUNCTIONGROUP_DIAGOUT);

                            customxmlWriter.WriteEndElement();
                            // Closing the XmlTextWriter flushes its output into the StringWriter,
                            // so the text is complete before ToString reads it.
                            customxmlWriter.Close();
                            // The text is parsed again into an XmlDocument because AddCustomType
                            // takes an element; the document root is passed.
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(customWriter.ToString());
                            omf.AddCustomType(doc.DocumentElement);
                        }
                    }
                }

                // The in/out section publishes the final input and output counters as the input
                // and output start address parameters. Both are read-only offline and downloaded.
                IBuilderParameterSection parametersectionIo = connectorFG.AddParameterSection(nameInOutChannelSection);
                IBuilderValueType btvNumbersOfOutput = builder.CreateValueType(PREFIX_STD_DWORD);
                btvNumbersOfOutput.SetDefaultValue(inChannelAddressStart.ToString());
                IBuilderParameter2 addNumbersInput = (IBuilderParameter2)parametersectionIo.AddParameter(Sercos3Constants.INPUTSTARTADDRESS, PREFIX_STD_DWORD, nameNumberInputs, btvNumbersOfOutput);
                addNumbersInput.SetAttributeOfflineAccess(AccessRight.Read);
                addNumbersInput.SetAttributeDownload(true);
                addNumbersInput.SetAttributeFunctional(false);
                addNumbersInput.SetDescription(nameNumberInputs);


                btvNumbersOfOutput = builder.CreateValueType(PREFIX_STD_DWORD);
                btvNumbersOfOutput.SetDefaultValue(outChannelAddressStart.ToString());
                IBuilderParameter2 addNumbersOutput = (IBuilderParameter2)parametersectionIo.AddParameter(Sercos3Constants.OUTPUTSTARTADDRESS, PREFIX_STD_DWORD, nameNumberOutputs, btvNumbersOfOutput);
                addNumbersOutput.SetAttributeOfflineAccess(AccessRight.Read);
                addNumbersOutput.SetAttributeDownload(true);
                addNumbersOutput.SetAttributeFunctional(false);
                addNumbersOutput.SetDescription(nameNumberOutputs);



                //create the parameters
                AddParametersSlaveOrModule(builder, connectorFG, module);

                // Only a slave module has its own module device info here, so only it gets the
                // shared XML file ref.
                if (dev.bIsSlave)
                {
                    devInfoModule.AddFileRef(Sercos3Constants.FILEKEY_COMMON_XML, xmlFileRef);
                }
            }

            // BuildDeviceDescription writes everything registered on the builder into the stream.
            // An exception thrown earlier, such as for a fixed or used slot that is not allowed,
            // means this write never happens.
            builder.BuildDeviceDescription(stream);
        }
    }
}
