// using _3S.ElreVia.Core.Diagnostics; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;
using System;
using Core = _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary>
    /// Stores the local target settings.
    /// </summary>
    [_3S.ElreVia.Core.Components.TypeGuid("{616F164D-BCD9-424B-BE4C-C142D203B7C4}")]
    class LocalTargetSettings : Core.TargetSettings.ITargetSettingsUser
    {
        /// <summary>
        /// The provider.
        /// </summary>
        private readonly Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider;

        /// <summary>
        /// Constructor for the target settings user.
        /// </summary>
        public LocalTargetSettings()
            : this(APEnvironment.TargetSettingsProvider)
        {
        }

        /// <summary>
        /// Constructor for the target settings user.
        /// </summary>
        public LocalTargetSettings(Core.TargetSettings.ITargetSettingsProvider targetSettingsProvider)
        {
            // Each property below asks this provider on every access and caches nothing, so a
            // change to a setting is seen on the next read.
            TargetSettingsProvider = targetSettingsProvider;
        }

        /// <summary>
        /// Retrieves the motorola byte order setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting MotorolaByteOrder { get { return TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_MOTOROLABYTEORDER); } }
        /// <summary>
        /// Retrieves the floating point unit setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting FloatingPointUnit { get { return TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_FPU); } }
        /// <summary>
        /// Retrieves the c calling convention setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting CCallingConvention { get { return TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_C_CALLING_CONVENTION); } }
        /// <summary>
        /// Retrieves the atomic read write 64 setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting AtomicReadWrite64 { get { return TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_ATOMIC_READ_WRITE_64BIT); } }
        /// <summary>
        /// Retrieves the C-Emulation-Stackframe setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting CEStackframe { get { return TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_CESTACKFRAME); } }
        /// <summary>
        /// Retrieves the stack alignment setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting StackAlignment { get { return TargetSettingsProvider.GetSetting("memory-layout\\stack-alignment"); } }
        /// <summary>
        /// Retrieves the reserved registers setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting ReservedRegisters { get { return TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_RESERVED_REGISTERS); } }
        /// <summary>
        /// Retrieves the load store register exclusive setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting LoadStoreRegisterExclusive { get { return TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_LOAD_STORE_REGISTER_EXCLUSIVE); } }
        /// <summary>
        /// Retrieves the generate DIV setting
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting GenerateDIV { get { return TargetSettingsProvider.GetSetting(Core.LanguageModel.CGConstants.TRG_GENERATE_DIV); } }
    }

    /// <summary>
    /// Provides the TargetSettings of the built-in code generator CodeARM...
    /// </summary>
    [_3S.ElreVia.Core.Components.TypeGuid("{90176A58-F1F7-4810-91A5-A8F3D2A2373D}")]
    [_3S.ElreVia.Core.Components.SystemInterface("PELTELOR.ElreVia.CodeARM.TargetSettings.ITargetSettingsProvider")]
    public class CodeARMTargetSettingsProvider : _3S.ElreVia.Core.Components.ISystemInstanceRequiresInitialization
    {
       
        #region Fields / Constructors

        /// <summary>
        /// The target settings manager
        /// </summary>
        private Core.TargetSettings.ITargetSettingsManager2 TargetSettingsMgr;

        /// <summary>
        /// Holds only the settings this provider registers itself, keyed by their path; the lookups
        /// in LocalTargetSettings go through the shared provider instead.
        /// </summary>
        private LDictionary<string, Core.TargetSettings.IRegisteredTargetSetting> TargetSettings { get; } = new LDictionary<string, Core.TargetSettings.IRegisteredTargetSetting>();

        /// <summary>
        /// Default-Constructor required for co
        /// </summary>
        public CodeARMTargetSettingsProvider()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeARMTargetSettingsProvider"/> class.
        /// </summary>
        /// <param name="targetSettingsMgr">The target settings MGR.</param>
        public CodeARMTargetSettingsProvider(Core.TargetSettings.ITargetSettingsManager2 targetSettingsMgr)
        {
            // Passing a manager here skips the environment lookup in
            // OnAllSystemInstancesAvailable, which lets callers supply their own manager.
            TargetSettingsMgr = targetSettingsMgr;
        }

        #endregion

        /// <summary>
        /// Called after all systeminstances are available.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // The parameterless constructor leaves the manager null; it is resolved from the
            // environment only here, after every system instance exists, because it may not be
            // available at construction time.
            if (TargetSettingsMgr == null)
                TargetSettingsMgr = APEnvironment.TargetSettingsMgr;

            // Registration depends on the manager being set just above, so this call must come
            // after the null check.
            RegisterLocalSettings();
        }

        /// <summary>
        /// Registers the local settings.
        /// </summary>
        private void RegisterLocalSettings()
        {
            // The clang switch is registered with a default of false, so the code generator reads
            // it as off until a target overrides it.
            AddSetting(TargetSettingsMgr.RegisterSetting(@"codegenerator\clang", false, "For internal use only.", string.Empty, null, null));
        }

        /// <summary>
        /// Adds a setting to the TargetSettings list.
        /// </summary>
        /// <param name="setting">The setting.</param>
        private void AddSetting(Core.TargetSettings.IRegisteredTargetSetting setting)
        {
            // Dictionary keys are setting paths, so registering the same path twice throws on Add;
            // RegisterLocalSettings must therefore run at most once per instance.
            TargetSettings.Add(setting.Path, setting);
        }

        #region Settings
        /// <summary>
        /// Retrieves the clang setting.
        /// </summary>
        internal Core.TargetSettings.IRegisteredTargetSetting Clang { get { return TargetSettings[@"codegenerator\clang"]; } }
        #endregion
    }

    /// <summary>
    /// Names the three floating point register operand positions, with values 0 to 2 in that order.
    /// </summary>
    public enum FPURegister
    {
        Fd = 0,
        Fn = 1,
        Fm = 2,
    }

    /// <summary>
    /// Backed by a byte; None (0) means no floating point unit is present.
    /// </summary>
    public enum FPUType : byte
    {
        None = 0, Single = 1, Double = 2
    }

    /// <summary>
    /// Backed by a byte; Unknown is 0, so an uninitialized value reads as Unknown.
    /// </summary>
    internal enum StringEntryType : byte
    {
        Unknown = 0,
        Comment = 1,
        Error = 2,
    }
}
