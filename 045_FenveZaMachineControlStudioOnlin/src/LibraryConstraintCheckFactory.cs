using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectInfoObject;
using FenveZa.ElreVia.Comms.Firmware;
using FenveZa.ElreVia.Device;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Identifiers;
using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace FenveZa.MachineControlStudio.OnlineRuleService
{
    /// <summary>
    /// Factory that creates rules to check that library constraints are met by the online system
    /// </summary>
    [TypeGuid("2B83DC55-38C7-4306-ADEE-FB84F1D75B89")]
    internal class LibraryConstraintCheckFactory : IOnlineRuleFactory
    {
        /// <summary>
        /// Single metadata entry for the one application rule this factory can produce.
        /// </summary>
        private static readonly RuleMetadata[] _appRules = new RuleMetadata[] { LibraryConstraintRule.RuleId };

        /// <summary>
        /// Singleton instance of the library constraint rule used to enforce the existence of those constraints.
        /// </summary>
        private static readonly LibraryConstraintRule _singletonRule = new LibraryConstraintRule();


        /// <summary>
        /// Gets the collection of available rules
        /// </summary>
        public IEnumerable<RuleMetadata> AvailableRules
        {
            get { return _appRules; }
        }

        /// <summary>
        /// Gets the application pre download rules.
        /// </summary>
        /// <param name="application">The application.</param>
        public IEnumerable<IOnlineAppRule> GetApplicationPreDownloadRules(IApplicationObject application)
        {
            var constraints = GetLibraryConstraints(application, true);
            // Scans with firstOnly so that one constrained library is enough to attach the rule;
            // the full scan happens later in PerformCheck.
            return (constraints != null && constraints.Count > 0) ? new IOnlineAppRule[] { _singletonRule } : null;
        }

        /// <summary>
        /// Gets the device pre download rules; none are defined by this factory.
        /// </summary>
        /// <param name="device">device we are rendering rules for</param>
        /// <returns>Collection of device rules that apply to device</returns>
        public IEnumerable<IOnlineDeviceRule> GetDevicePreDownloadRules(IDeviceObject device)
        {
            // Returns an empty array, not null, because this factory has no device rules.
            return new IOnlineDeviceRule[0];
        }

        /// <summary>
        /// Gets the managed library manager singleton instance
        /// </summary>
        private static IManagedLibraryManager ManagedLibraryManager
        {
            get
            {
                // A fresh instance is requested from the component manager on every access.
                return ComponentManager.Singleton.CreateInstance<IManagedLibraryManager>(ObjectGuids.Elrevia.ManagedLibraryManager);
            }
        }

        /// <summary>
        /// Gets an instance of the firmware helper.
        /// </summary>
        private static ICTFirmwareHelper FirmwareHelper
        {
            get
            {
                // Resolved on each access, so every firmware check asks the component manager
                // again.
                return ComponentManager.Singleton.CreateInstance<ICTFirmwareHelper>(ObjectGuids.Mcs.FirmwareHelper);
            }
        }

        /// <summary>
        /// Builds a string from a device identification that will be used as a match on project info items.
        /// </summary>
        /// <param name="deviceId">Device info object that will produce the string.</param>
        /// <returns>Device identification string, or empty string when no device is present.</returns>
        private static string MakeDeviceKey(IDeviceIdentification deviceId)
        {
            // Yields the device type in decimal followed by the id, e.g. type 4096 and id "1.0"
            // give "4096-1.0"; a null device gives an empty key.
            return (deviceId == null) ? string.Empty : string.Format("{0:D}-{1}", deviceId.Type, deviceId.Id);
        }

        /// <summary>
        /// Builds a list of key-value rule pairs that make up a library's constraint specification, and packages them
        /// up with the source library items that specified them.
        /// </summary>
        /// <param name="app">The application object to look for library constraints in.</param>
        /// <param name="firstOnly">Indicates that only the first constraint set found should be returned.</param>
        /// <returns>Collection of 2-tuples that include the library and its constraint requirement string (could be empty).</returns>
        /// <remarks>
        /// This list is not unique, and should be refined such that only the most constrained rules are evaluated.
        /// </remarks>
        private static IList<Tuple<ILibManItem, string>> GetLibraryConstraints(_3S.ElreVia.ApplicationObject.IApplicationObject app, bool firstOnly)
        {
            // An application with no device above it produces an empty key, which leads to an
            // empty result list.
            string key = MakeDeviceKey(app.FindObjectAbove<IDeviceObject>()?.DeviceIdentification);
            List<Tuple<ILibManItem, string>> requirements = new List<Tuple<ILibManItem, string>>();
            if (!string.IsNullOrWhiteSpace(key))
            {
                IManagedLibraryManager manager = ManagedLibraryManager;
                ILibManObject libMgr = app.FindObjectBelow<ILibManObject>();
                if (libMgr != null)
                {
                    // Placeholders are resolved to their effective library; plain libraries are
                    // looked up by name in the managed library manager.
                    foreach (ILibManItem item in libMgr.GetAllLibraries(true))
                    {
                        IProjectInfoObject projInfo = null;
                        try
                        {
                            // placeholders or libraries?
                            if (item is IPlaceholderLibManItem)
                            {
                                projInfo = (item as IPlaceholderLibManItem).EffectiveResolution?.ProjectInfo;
                            }
                            else
                            {
                                IManagedLibrary lib = manager.FindLibrary(item.Name);
                                if (lib != null)
                                {
                                    projInfo = lib.ProjectInfo;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A library that fails to resolve is only traced and skipped, so one
                            // bad reference does not abort the scan.
                            System.Diagnostics.Trace.WriteLine(ex.Message);
                        }

                        // The project info entry under the device key holds the constraint string;
                        // libraries without it impose nothing.
                        var rules = projInfo?.GetValue(key);
                        if (rules != null)
                        {
                            requirements.Add(new Tuple<ILibManItem, string>(item, rules.ToString()));
                            if (firstOnly)
                            {
                                // Stops after the first library with an entry when only presence
                                // matters.
                                break;
                            }
                        }
                    }
                }
            }
            // May contain several entries for the same requirement; PerformCheck keeps the
            // strictest.
            return requirements;
        }

        /// <summary>
        /// Creates a constraint instance (if possible) from a key/value pair retrieved from a project info object.
        /// </summary>
        /// <param name="name">Requirement name (e.g. MinFW).</param>
        /// <param name="value">Rule specification.</param>
        /// <param name="source">Source library instance (used for displaying warnings if the constraint is violated).</param>
        /// <param name="check">Reference variable for receiving a valid constraint check instance.</param>
        /// <returns>True if a constraint was created, false otherwise.</returns>
        private static bool TryParseConstarint(string name, string value, ILibManItem source, out Constraint check)
        {
            check = null;
            if (!string.IsNullOrWhiteSpace(name))
            {
                // Requirement names are matched case-insensitively; unknown names are ignored
                // rather than rejected.
                switch (name.ToUpperInvariant())
                {
                    case "MINFW":
                        // Throws ArgumentException when the value is not a valid version, and that
                        // exception is not caught here.
                        check = new MinimumFirmwareConstraint(source, value);
                        break;
                    case "PLCOPENMINDRIVEDB":
                        check = new PlcOpenParentDatabaseVersionConstraint(source, value);
                        break;
                    default:
                        // no match
                        break;
                }
            }

            // True only for a recognised name; an invalid version never gets here because the
            // constructor throws.
            return (check != null);
        }

        /// <summary>
        /// When the key-value pair represents a known library constraint, this will parse and create a constraint
        /// object. That object will be evaluated to ensure the application meets the constraint requirement.
        /// </summary>
        private abstract class Constraint : IComparable<Constraint>
        {
            /// <summary>
            /// Object representing the library that this constraint was found
            /// </summary>
            private ILibManItem _sourceLibrary;

            /// <summary>
            /// When overridden; produces a human-readable constraint string that describes the constraint for end-users.
            /// </summary>
            public abstract string DisplayRequirement { get; }

            /// <summary>
            /// When overridden; performs a constraint check to indicate whether the application meets the constraint.
            /// </summary>
            /// <param name="context">Context containing application and device being evaluated.</param>
            /// <returns>True when constraint is met, false otherwise.</returns>
            public abstract bool CheckConstraint(ConstraintContext context);

            /// <summary>
            /// When overridden; compares this constraint with another constraint instance.
            /// </summary>
            /// <param name="rhs">Other constraint instance to compare to.</param>
            /// <returns>Standard comparison value, where this instance is sorted before or after another.</returns>
            public abstract int CompareTo(Constraint rhs);

            /// <summary>
            /// Constructs a constraint instance with its source library location.
            /// </summary>
            /// <param name="sourceLibrary">Library source this instance was created from.</param>
            public Constraint(ILibManItem sourceLibrary)
            {
                _sourceLibrary = sourceLibrary;
            }

            /// <summary>
            /// Gets the library item that the constraint key-value pair came from.
            /// </summary>
            public ILibManItem SourceLibrary { get { return _sourceLibrary; } }

            /// <summary>
            /// Performs a comparison on the (sorted) types (alphabetical sorting) of this instance with another. Values returned follow the standard
            /// comparison convention.
            /// </summary>
            /// <param name="rhs">Other constraint instance to compared against.</param>
            /// <returns>Standard comparison value, where this instance is sorted before or after another.</returns>
            protected int CompareTypes(Constraint rhs)
            {
                // Orders constraints of different kinds by class name so CompareTo can downcast
                // safely when the names match.
                return GetType().Name.CompareTo(rhs.GetType().Name);
            }
        }

        /// <summary>
        /// Constraint implementation that enforces a minimum firmware requirement.
        /// </summary>
        private class MinimumFirmwareConstraint : Constraint
        {
            /// <summary>
            /// Required version number of firmware.
            /// </summary>
            private Version _minimumVersion;

            /// <summary>
            /// Creates a minimum firmware constraint.
            /// </summary>
            /// <param name="sourceLibrary">Library containing the constraint (used for creating warnings).</param>
            /// <param name="version">Version of target device in the form Major.Minor.</param>
            /// <exception cref="ArgumentException">Thrown when specified version is invalid.</exception>
            public MinimumFirmwareConstraint(ILibManItem sourceLibrary, string version) : base(sourceLibrary)
            {
                // Version.TryParse needs at least Major.Minor; a single number such as "2" fails
                // and throws.
                if (!Version.TryParse(version, out _minimumVersion))
                {
                    throw new ArgumentException(string.Format("'{0}' is not a valid version firmware specification.", version));
                }
            }

            /// <summary>
            /// Gets a human-readable requirement for the minimum firmware version.
            /// </summary>
            public override string DisplayRequirement
            {
                get { return string.Format("device firmware version >= {0}", _minimumVersion); }
            }

            /// <summary>
            /// Performs a check against the specified application to determine whether it meets the minimum firmware constraint.
            /// </summary>
            /// <param name="context">Context containing object to investigate (e.g. the application and its device).</param>
            /// <returns>True when the application device meets the minimum firmware requirement, false otherwise.</returns>
            public override bool CheckConstraint(ConstraintContext context)
            {
                var firmwareVersion = FirmwareHelper.QueryConnectedFirmwareVersion(context.ApplicationDevice);
                // Unknown firmware counts as a failure, so an unreadable device never passes.
                return (firmwareVersion != null) ? (firmwareVersion.Version >= _minimumVersion) : false;
            }

            /// <summary>
            /// Compares this constraint with another. 
            /// </summary>
            /// <param name="rhs">Other constraint instance to compare.</param>
            /// <returns>Standard comparison value.</returns>
            public override int CompareTo(Constraint rhs)
            {
                // Compare the versions only when the other constraint is the same kind; the cast
                // relies on that.
                int result = CompareTypes(rhs);
                if (result == 0)
                {
                    result = _minimumVersion.CompareTo(((MinimumFirmwareConstraint)rhs)._minimumVersion);
                }
                return result;
            }
        }

        private class PlcOpenParentDatabaseVersionConstraint : Constraint
        {
            /// <summary>
            /// Minimum required database version
            /// </summary>
            private Version _minimumDatabaseVersion;

            /// <summary>
            /// Creates a minimum database version constraint.
            /// </summary>
            /// <param name="sourceLibrary">Library containing the constraint (used for creating warnings).</param>
            /// <param name="version">Version of target device in the form Major.Minor.</param>
            /// <exception cref="ArgumentException">Thrown when specified version is invalid.</exception>
            public PlcOpenParentDatabaseVersionConstraint(ILibManItem sourceLibrary, string version) : base(sourceLibrary)
            {
                if (!Version.TryParse(version, out _minimumDatabaseVersion))
                {
                    throw new ArgumentException(string.Format("'{0}' is not a valid database version.", version));
                }
            }

            /// <summary>
            /// Gets a human readable requirement for the database version.
            /// </summary>
            public override string DisplayRequirement
            {
                get
                {
                    Version fwVersion;
                    // Shows the firmware version the user would recognise when a mapping exists,
                    // e.g. database 34.0 shows as firmware 1.19; otherwise the raw database
                    // version.
                    return (DatabaseToFirmwareVersion(_minimumDatabaseVersion, out fwVersion)) ? 
                        string.Format("parent drive firmware version >= {0}", fwVersion) : 
                        string.Format("parent drive database version >= {0}", _minimumDatabaseVersion);
                }
            }

            /// <summary>
            /// Performs a check against the specified application to determine whether its parent drive meets the minimum database constraint.
            /// </summary>
            /// <param name="context">Context containing object to investigate (e.g. the application and its device).</param>
            /// <returns>True when the parent drive meets the minimum database requirement, false otherwise.</returns>
            public override bool CheckConstraint(ConstraintContext context)
            {
                // Without a parent device there is nothing to check against, so the constraint
                // fails.
                if (context.ParentDevice == null)
                {
                    return false;
                }
                else if (HasDriveAxis(context.ApplicationDevice))
                {
                    Version currentDb;
                    // The parameter's decimal value is read as a version string, e.g. 34.2 gives
                    // "34.2" and Version 34.2; a whole number such as 34 does not parse, so the
                    // check fails.
                    return Version.TryParse(context.ApplicationEnvironment
                        .GetParameterValue(0, 11, 70)
                        .DecimalValue.ToString(CultureInfo.InvariantCulture), out currentDb) && 
                        _minimumDatabaseVersion <= currentDb;
                }
                else
                {
                    // An application with no PLCopen drive axis is not bound by this constraint.
                    return true;
                }
            }

            /// <summary>
            /// Compares against with another constraint instance.
            /// </summary>
            /// <param name="rhs">Other constraint to compare.</param>
            /// <returns>Standard comparison value.</returns>
            public override int CompareTo(Constraint rhs)
            {
                int result = CompareTypes(rhs);
                if (result == 0)
                {
                    result = _minimumDatabaseVersion.CompareTo(((PlcOpenParentDatabaseVersionConstraint)rhs)._minimumDatabaseVersion);
                }
                return result;
            }

            /// <summary>
            /// Maps a database version to a particular firmware version.
            /// </summary>
            /// <param name="dbVersion">Database version to look up.</param>
            /// <param name="fwVersion">Reference variable for receiving associatd firmware version (if any).</param>
            /// <returns>True when a firmware version was found, false otherwise.</returns>
            private static bool DatabaseToFirmwareVersion(Version dbVersion, out Version fwVersion)
            {
                fwVersion = null;

                // Only database 34.0 has a known firmware equivalent, 1.19; every other version
                // returns false.
                if (dbVersion == new Version(34, 0))
                {
                    fwVersion = new Version(1, 19);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Determines whether an application is talking to a PLCopen drive via its drive axis connector.
            /// </summary>
            /// <param name="device">Device in the application node path attached to the application.</param>
            /// <returns>True when a PLCopen axis is found, false otherwise.</returns>
            private static bool HasDriveAxis(IDeviceObject device)
            {
                if (device != null)
                {
                    // Only the first connector with the PLCopen axis-pool interface is examined;
                    // later ones are ignored.
                    foreach (var conn in device.FindAllObjectsBelow<IExplicitConnector>())
                    {
                        if (conn.Interface == ConnectorIdentifiers.PLCopen_AxisPool)
                        {
                            // The axis counts only when a device of type 45000 sits below that
                            // connector.
                            return conn.FindAllObjectsBelow<IDeviceObject>().Any((e) => (e.DeviceIdentification.Type == 45000));
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Rule that requires a constraint be met, when defined by one or more imported libraries.
        /// </summary>
        private class LibraryConstraintRule : IOnlineAppRule
        {
            /// <summary>
            /// Static instance that defines metadata to attach to this rule type.
            /// </summary>
            public static readonly RuleMetadata RuleId = new RuleMetadata(new Guid("9C6631D8-BD1A-44D8-816F-8814FE00EB22"),
                RuleType.Library, "Library Constraints");

            /// <summary>
            /// Gets the rule metadata.
            /// </summary>
            public RuleMetadata Metadata { get { return RuleId; } }

            /// <summary>
            /// Executes a command that will modify online data related to library constraints. No supported at this time.
            /// </summary>
            /// <param name="commandEnvironment">Online application environment containing the application and source device.</param>
            /// <param name="commandId">Command identifier to execute.</param>
            /// <exception cref="NotSupportedException">Automatic mitigation is not supported for mismatched constraints.</exception>
            public void ExecuteMitigationCommand(IAppCommandEnvironment commandEnvionment, Guid commandId)
            {
                // Always throws; constraint failures need a firmware or project change from the
                // user.
                throw new NotSupportedException("There is no automatic mitigation for a library constraint failure.");
            }

            /// <summary>
            /// Checks libraries for constraints. When met, will pass, otherwise will indicate errors with a brief description
            /// of unmet constraints.
            /// </summary>
            /// <param name="checkEnvironment">Application environment instance containing appplication source device and library collection.</param>
            /// <returns>Pass when all constraints are met, fail otherwise with a message on unmet constraints.</returns>
            public Result PerformCheck(IAppCheckingEnvironment checkEnvironment)
            {
                // Collects every library, not just the first, so each constraint can be reduced to
                // its strictest value.
                var requirements = GetLibraryConstraints(checkEnvironment.Application, false);
                Dictionary<string, Constraint> constraints = new Dictionary<string, Constraint>();

                foreach (var libraryReq in requirements)
                {
                    // A constraint string is a list of key=value pairs separated by semicolons,
                    // e.g. "MinFW=1.19;PlcOpenMinDriveDb=34.0".
                    string[] kvps = libraryReq.Item2.Split(';');
                    foreach (string kvp in kvps)
                    {
                        string key, value;
                        if (TrySplitPair(kvp, out key, out value))
                        {
                            Constraint check;
                            if (TryParseConstarint(key, value, libraryReq.Item1, out check))
                            {
                                // Upper-cases the key so differently cased copies of the same
                                // requirement merge into one dictionary entry.
                                key = key.ToUpperInvariant();    // in the off-chance that some implementation fails to agree on this. 
                                Constraint lastCheck;
                                if (constraints.TryGetValue(key, out lastCheck))
                                {
                                    // Keeps the higher minimum; e.g. MinFW 1.10 from one library
                                    // and 1.19 from another leaves 1.19, attributed to the second
                                    // library.
                                    if (lastCheck.CompareTo(check) < 0)
                                    {
                                        // replace comparison result with greater constraint version
                                        constraints[key] = check;
                                    }
                                }
                                else
                                {
                                    constraints.Add(key, check);
                                }
                            }
                        }
                    }
                }

                ConstraintContext context = new ConstraintContext(checkEnvironment);
                StringBuilder errorMessage = new StringBuilder();
                bool failed = false;
                bool plcOpenDevice = false;
                // Every remaining constraint is checked, so the message lists all unmet
                // requirements, one per line.
                foreach (Constraint constraint in constraints.Values)
                {
                    if (!constraint.CheckConstraint(context))
                    {
                        if (errorMessage.Length > 0)
                        {
                            errorMessage.AppendLine();
                        }
                        errorMessage.AppendFormat("Library {0} requires {1}.", constraint.SourceLibrary.Name, constraint.DisplayRequirement);
                        failed = true;

                        // A failure from a library whose name contains "plcopenmotion" adds a help
                        // link to the result.
                        if (constraint.SourceLibrary.Name.ToLower().Contains("plcopenmotion"))
                        {
                            plcOpenDevice = true;
                        }
                    }
                }

                if (failed)
                {
                    if (plcOpenDevice)
                    {
                        return new Result(State.Fail, errorMessage.ToString(), "devices.chm::/supported_features.htm", "See the Device Features help topic for PLCopen support.");
                    }
                    else
                    {
                        return new Result(State.Fail, errorMessage.ToString());
                    }
                }
                else
                {
                    return new Result(State.Pass, "All library constraints were satisfied.");
                }
            }

            /// <summary>
            /// Splits a string with an equals sign into key and value strings.
            /// </summary>
            /// <param name="kvp">The combined pair to split.</param>
            /// <param name="key">Reference variable to hold the key.</param>
            /// <param name="value">Reference variable to hold the value.</param>
            /// <returns></returns>
            private static bool TrySplitPair(string kvp, out string key, out string value)
            {
                if (!string.IsNullOrWhiteSpace(kvp))
                {
                    // Splits at the first '=', so the value may itself contain '='; a missing key
                    // (index 0) or missing '=' is rejected.
                    int index = kvp.IndexOf('=');
                    if (index > 0)
                    {
                        key = kvp.Substring(0, index).Trim();
                        value = kvp.Substring(index + 1).Trim();
                        return true;
                    }
                }
                key = string.Empty;
                value = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Packages the online application and important global items into a single object for processing
        /// further library constraints (such as operable device address queries).
        /// </summary>
        private class ConstraintContext
        {
            /// <summary>
            /// Environment containing the running application
            /// </summary>
            private IAppCheckingEnvironment _appEnv;

            /// <summary>
            /// The device context above the application (typically a drive).
            /// </summary>
            private IDeviceObject _appDevice;

            /// <summary>
            /// The device context (if any) above the drive.
            /// </summary>
            private IDeviceObject _parentDevice;

            /// <summary>
            /// Initializes the context with an online application.
            /// </summary>
            /// <param name="appEnv">Context containing the online and project application.</param>
            public ConstraintContext(IAppCheckingEnvironment appEnv)
            {
                // Devices are looked up lazily, only when a constraint asks for them.
                _appEnv = appEnv;
            }

            /// <summary>
            /// Gets the application context.
            /// </summary>
            public IAppCheckingEnvironment ApplicationEnvironment { get { return _appEnv; } }

            /// <summary>
            /// Gets the device context above the online application.
            /// </summary>
            public IDeviceObject ApplicationDevice
            {
                get
                {
                    // Caches the lookup; a null result is not cached and is searched again on the
                    // next access.
                    if (_appDevice == null)
                    {
                        _appDevice = _appEnv.Application.FindObjectAbove<IDeviceObject>();
                    }
                    return _appDevice;
                }
            }

            /// <summary>
            /// Gets the device context above the drive that the application sits above (the parent).
            /// </summary>
            public IDeviceObject ParentDevice
            {
                get
                {
                    if (_parentDevice == null)
                    {
                        // The parent is the device above the application's device, so it stays
                        // null if the application has no device.
                        var above = ApplicationDevice;
                        if (above != null)
                        {
                            _parentDevice = above.FindObjectAbove<IDeviceObject>();
                        }
                    }
                    return _parentDevice;
                }
            }
        }
    }
}
