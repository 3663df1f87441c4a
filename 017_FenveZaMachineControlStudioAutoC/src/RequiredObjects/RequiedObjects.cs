using System;
using System.Net.Configuration;
using System.Reflection.Emit;

namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
    public enum RequiredCodeObjectType
    {
        Gvl,
        HiddenGvl,
        PouSt,
        HiddenPouSt,
        // The names the AutoCode manager (018) uses: structured-text POUs, and parameter-access
        // lists, which it creates as GVLs.
        St = PouSt,
        HiddenSt = HiddenPouSt,
        ParameterAccessExposed = Gvl,
        ParameterAccessHidden = HiddenGvl,
        // The name the Modbus TCP master generator (033) uses for an ST program.
        ST_PROGRAM = PouSt,
        // The name the PLCopen axis generator (034) uses for an ST program.
        Program = PouSt,
    }

    /// <summary>
    /// Where a call goes within a task. When no task name is given, the factory contract only uses
    /// placement in the first or last task.
    /// </summary>
    public enum TaskPosition
    {
        First,
        Last,
        Second,
        Any,
        // The names the AutoCode manager (018) uses: Beginning inserts after the first call of the
        // task, NoSpecification before the last.
        Beginning = Second,
        NoSpecification = Any,
        // The names the Modbus TCP master generator (033) uses: the task's start and end. Its
        // programs at the start keep the order it asks for them in, as at the Beginning.
        Start = Beginning,
        End = Last,
        // The names the PLCopen axis generator (034) uses: the task's calls before and after the PLC logic's.
        BeforePlcLogic = First,
        AfterPlcLogic = Last,
    }

    #region Required object interfaces
    public interface IRequiredObject
    {
        Guid UniqueId { get; }
        /// <summary>
        /// Untyped Delegate; the factories pass a Func&lt;bool&gt;, where true means create and
        /// false means delete.
        /// </summary>
        Delegate Required { get; }
    }

    public interface IRequiredCodeObject : IRequiredObject
    {
        /// <summary>
        /// True lets the user rename the object; false keeps Name fixed.
        /// </summary>
        bool AutoName { get; }
        string Name { get; }
        RequiredCodeObjectType Type { get; }
    }

    public interface  IRequiredScheduledCodeObject : IRequiredCodeObject
    {
        string TaskName { get; }
        TaskPosition TaskPosition { get; }
    }

    /// <summary>
    /// Adds TaskInterval, which per the factory contract is used only for the last task in the IL
    /// code.
    /// </summary>
    public interface IRequiredScheduledCodeNgaObject : IRequiredScheduledCodeObject
    {
        uint TaskInterval { get; }
    }

    public interface IRequiredLibraryCallObject : IRequiredObject
    {
        string LibraryCallName { get; }
        string TaskName { get; }
        TaskPosition TaskPosition { get; }
    }

    public interface IRequiredLibraryCallNgaObject : IRequiredLibraryCallObject
    {
        uint TaskInterval { get; }

    }
    #endregion

}
