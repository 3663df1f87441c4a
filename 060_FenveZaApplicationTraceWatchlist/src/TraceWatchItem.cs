/*
 * Wraps one watch-list expression for live monitoring. The constructor normalizes the expression,
 * adding the active application's prefix when only the prefixed form validates. It then picks a
 * display converter and takes the monitoring interval from the online device, or 200 ms when none
 * is available. Setting Expression clears the cached variable references and recomputes the
 * converter and application prefix; VarRef and OnlineVarRef are rebuilt lazily on first use.
 * GetValue maps the online reference's state to raw, error or empty value data, and
 * ApplicationPrefixItem carries the application name shown beside an expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Online;
using FenveZa.ElreVia.DralaTia;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Application.TraceWatchlist
{
    /// <summary>
    /// Each instance owns its own converter set and caches, so items never share reference state
    /// with one another.
    /// </summary>
    public class TraceWatchItem
    {
        #region Fields
        /// <summary>
        /// The binary, decimal and hexadecimal converters are created once per item; _converter
        /// always points at one of them or at null before they exist.
        /// </summary>
        private IConverterToIEC _binaryConverter;
        private IConverterToIEC _converter;
        private IConverterToIEC _decimalConverter;
        /// <summary>
        /// Holds the expression with its recognized application prefix removed, or the full
        /// expression when no prefix matched.
        /// </summary>
        private string _displayExpression;
        private string _expression;
        private IConverterToIEC _hexadecimalConverter;
        private string _instancePath;
        private bool _invalidExpression;
        /// <summary>
        /// Stored in TimeSpan ticks of 100 ns, so the 200 ms default becomes 2,000,000 ticks.
        /// </summary>
        private long _monitoringIntervalTicks;
        private IOnlineVarRef _onlineVarRef;
        private ApplicationPrefixItem _prefixItem;
        private IVarRef _varRef;
        private int DefaultMonitoringInterval = 200;
        #endregion

        #region Construction
        public TraceWatchItem(string instancePath, string expression)
        {
            if (expression == null) { throw new ArgumentNullException("expression"); }

            // The converters must exist before Expression is assigned below, because its setter
            // asks GetConverter for one of these fields and would otherwise get null.
            _binaryConverter = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Binary);
            _decimalConverter = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
            _hexadecimalConverter = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

            _instancePath = instancePath;
            
            // The prefixed form replaces the input only if it validates; otherwise the original
            // invalid text is kept, and every later VarRef access throws for it.
            if (!LanguageModelHelper.IsValidExpression(expression))
            {
                // Maybe application name is missing, try with active application.
                string expressionWithPrefix = LanguageModelHelper.GetExpressionWithActiveApplicationPrefix(expression);
                if (LanguageModelHelper.IsValidExpression(expressionWithPrefix)) { expression = expressionWithPrefix; }
            }

            // Assigned through the property so the converter, prefix item and cache resets all
            // happen.
            Expression = expression;

            // GuidApplication is parsed from the expression, so this lookup only works after
            // Expression has been set.
            IOnlineApplication onlineApplication = GetOnlineApplication();
            IOnlineDevice15 onlineDevice15 = null;
            if (onlineApplication != null)
            {
                // Read the monitoring interval from the device.
                onlineDevice15 = onlineApplication.OnlineDevice as IOnlineDevice15;
            }

            // Either case means the device cannot supply an interval, whether no application is
            // online or the device lacks IOnlineDevice15.
            if (onlineApplication == null || onlineDevice15 == null)
            {
                // Assign the default interval if the device is offline or doesn't support the monitoring interval.
                _monitoringIntervalTicks = TimeSpan.FromMilliseconds(DefaultMonitoringInterval).Ticks;
            }
            else
            {
                _monitoringIntervalTicks = onlineDevice15.MonitoringIntervalTicks;
            }
        }
        #endregion

        #region Properties
        private bool IsValidExpression
        {
            get { return LanguageModelHelper.IsValidExpression(_expression); }
        }

        /// <summary>
        /// Parsed from the current expression on every access rather than cached, so it follows
        /// each Expression change.
        /// </summary>
        internal Guid GuidApplication
        {
            get
            {
                return LanguageModelHelper.GetApplicationIdFromExpression(_expression);
            }
        }

        internal long MonitoringIntervalTicks
        {
            get
            {
                return _monitoringIntervalTicks;
            }
        }

        /// <summary>
        /// Created on first access. The Changed event is raised at once so listeners refresh with
        /// the new reference; a later Expression change clears the cache and the next access builds
        /// and subscribes a fresh one.
        /// </summary>
        internal IOnlineVarRef OnlineVarRef
        {
            get
            {
                if (_onlineVarRef == null)
                {
                    _onlineVarRef = LanguageModelHelper.GetOnlineVarRef(VarRef);
                    _onlineVarRef.Changed += OnOnlineVarRefChanged;
                    OnOnlineVarRefChanged(_onlineVarRef);
                }
                return _onlineVarRef;
            }
        }

        /// <summary>
        /// Validity is checked before the cache, so an invalid expression throws on every access
        /// and nothing is cached for it.
        /// </summary>
        internal IVarRef VarRef
        {
            get
            {
                if (!IsValidExpression)
                {
                    throw new InvalidVarRefException(Properties.Resources.Monitoring_InvalidExpression);
                }

                return _varRef ?? (_varRef = LanguageModelHelper.GetVarRef(_expression, GuidApplication));
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Write-only. Replaces any converter chosen from a displaymode attribute with the
        /// requested global mode, then raises Changed so the value is redrawn in the new format.
        /// </summary>
        public DisplayMode DisplayMode
        {
            set
            {
                _converter = GetConverter(value);
                OnOnlineVarRefChanged(null);
            }
        }

        public string Expression
        {
            get
            { return _expression; }
            set
            {
                _expression = value;

                _displayExpression = value;
                _varRef = null;
                _onlineVarRef = null;
                // Starts from the user's global display mode; for a non-empty expression, a
                // declared attribute may override it below.
                _converter = GetConverter(OptionsHelper.DisplayMode);

                // An empty expression skips the variable and prefix lookups, and _prefixItem keeps
                // whatever it held before, null on a new item.
                if (_expression != string.Empty)
                {
                    // This touches VarRef, which throws for an invalid expression;
                    // GetEffectiveConverter catches that and keeps the global converter.
                    _converter = GetEffectiveConverter(_converter);
                    // Passing true means an expression with no recognized prefix gets the default
                    // prefix rather than the active application's name.
                    _prefixItem = CreateAppPrefixItem(_expression, true, out _displayExpression);
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                return _expression.Trim().Length == 0;
            }
        }

        public bool IsValid
        {
            get { return !_invalidExpression; }
        }

        public ApplicationPrefixItem PrefixItem
        {
            get { return _prefixItem; }
            set { _prefixItem = value; }
        }

        /// <summary>
        /// Any failure, such as an invalid expression or an unresolved type, is reported as
        /// None_Invalid instead of throwing.
        /// </summary>
        public TypeClass Type
        {
            get
            {
                try
                {
                    return VarRef.WatchExpression.Type.Class;
                }
                catch
                {
                    return TypeClass.None_Invalid;
                }
            }
        }
        #endregion

        #region Events
        public event EventHandler Changed;
        #endregion

        #region Private Methods

        /// <summary>
        /// Picks the prefix to show and strips it from the display text. Example: active
        /// application App under root object PLC gives activeApp "PLC.App", and expression
        /// "PLC.App.Main.x" yields display "Main.x" with prefix "PLC.App". With no active
        /// application, activeApp stays empty.
        /// </summary>
        private ApplicationPrefixItem CreateAppPrefixItem(string expression, bool ignoreActiveApp, out string displayExpression)
        {
            // Create PrefixItems: Remove active app name from expression.
            displayExpression = expression;
            string activeApp = string.Empty;
            if (SystemInstances.Engine.Projects.PrimaryProject != null
                    && SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication != Guid.Empty
                    && SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication))
            {
                _3S.ElreVia.Core.Objects.IMetaObjectStub app = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication);
                activeApp = app.Name;
                // Climbs the parent chain to the topmost object, whose name is then put in front
                // of the application's own name.
                while (app.ParentObjectGuid != Guid.Empty)
                {
                    app = SystemInstances.ObjectMgr.GetMetaObjectStub(app.ProjectHandle, app.ParentObjectGuid);
                }
                activeApp = app.Name + "." + activeApp;
            }
            // An empty expression gets the active application prefix, or the resource default when
            // activeApp is empty.
            if (string.IsNullOrEmpty(expression))
            {
                return new ApplicationPrefixItem(activeApp);
            }

            if (expression.StartsWith(activeApp + "."))
            {
                displayExpression = expression.Replace(activeApp + ".", string.Empty);
                return new ApplicationPrefixItem(activeApp);
            }

            // Prefixes are tried in list order and the first one the expression starts with wins;
            // the loop returns on that match.
            IList<string> applicationPrefixesFromDevicesInWachlist = HelperMethods.LookForAllDeviceAppPrefixes();

            if (applicationPrefixesFromDevicesInWachlist != null && applicationPrefixesFromDevicesInWachlist.Count > 0)
            {
                foreach (string prefix in applicationPrefixesFromDevicesInWachlist.Where(s => { return expression.StartsWith(s + "."); }))
                {
                    displayExpression = expression.Replace(prefix + ".", string.Empty);
                    return new ApplicationPrefixItem(prefix);
                }
            }
            if (!ignoreActiveApp && !string.IsNullOrEmpty(activeApp))
            {
                return new ApplicationPrefixItem(activeApp);
            }

            // By default use RESOURCE name
            return new ApplicationPrefixItem(string.Empty);
        }

        /// <summary>
        /// Any mode other than Binary or Hexadecimal, including unknown values, falls back to
        /// decimal.
        /// </summary>
        private IConverterToIEC GetConverter(DisplayMode displayMode)
        {
            switch (displayMode)
            {
                case DisplayMode.Binary:
                    return _binaryConverter;

                case DisplayMode.Hexadecimal:
                    return _hexadecimalConverter;

                default:
                    return _decimalConverter;
            }
        }

        /// <summary>
        /// Looks for a displaymode attribute, first on the variable's declaration and then on its
        /// user-defined struct type. The match is case-insensitive: "HEX" becomes "hex" and selects
        /// the hexadecimal converter. An unrecognized value such as "octal", a missing attribute,
        /// or a null at any lookup step keeps globalConverter.
        /// </summary>
        private IConverterToIEC GetEffectiveConverter(IConverterToIEC globalConverter)
        {
            try
            {
                if (VarRef != null)
                {
                    var expression = VarRef.WatchExpression as IExpression3;
                    if (expression == null) { return globalConverter; }

                    var context = SystemInstances.LanguageModelMgr.GetCompileContext(VarRef.ApplicationGuid);
                    if (context == null) { return globalConverter; }

                    // The variable is resolved in the global scope of its application's compile
                    // context.
                    var scope = context.CreateGlobalIScope();
                    if (scope == null) { return globalConverter; }

                    IVariable variable = expression.GetVariable(scope);
                    if (variable == null) { return globalConverter; }

                    // check for a direct attribute on the variable declaration
                    string displayModeString = variable.GetAttributeValue("displaymode");

                    // if no variable attribute, check for an attribute on its user-defined type
                    if (displayModeString == null && variable.OriginalType != null && variable.OriginalType.Class == TypeClass.Userdef)
                    {
                        var userdefType = variable.OriginalType as IUserdefType;
                        if (userdefType != null)
                        {
                            // Only struct signatures are consulted; other user-defined types leave
                            // the mode unset.
                            var signature = scope[userdefType.SignatureId];
                            if (signature != null && signature.GetFlag(SignatureFlag.Struct))
                            {
                                displayModeString = signature.GetAttributeValue("displaymode");
                            }
                        }
                    }

                    // if we've found a display mode attribute, use the corresponding conversion option
                    if (displayModeString != null)
                    {
                        switch (displayModeString.ToLowerInvariant()) // invariant is safe here, there is no culture dependence in "bin", "dec", "hex"
                        {
                            case "bin":
                            case "binary":
                                return _binaryConverter;
                            case "dec":
                            case "decimal":
                                return _decimalConverter;
                            case "hex":
                            case "hexadecimal":
                                return _hexadecimalConverter;
                        }
                    }
                }

                return globalConverter;
            }
            catch
            {
                // something went wrong in adjusting the converter; return the global converter.
                return globalConverter;
            }
        }

        private IOnlineApplication GetOnlineApplication()
        {
            return SystemInstances.OnlineMgr.GetApplication(GuidApplication);
        }

        /// <summary>
        /// The argument is ignored; Changed is raised with the item as sender and null arguments.
        /// </summary>
        private void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            if (Changed != null)
            {
                Changed(this, null);
            }
        }

        #endregion Private Methods

        #region Internal Members
        /// <summary>
        /// Empty expressions and references whose state is RefNotFound both yield EmptyValueData.
        /// Ok yields the converted raw value, and every other state yields an error text. Reading
        /// OnlineVarRef here may create the reference and raise Changed.
        /// </summary>
        internal ValueDataBase GetValue()
        {
            try
            {
                // IsEmpty is checked first, so an empty expression never creates an online
                // reference.
                if (!IsEmpty && OnlineVarRef.State != VarRefState.RefNotFound)
                {
                    if (OnlineVarRef.State == VarRefState.Ok)
                    {
                        object rawValue = OnlineVarRef.Value;
                        ICompiledType compiledType = VarRef.WatchExpression.Type;
                        // An alias is unwrapped before a reference, so an alias of a reference
                        // resolves to the referenced type, while a reference to an alias stays an
                        // alias.
                        if (compiledType.Class == TypeClass.Alias)
                        {
                            compiledType = compiledType.BaseType;
                        }

                        if (compiledType.Class == TypeClass.Reference)
                        {
                            compiledType = compiledType.DeRefType;
                        }

                        if (rawValue is string)
                        {
                            // Carriage return and line feed are written as the IEC string escapes
                            // $R and $N so the value stays on one line.
                            rawValue = rawValue.ToString().Replace("\r", "$R").Replace("\n", "$N");
                        }

                        // The NoRead flag and the forced state are passed along so the value data
                        // can show them.
                        return new RawValueData(this, compiledType.Class, rawValue, _converter, VarRef.GetFlag(VarRefFlag.NoRead), OnlineVarRef.Forced);
                    }
                    else if (OnlineVarRef.State == VarRefState.NotLoggedIn)
                    {
                        //Translated expression is empty if device is not logged in. So show the original expression.
                        return new ErrorValueData(this, Properties.Resources.MonitoringNotLoggedIn);
                    }
                    else if (OnlineVarRef.State == VarRefState.NoApplication)
                    {
                        // Special handling to compensate for a strange and *probably* undocumented behavior
                        // in the OnlineVarRef class:  https://forge.elrevia.com/forge/talk/ElreVia3/thread/f07a6a0c1f/
                        // Basically, when the target has been connected, and the project is closed, the watchlist still has
                        // this instance open.  We capture that condition and modify the message "Not logged in" have already 
                        // disconnected.
                        if (_instancePath == string.Empty && !GuidApplication.Equals(Guid.Empty)
                                && SystemInstances.Engine.Projects.PrimaryProject != null
                                && SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, GuidApplication))
                        {
                            // Knowing the active instance is only necessary for determining the message in this case.
                            IOnlineApplication application = GetOnlineApplication();
                            // Only an application that exists and is logged out gets the
                            // not-logged-in message; otherwise the reference's own state message
                            // is used.
                            if ((application != null) && (application.IsLoggedIn == false))
                            {
                                return new ErrorValueData(this, Properties.Resources.MonitoringNotLoggedIn);
                            }
                        }

                        return new ErrorValueData(this, OnlineVarRef.GetStateMessage());
                    }
                    else
                    {
                        return new ErrorValueData(this, OnlineVarRef.GetStateMessage());
                    }
                }

                return new EmptyValueData(this);
            }
            catch (InvalidOperationException e)
            {
                // LanguageModelHelper.GetOnlineVarRef throws it, if the device is disconnected after the pre-check requiring that it is connected.
                // WatchItem.OnlineVarRef throws it, if someone deletes the online application (ReloadApplication command)
                // --> treat like disconnected device and return empty value
                return new EmptyValueData(this);
            }
            catch (Exception e)
            {
                // Any other failure is shown in place of the value as its exception message.
                return new ErrorValueData(this, e.Message);
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds the prefix text shown with an expression; empty or null input leaves the resource
    /// default in place.
    /// </summary>
    public class ApplicationPrefixItem
    {
        #region Fields
        private string _applicationPrefix = Properties.Resources.DefaultApplicationPrefix;
        #endregion

        #region Construction
        public ApplicationPrefixItem(string applicationPrefix)
        {
            if (!string.IsNullOrEmpty(applicationPrefix))
            {
                _applicationPrefix = applicationPrefix;
            }
        }
        #endregion

        #region Public Properties
        public string ApplicationPrefix
        {
            get { return _applicationPrefix; }
            // The setter accepts any value. ToString replaces null with the default, but an empty
            // string is shown as empty.
            set { _applicationPrefix = value; }
        }

        public override string ToString()
        {
            return _applicationPrefix ?? Properties.Resources.DefaultApplicationPrefix;
        }
        #endregion
    }
}
