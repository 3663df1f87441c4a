using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// The state of the code generator.
    /// </summary>
    public enum AutoCodeGeneratorState
    {
        /// <summary>
        /// The code generator is uninitialized.
        /// </summary>
        Uninitialized,

        /// <summary>
        /// The code generator is successfully initialized.
        /// </summary>
        Initialized,

        /// <summary>
        /// The code generator is incorrectly  initialized.
        /// </summary>
        InitializeError,

        // The names the AutoCode manager (018) gives the same states.
        Uninitialised = Uninitialized,
        Ready = Initialized,
        Error = InitializeError,
    }

    /// <summary>
    /// How many parameters of a host section are selected. Subset means the per-parameter choices
    /// in SubsetSelection apply.
    /// </summary>
    public enum HostParameterSelection
    {
        All,
        Subset,
        None,
        // The names the PLCopen axis clone (034) uses: the whole section, a part of it.
        Full = All,
        Part = Subset,
        // The names the PLCopen axis general page (034) uses for the sections the user ticked (all of one, a part of one).
        Axis = All,
        Settings = Subset,
    }

    public interface IHostParameterSection
    {
        ParameterCategory Category { get; }
        string Name { get; }
        HostParameterSelection Selection { get; set; }
        /// <summary>
        /// Keyed by a parameter identifier with a selected flag per entry; the setter allows the
        /// whole dictionary to be replaced, including with null.
        /// </summary>
        Dictionary<long, bool> SubsetSelection { get; set; }
    }

    #region Factories

    /// <summary>
    /// Defines an interface for a set of factories that can be used to create various auto code objects.
    /// </summary>
    public interface IAutoCodeFactories
    {
        #region IAutoCodeObject

        /// <summary>
        /// Creates a IMonitoredObject.
        /// </summary>
        /// <param name="objectId"> The unique object ID associated with the monitored object.</param>
        /// <param name="parentDepth">The number of parent levels to monitor. 0, 1 or infinity (-1).</param>
        /// <param name="childDepth">The number of child levels to monitor. 0, 1 or infinity (-1).</param>
        IMonitoredObject CreateMonitoredObject(Guid objectId, int parentDepth, int childDepth);

        #endregion

        #region IRequiredObject

        /// <summary>
        /// Creates a IRequiredCodeObject.
        /// </summary>
        /// <param name="uniqueId">A GUID identifying the required object.</param>
        /// <param name="type">The type of required object.</param>
        /// <param name="name">The required name of the object.</param>
        /// <param name="autoName">If true, the name may be changed by the user. If false, the the name is fixed.</param>
        IRequiredCodeObject CreateRequiredCodeObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName);

        /// <summary>
        /// Creates a IRequiredLibraryCallNgaObject.
        /// </summary>
        /// <param name="uniqueId">A GUID identifying the required object.</param>
        /// <param name="libraryCallName">The required name of the library call.</param>
        /// <param name="taskName">The required name of the IEC task. If not empty, the call is created in this task.</param>
        /// <param name="taskPosition">Specifies the position in the task. If taskName is empty, the call is inserted in the first or last task in the application IL code.</param>
        /// <param name="taskInterval">Specifies the task interval. Used only in the last task in the IL code. </param>
        IRequiredLibraryCallNgaObject CreateRequiredLibraryCallNgaObject(Guid uniqueId, string libraryCallName, string taskName, TaskPosition taskPosition, uint taskInterval);

        /// <summary>
        /// Creates a IRequiredLibraryCallNgaObject.
        /// </summary>
        /// <param name="uniqueId">A GUID identifying the required object.</param>
        /// <param name="libraryCallName">The required name of the library call.</param>
        /// <param name="taskName">The required name of the IEC task. If not empty, the call is created in this task.</param>
        /// <param name="taskPosition">Specifies the position in the task. If taskName is empty, the call is inserted in the first or last task in the application IL code.</param>
        /// <param name="taskInterval">Specifies the task interval. Used only in the last task in the IL code. </param>
        /// <param name="requiredMethod"> Delegate function to determine if the object should be created. True means create, false means delete.</param>
        IRequiredLibraryCallNgaObject CreateRequiredLibraryCallNgaObject(Guid uniqueId, string libraryCallName, string taskName, TaskPosition taskPosition, uint taskInterval, Func<bool> requiredMethod);

        /// <summary>
        /// Creates a IRequiredLibraryCallObject.
        /// </summary>
        /// <param name="uniqueId">A GUID identifying the required object.</param>
        /// <param name="libraryCallName">The required name of the library call.</param>
        /// <param name="taskName">The required name of the IEC task. If not empty, the call is created in this task.</param>
        /// <param name="taskPosition">Specifies the position in the task. If taskName is empty, the call is inserted in the first or last task in the application IL code.</param>
        IRequiredLibraryCallObject CreateRequiredLibraryCallObject(Guid uniqueId, string libraryCallName, string taskName, TaskPosition taskPosition);

        /// <summary>
        /// Creates a IRequiredParameterAccessCodeObject.
        /// </summary>
        /// <param name="uniqueId">A GUID identifying the required object.</param>
        /// <param name="name">The required name of the object.</param>
        /// <param name="autoName">If true, the name may be changed by the user. If false, the the name is fixed.</param>
        /// <param name="hidden">Declare the object as hidden. Hidden objects are not shown in document view in Online mode.</param>
        IRequiredParameterAccessCodeObject CreateRequiredParameterAccessCodeObject(Guid uniqueId, string name, bool autoName, bool hidden);

        /// <summary>
        /// Creates a IRequiredScheduledCodeNgaObject. Treated as a GVL object.
        /// </summary>
        /// <param name="uniqueId">A GUID identifying the required object.</param>
        /// <param name="type">The type of required object.</param>
        /// <param name="name">The required name of the object.</param>
        /// <param name="autoName">If true, the name may be changed by the user. If false, the the name is fixed.</param>
        /// <param name="taskName">The required name of the IEC task. If not empty, the call is created in this task.</param>
        /// <param name="taskPosition">Specifies the position in the task. If taskName is empty, the call is inserted in the first or last task in the application IL code.</param>
        /// <param name="taskInterval">taskInterval Specifies the task interval. Used only in the last task in the IL code. </param>
        IRequiredScheduledCodeNgaObject CreateRequiredScheduledCodeNgaObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition, uint taskInterval = 0);

        /// <summary>
        /// Creates a IRequiredScheduledCodeNgaObject. Treated as a GVL object.
        /// </summary>
        /// <param name="uniqueId">A GUID identifying the required object.</param>
        /// <param name="type">The type of required object.</param>
        /// <param name="name">The required name of the object.</param>
        /// <param name="autoName">If true, the name may be changed by the user. If false, the the name is fixed.</param>
        /// <param name="taskName">The required name of the IEC task. If not empty, the call is created in this task.</param>
        /// <param name="taskPosition">Specifies the position in the task. If taskName is empty, the call is inserted in the first or last task in the application IL code.</param>
        /// <param name="taskInterval">taskInterval Specifies the task interval. Used only in the last task in the IL code. </param>
        /// <param name="requiredMethod">Delegate function to determine if the object should be created. True means create, false means delete.</param>
        IRequiredScheduledCodeNgaObject CreateRequiredScheduledCodeNgaObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition, uint taskInterval, Func<bool> requiredMethod);

        /// <summary>
        /// Creates a IRequiredScheduledCodeObject.
        /// </summary>
        /// <param name="uniqueId">A GUID identifying the required object.</param>
        /// <param name="type">The type of required object.</param>
        /// <param name="name">The required name of the object.</param>
        /// <param name="autoName">If true, the name may be changed by the user. If false, the the name is fixed.</param>
        /// <param name="taskName">The required name of the IEC task. If not empty, the call is created in this task.</param>
        /// <param name="taskPosition">Specifies the position in the task. If taskName is empty, the call is inserted in the first or last task in the application IL code.</param>
        IRequiredScheduledCodeObject CreateRequiredScheduledCodeObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition);

        #endregion

        #region Globals Config file

        /// <summary>
        /// Creates an IGlobalsConfigEntry object.
        /// </summary>
        /// <param name="objectId">The GUID that will uniquely identify the variable in the application. Used for matching project variable names with app variable names.</param>
        /// <param name="name">The name of the variable in the project. This is the full path name from the application. If a Method name will be prepended, add it in this field as well.</param>
        /// <param name="type">The string representation of the type of the variable in the project. Examples include: BOOL, REAL, SINT, etc. Any struct types used in the project should be added to the globals config file.</param>
        /// <param name="hidden">True means the variable should not be shown in the Variables tab of the device editor in online mode.</param>
        IGlobalsConfigEntry CreateGlobalsConfigEntry(Guid objectId, string name, string type, bool hidden);

        /// <summary>
        /// Creates an IGlobalsConfigEntry object.
        /// </summary>
        /// <param name="objectId">The GUID that will uniquely identify the variable in the application. Used for matching project variable names with app variable names.</param>
        /// <param name="name">The name of the variable in the project. This is the full path name from the application. If a Method name will be prepended, add it in this field as well.</param>
        /// <param name="type">The string representation of the type of the variable in the project. Examples include: BOOL, REAL, SINT, etc. Any struct types used in the project should be added to the globals config file.</param>
        /// <param name="hidden">True means the variable should not be shown in the Variables tab of the device editor in online mode.</param>
        /// /// <param name="value">A string representation of the value of the variable. Use primitive value and not a variable name of expression.</param>
        IGlobalsConfigEntry CreateGlobalsConfigEntry(Guid objectId, string name, string type, bool hidden, string value);

        /// <summary>
        /// Creates an IGlobalsConfigEntry object.
        /// </summary>
        /// <param name="objectId">The GUID that will uniquely identify the variable in the application. Used for matching project variable names with app variable names.</param>
        /// <param name="name">The name of the variable in the project. This is the full path name from the application. If a Method name will be prepended, add it in this field as well.</param>
        /// <param name="type">The string representation of the type of the variable in the project. Examples include: BOOL, REAL, SINT, etc. Any struct types used in the project should be added to the globals config file.</param>
        /// <param name="hidden">True means the variable should not be shown in the Variables tab of the device editor in online mode.</param>
        /// /// <param name="value">A string representation of the value of the variable. Use primitive value and not a variable name of expression.</param>
        /// <param name="nameAppend">A string to append to the Name of the global variable to provide a unique project variable name. Similar to a device channel Suffix. String must be alphanumeric or _.</param>
        IGlobalsConfigEntry CreateGlobalsConfigEntry(Guid objectId, string name, string type, bool hidden, string value, string nameAppend);

        /// <summary>
        /// Creates an IGlobalsConfigMappingEntry object.
        /// </summary>
        /// <param name="objectId">The GUID that will uniquely identify the variable in the application. Used for matching project variable names with app variable names.</param>
        /// <param name="name">The name of the variable in the project. This is the full path name from the application. If a Method name will be prepended, add it in this field as well.</param>
        /// <param name="type">The string representation of the type of the variable in the project. Examples include: BOOL, REAL, SINT, etc. Any struct types used in the project should be added to the globals config file.</param>
        /// <param name="hidden">True means the variable should not be shown in the Variables tab of the device editor in online mode.</param>
        /// /// <param name="value">A string representation of the value of the variable. Use primitive value and not a variable name of expression.</param>
        /// <param name="comment">A comment that is assigned to the project variable.</param>
        IGlobalsConfigMappingEntry CreateGlobalsConfigMappingEntry(Guid objectId, string name, string type, bool hidden, string value, string comment);

        #endregion
    }

    /// <summary>
    /// Provides access to the auto code factories.
    /// </summary>
    public interface IAutoCodeManager
    {
        /// <summary>
        /// Entry point for creating monitored objects, required objects and globals config entries
        /// through one shared factory set.
        /// </summary>
        IAutoCodeFactories Factories { get; }
    }

    #endregion

    #region Misc.

    public enum IecDataType
    {
        /// <summary>
        /// Each member carries its IEC type name as a StringValue, so the text written to generated
        /// code comes from the attribute and not from the enum member name.
        /// </summary>
        [StringValue("BOOL")]
        BOOL,
        [StringValue("SINT")]
        SINT,
        [StringValue("USINT")]
        USINT,
        [StringValue("INT")]
        INT,
        [StringValue("UINT")]
        UINT,
        [StringValue("DINT")]
        DINT,
        [StringValue("UDINT")]
        UDINT,
        [StringValue("LREAL")]
        LREAL,
    }

    #endregion

    #region IAutoCodeGenerator...

    /// <summary>
    /// A generator adds code to one parent object. The core calls BeforeGenerate, then
    /// GenerateCode, then the globals config methods, then AfterGenerate, passing the same state
    /// object through all of them.
    /// </summary>
    public interface IAutoCodeGenerator : IDisposable
    {
        #region Properties

        /// <summary>
        /// Whether online change to the configuration is allowed.
        /// </summary>
        bool AllowOnlineChange
        {
            get;
        }

        /// <summary>
        /// The GUID of the parent object that owns the code generator.
        /// </summary>
        Guid ApplicationObjectId
        {
            get;
        }

        /// <summary>
        /// The GUID of the code generator adding functionality to the parent object.
        /// </summary>
        Guid CodeGeneratorId
        {
            get;
        }

        /// <summary>
        /// When false, the generator is expected to contribute nothing for its parent object.
        /// </summary>
        bool Enabled
        {
            get;
        }

        /// <summary>
        /// The main object whose changes trigger regeneration; the secondary objects are watched in
        /// addition to it.
        /// </summary>
        IMonitoredObject PrimaryMonitoredObject
        {
            get;
        }

        List<IMonitoredObject> SecondaryMonitoredObjects
        {
            get;
        }

        /// <summary>
        /// Each entry's Required delegate decides whether its object is created or deleted on
        /// generation.
        /// </summary>
        List<IRequiredObject> RequiredObjects { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Receives the object returned by BeforeGenerate, so anything set up there can be released
        /// here.
        /// </summary>
        void AfterGenerate(object generatorState);

        /// <summary>
        /// The returned value is opaque to the core and handed unchanged to the generation calls
        /// that follow.
        /// </summary>
        object BeforeGenerate();

        /// <summary>
        /// Part of Internal Code Generator Callback. Called by the core to generate the code for the parent object.
        /// </summary>
        bool GenerateCode(object generatorState, Dictionary<Guid, _3S.ElreVia.Core.Objects.IMetaObject> objects);

        /// <summary>
        /// Part of Internal Code Generator Callback. Called by the core to generate the code for the Globals Config file.
        /// Called after GenerateCode is called.
        /// </summary>
        /// <param name="generatorState">The objects that will generate globals config file entries.</param>
        List<IGlobalsConfigEntry> GenerateGlobalsConfigEntries(object generatorState);

        /// <summary>
        /// Part of Internal Code Generator Callback. Called by the core to generate the code for the Globals Config file.
        /// Called after GenerateCode is called.
        /// </summary>
        /// <param name="generatorState">The objects that will generate globals config file entries.</param>
        List<IGlobalsConfigMappingEntry> GenerateGlobalsConfigMappingEntries(object generatorState);

        /// <summary>
        /// Messages grouped by category so the core can report build problems for this generator.
        /// </summary>
        Dictionary<_3S.ElreVia.Core.Messages.IMessageCategory, List<_3S.ElreVia.Core.Messages.IMessage>> GetBuildMessages();

        /// <summary>
        /// Maps an object GUID to the parameters surfaced for it; the values use the parameter
        /// access types defined below.
        /// </summary>
        Dictionary<Guid, IEnumerable<IAutoCodeParameter>> GetParameterAccessEntries();

        /// <summary>
        /// The result is expected to match AutoCodeGeneratorState, true for Initialized and false
        /// for InitializeError.
        /// </summary>
        bool Initialize(Guid masterObjectId);

        #endregion
    }

    /// <summary>
    /// Creates code generators for master objects.
    /// </summary>
    public interface IAutoCodeGeneratorFactory : IDisposable
    {
        /// <summary>
        /// One generator is created for each master object; the factory is disposable independently
        /// of the generators it makes.
        /// </summary>
        IAutoCodeGenerator CreateCodeGenerator(IObject masterObject);
    }
    #endregion

    #region IAutoCodeParameter...

    public enum ParameterAccessType
    {
        /// <summary>
        /// The surfaced Host parameter references the device parameter via the mapping table access to the virtual layer.
        /// </summary>
        Normal,

        /// <summary>
        /// The surfaced Host parameter references the device data object via ST code a variable copy. 
        /// A onchange method copies changes to the Host parameter to the device data object.
        /// </summary>
        Fast,

        /// <summary>
        /// The surfaced Host parameter references a PLC register (currently not supported).
        /// </summary>
        PlcRegister,

        /// <summary>
        /// The surfaced Host parameter references an ST Language object. Changes to the parameter in Host reflect changes to the 
        /// obect and autonomous modifications to the object next cycle are reflected in the Host too.
        /// </summary>
        IecObject,

        // The access kinds the parameter-access writer (018) writes: read and write through the
        // user-parameter functions, and the generator's own declaration (IoTypeValue) as it is.
        Function,
        IoConfig,
        // 029's name for reading and writing through the user-parameter functions.
        Read_write = Function,
    }

    /// <summary>
    /// Groups surfaced parameters into sections; IHostParameterSection.Category uses these values.
    /// </summary>
    public enum ParameterCategory
    {
        General,
        FeedbackScaling,
        ProfilesStopping,
        PositionControlLoop,
    }

    /// <summary>
    /// Slot, Menu and Parameter together address a device parameter; AccessType decides whether it
    /// is reached through the mapping table, a variable copy, a register or an ST object.
    /// </summary>
    public interface IAutoCodeParameter
    {
        ParameterAccessType AccessType { get; set; }
        bool BitAccess { get; set; }
        string Comment { get; set; }
        IecDataType DataType { get; set; }
        string IoTypeValue { get; set; }
        int Menu { get; set; }
        string Name { get; set; }
        int Parameter { get; set; }
        bool ReadOnly { get; set; }
        int Slot { get; set; }
    }
    #endregion

    /// <summary>
    /// NameAppend is added to the variable name to make project names unique and, per the factory
    /// contract, must contain only alphanumerics or underscores.
    /// </summary>
    public interface IGlobalsConfigEntry
    {
        bool Hidden { get; }
        string Suffix { get; }
        Guid ObjectId { get; }
        string Type { get; }
        string Value { get; }
        string NameAppend { get; }
    }

    /// <summary>
    /// Unlike IGlobalsConfigEntry, this carries the full Name and a Comment for the project
    /// variable, and has no suffix or append.
    /// </summary>
    public interface IGlobalsConfigMappingEntry 
    {
        string Comment { get; }
        bool Hidden { get; }
        string Name { get; }
        Guid ObjectId { get; }
        string Type { get; }
        string Value { get; }
    }

}
