/*
 * Validates the J1939 configuration under each manager device listed in the J1939 manager buffer
 * and publishes what it finds as messages. PrecompileCheck calls Check, Check calls
 * GetJ1939ManagerErrors for each manager, and that calls CheckErrors. CheckErrors compares config
 * versions against the application library, finds enabled parameter groups sent twice with the
 * same PGN and destination on a local device, and finds address clashes among the manager's
 * children. Every finding is a J1939ErrorBase subclass carrying a project handle, an object GUID
 * and a compile flag, and that flag decides which findings also reach the language model provider.
 * Exceptions are swallowed, so a failing check gives fewer messages rather than an error.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.Util;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    public static class ConfigChecker
    {
        /// <summary>
        /// Replaces the J1939 category's messages with all current findings, but hands only those
        /// flagged as compile messages to the language model provider; clearing first keeps
        /// findings from an earlier run from piling up.
        /// </summary>
        public static void PrecompileCheck()
        {
            // Passing false checks every manager whether or not it is relevant for compile;
            // relevance then shows only in each error's CompileMessage flag.
            var errors = Check(false);
            var compileErrors = errors.FindAll(e => e.CompileMessage);

            APEnvironment.MessageStorage.ClearMessages(J1939MessageCategory.Instance);
            foreach (var message in errors)
            {
                APEnvironment.MessageStorage.AddMessage(J1939MessageCategory.Instance, message);
            }

            APEnvironment.J1939Singleton.LanguageModelProvider.UpdatePrecompileMessages(compileErrors);
        }

        /// <summary>
        /// Gathers errors from all managers in the buffer, using handle -1 when there is no primary
        /// project. Each manager's own failures are caught in GetJ1939ManagerErrors, so the catch
        /// here only fires on enumeration or relevance lookup, and then the errors gathered so far
        /// are returned.
        /// </summary>
        public static LList<IJ1939Error> Check(bool bOnlyCompileMessages)
        {
            var errors = new LList<IJ1939Error>();
            try
            {
                int nProjectHandle = -1;
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }

                // Because && binds tighter than ||, the condition below reads (relevant &&
                // onlyCompile) || !onlyCompile.
                foreach (var managerGuid in APEnvironment.J1939Singleton.J1939ManagerDeviceBuffer.DeviceGuids)
                {
                    //Only check devices which are compile relevant for the warning messages. For the other checks all devices need to be checked.
                    if (DeviceHelper.IsDeviceRelevantForCompile(nProjectHandle, managerGuid) && bOnlyCompileMessages || !bOnlyCompileMessages)
                    {
                        errors.AddRange(GetJ1939ManagerErrors(nProjectHandle, managerGuid));
                    }
                }
            }
            catch
            {

            }
            return errors;
        }

        /// <summary>
        /// Loads the manager's meta object for reading and runs CheckErrors on it, tagging errors
        /// with the manager's compile relevance; any exception gives an empty list for this
        /// manager, so one broken manager does not stop Check from visiting the rest.
        /// </summary>
        public static LList<IJ1939Error> GetJ1939ManagerErrors(int nProjectHandle, Guid managerGuid)
        {
            var errors = new LList<IJ1939Error>();
            try
            {
                var managerMeta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, managerGuid);
                var manager = managerMeta.GetDeviceObject();

                errors.AddRange(CheckErrors(managerMeta, DeviceHelper.IsDeviceRelevantForCompile(nProjectHandle, managerGuid)));
            }
            catch
            {

            }
            return errors;
        }

        private static LList<IJ1939Error> CheckErrors(_3S.ElreVia.Core.Objects.IMetaObject managerMeta, bool bCompileRelevant)
        {
            var errors = new LList<IJ1939Error>();
            var managerDevice = managerMeta.GetDeviceObject();
            var managerConnector = managerDevice.GetJ1939ManagerConnector();

            // The manager itself is version-checked, in addition to each child device in the loop
            // below.
            var configVersionError = CheckConfigVersion(managerDevice);
            if (configVersionError != null)
                errors.Add(configVersionError);

            var deviceInfos = APEnvironment.DeviceMgr.GetChildDevices(managerConnector);
            var addressIndex = new Dictionary<byte, List<IDeviceManagerInfo>>();
            foreach (var deviceInfo in deviceInfos)
            {
                // Rebuilt for every child, so duplicate parameter groups are found only within one
                // local device, never across devices; the key is the pair of PGN and destination
                // address.
                var channelIndex = new Dictionary<Tuple<uint, byte>, List<ConfigParameterGroup>>();
                if (deviceInfo.IsDevice)
                {
                    var device = deviceInfo.Object as IDeviceObject;
                    var connector = device.GetJ1939ECUConnector();

                    configVersionError = CheckConfigVersion(device);
                    if (configVersionError != null)
                        errors.Add(configVersionError);

                    var ecuModel = new ECUConfigModel();
                    ecuModel.LoadData(connector);

                    // Every child device, local or remote, is grouped by its configured address;
                    // the groups are judged after the loop, once all children are known.
                    if (!addressIndex.TryGetValue(ecuModel.byAddress, out var sameAddressIndex))
                    {
                        sameAddressIndex = new List<IDeviceManagerInfo>();
                        addressIndex.Add(ecuModel.byAddress, sameAddressIndex);
                    }
                    sameAddressIndex.Add(deviceInfo);

                    // Only local devices have their own transmitted parameter groups checked for
                    // duplicates.
                    if (ecuModel.bLocalDevice)
                    {
                        var pgHelper = new J1939PGConfigHelper(true);
                        pgHelper.LoadPGsFromConfig(connector);
                        foreach (var pg in pgHelper.PgList)
                        {
                            // Disabled groups never count as duplicates. Example: two enabled
                            // groups with PGN 61444 and destination 0xFF share a key and produce
                            // one DoublePGError listing both, while a third with destination 0x10
                            // lands in its own bucket.
                            if (!pg.bEnabled)
                                continue;
                            if (!channelIndex.TryGetValue(new Tuple<uint, byte>(pg.uiPGN, pg.TxSettings.byDestination),
                                out var pgsBySentPgn))
                            {
                                pgsBySentPgn = new List<ConfigParameterGroup>();
                                channelIndex.Add(new Tuple<uint, byte>(pg.uiPGN, pg.TxSettings.byDestination), pgsBySentPgn);
                            }
                            pgsBySentPgn.Add(pg);
                        }

                        foreach (var pgList in channelIndex.Values)
                        {
                            if (pgList.Count > 1)
                            {
                                // The error is tied to the child device's handle and GUID, not to
                                // the manager.
                                errors.Add(new DoublePGError(deviceInfo.ProjectHandle, deviceInfo.ObjectGuid, bCompileRelevant, pgList));
                            }
                        }
                    }
                }
            }
            foreach (var sameAddressEntry in addressIndex)
            {
                var sameAddresses = sameAddressEntry.Value;
                if (sameAddresses.Count > 1)
                {
                    //Local + Remote device with same address is allowed, but no duplicates on the bus
                    int nLocalDeviceCount = 0;
                    int nRemoteDeviceCount = 0;
                    foreach (var sameAddress in sameAddresses)
                    {
                        if ((sameAddress.Object as IDeviceObject).IsLocalDevice())
                            nLocalDeviceCount++;
                        else
                            nRemoteDeviceCount++;
                    }
                    // Exactly one local plus one remote passes; any other mix of two or more
                    // fails. Example: one local and one remote at 0x80 is allowed, but two
                    // remotes, or one local and two remotes, give one AddressConflictError on the
                    // first device of the group. Local or remote is taken from IsLocalDevice here,
                    // not from the ECU model read above.
                    if (nLocalDeviceCount != 1 || nRemoteDeviceCount != 1)
                    {
                        errors.Add(new AddressConflictError(sameAddresses[0].ProjectHandle, sameAddresses[0].ObjectGuid, sameAddressEntry.Key, bCompileRelevant, sameAddressEntry.Value));
                    }
                }
            }

            return errors;
        }

        private static ConfigVersionError CheckConfigVersion(IDeviceObject device)
        {
            ConfigVersionError configVersionError = null;
            var deviceConfigVersion = device.ReadConfigVersionParam();
            // The application is reached through the first connector as an IIoProvider; without
            // one, handle -1 and Guid.Empty go to the library lookup.
            var app = (device.Connectors[0] as IIoProvider)?.GetApplication();
            Version loadedLibConfigVersion = null;
            int appHandle = app?.ProjectHandle ?? -1;
            var libConfigVersion = app?.ObjectGuid ?? Guid.Empty;
            var libConfigVersionFromLib = LibraryHelper.GetLibConfigVersion(appHandle, libConfigVersion, out loadedLibConfigVersion);
            // Both sides default to the same version, so a device lacking the parameter compares
            // equal to a library lacking one.
            if (libConfigVersionFromLib == null) //No device param config version available -> Set 3.5.0.0 as before
            {
                libConfigVersionFromLib = new Version(3, 5, 0, 0);
            }
            if (deviceConfigVersion == null)
            {
                deviceConfigVersion = new Version(3, 5, 0, 0);
            }
            // Only a loaded library version triggers the comparison, so defaults alone never raise
            // an error; Version's != compares component values.
            if (loadedLibConfigVersion != null) //Device is connected to an application
            {
                if (libConfigVersionFromLib != deviceConfigVersion)
                {
                    configVersionError = new ConfigVersionError(appHandle, device.MetaObject.ObjectGuid, true, deviceConfigVersion, libConfigVersionFromLib);
                }
            }
            return configVersionError;
        }
    }

    internal class ConfigVersionError : J1939ErrorBase
    {
        private Version _deviceConfigVersion;
        private Version _libConfigVersion;
        public ConfigVersionError(int nProjectHandle, Guid objectGuid, bool bCompileMessage, Version deviceConfigVersion, Version libConfigVersion) : base(nProjectHandle, objectGuid, bCompileMessage)
        {
            _deviceConfigVersion = deviceConfigVersion;
            _libConfigVersion = libConfigVersion;
        }

        public override Severity Severity => Severity.Error;

        public override string Text
        {
            get
            {
                // The name stays empty when no stub is found, so the message still formats.
                var deviceDesc = APEnvironment.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, this.ObjectGuid);
                string stName = string.Empty;
                if (deviceDesc != null)
                {
                    stName = deviceDesc.Name;
                }
                if (_deviceConfigVersion < _libConfigVersion)
                    return string.Format(ErrorTexts.IncompatibleConfigVersionUpgradeDevice, stName, _deviceConfigVersion, _libConfigVersion);
                return string.Format(ErrorTexts.IncompatibleConfigVersionDowngradeDevice, stName, _deviceConfigVersion, _libConfigVersion);
            }
        }
    }

    /// <summary>
    /// Common base for J1939 findings: stores identity and compile flag, gives neutral defaults for
    /// the IMessage members, and builds the language model text from Text, Severity and Position.
    /// </summary>
    public abstract class J1939ErrorBase : IJ1939Error, IMessage4, IMessage3, IMessage2, IMessage
    {
        public J1939ErrorBase(int nProjectHandle, Guid objectGuid, bool bCompileMessage)
        {
            this.ProjectHandle = nProjectHandle;
            this.ObjectGuid = objectGuid;
            this.CompileMessage = bCompileMessage;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }

        public bool CompileMessage { get; }

        /// <summary>
        /// With a non-empty ObjectGuid, messageguid and position lines come first, then the message
        /// twice, once for precompile and once for compile display. Example: Severity.Error with
        /// Text "X" gives "{error 'X' show_precompile}" and "{error 'X' show_compile}", as doubled
        /// braces print literally; a severity outside the three cases gives an empty keyword.
        /// </summary>
        public string LanguageModel
        {
            get
            {
                string strText = Text;
                string sLanguageModel = string.Empty;
                string strIntType;

                switch (Severity)
                {
                    case Severity.Error:
                        strIntType = "error";
                        break;
                    case Severity.Warning:
                        strIntType = "warning";
                        break;
                    case Severity.Information:
                        strIntType = "info";
                        break;
                    default:
                        strIntType = string.Empty;
                        break;
                }

                if (ObjectGuid != Guid.Empty)
                {
                    sLanguageModel += string.Format("{{messageguid '{0}'}}\n", ObjectGuid);
                    sLanguageModel += string.Format("{{p {0} }}\n", this.Position);
                }

                // Text is spliced into the format string itself, while the severity keyword is
                // filled in through {0}; the compile line ends with \n\r.
                sLanguageModel += string.Format("{{{0} '" + strText + "' show_precompile}}\n", strIntType);
                sLanguageModel += string.Format("{{{0} '" + strText + "' show_compile}}\n\r", strIntType);

                return sLanguageModel;
            }
        }

        public abstract Severity Severity { get; }

        public abstract string Text { get; }

        public virtual long Position { get => 0; }

        public virtual short PositionOffset { get => 0; }

        public virtual short Length { get => 0; }

        public System.Drawing.Icon Icon { get => null; }

        public virtual uint? Number { get => null; }

        public virtual string Prefix { get => null; }

        public virtual MessageDetailsHandler DetailsHandler { get => null; }

        public virtual Object DetailsHandlerData { get => null; }

        public virtual System.Drawing.Color FontColor { get => System.Drawing.Color.Empty; }
    }

    /// <summary>
    /// AffectedDevices is the whole group of children sharing AffectedAddress, including the device
    /// the error is attached to.
    /// </summary>
    public class AddressConflictError : J1939ErrorBase
    {
        public AddressConflictError(int nProjectHandle, Guid objectGuid, byte byAffectedAddress, bool bCompileMessage, List<IDeviceManagerInfo> lAffectedDevices) : base(nProjectHandle, objectGuid, bCompileMessage)
        {
            AffectedAddress = byAffectedAddress;
            AffectedDevices = lAffectedDevices;
        }

        public byte AffectedAddress { get; }

        public List<IDeviceManagerInfo> AffectedDevices { get; }

        /// <summary>
        /// Joins names with ", " and leaves out the separator after the last list entry, found by
        /// reference comparison; entries whose object is not an IDeviceObject are skipped. Example:
        /// devices A and B give "A, B".
        /// </summary>
        public override string Text
        {
            get
            {
                string stNames = string.Empty;
                foreach (var device in this.AffectedDevices)
                {
                    if (device?.Object is IDeviceObject)
                    {
                        var deviceObj = device.Object as IDeviceObject;
                        stNames += deviceObj.MetaObject.Name;
                        if (device != this.AffectedDevices[this.AffectedDevices.Count - 1])
                        {
                            stNames += ", ";
                        }
                    }
                }

                return string.Format(ErrorTexts.DuplicateAddress, AffectedAddress, stNames);
            }
        }

        public override Severity Severity => Severity.Error;

        /// <summary>
        /// Ends up in the position line that LanguageModel writes for this error.
        /// </summary>
        public override long Position { get => MessagePositionHelper.EncodePosition(0, 0); }
    }

    [_3S.ElreVia.Core.Components.TypeGuidAttribute("{BF8C58A5-4C55-42DF-AEB8-C7B754E688C8}")]
    public class J1939MessageCategory : IMessageCategory
    {
        static J1939MessageCategory s_instance;

        /// <summary>
        /// Created on first access and reused afterwards, so ClearMessages and AddMessage in
        /// PrecompileCheck address the same category object.
        /// </summary>
        public static J1939MessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new J1939MessageCategory();
                }
                return s_instance;
            }
        }

        public string Text
        {
            get { return "J1939"; }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// DoublePG holds every enabled group sharing one PGN and destination key on a single local
    /// device.
    /// </summary>
    public class DoublePGError : J1939ErrorBase
    {
        public DoublePGError(int nProjectHandle, Guid objectGuid, bool bCompileMessage, List<ConfigParameterGroup> lDoublePGs) : base(nProjectHandle, objectGuid, bCompileMessage)
        {
            DoublePG = lDoublePGs;
        }

        public List<ConfigParameterGroup> DoublePG { get; }

        public override string Text
        {
            get
            {
                var deviceDesc = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
                string stName = string.Empty;
                if (deviceDesc != null)
                {
                    stName = deviceDesc.Name;
                }
                // The first entry's PGN stands for the whole list, since CheckErrors groups it by
                // PGN.
                return string.Format(ErrorTexts.MultiplePGNDefinition, stName, DoublePG[0].uiPGN);
            }
        }

        public override Severity Severity => Severity.Error;

        /// <summary>
        /// Encodes 1,0 where AddressConflictError encodes 0,0.
        /// </summary>
        public override long Position { get => MessagePositionHelper.EncodePosition(1, 0); }
    }
}
