/*
 * Enumerations and interfaces shared by the call-stack analysis. IAppAnalyzer describes three
 * steps: from signatures to precompile call-stack objects, then to resolved call-stack objects,
 * then to an output file. Call-stack objects record their callers as plain, instance or task
 * callers with call counts and code size. Precompile objects refer to each other by index within
 * their own collection.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.ApplicationAnalysis
{
    public enum AppObjectType { POU, GVL, Library, ProjectPOU, ProjectGVL, GVL_Enum, TaskCallPOU }
    /// <summary>
    /// Result of AnalyzerHelper.GetStatementType; Other covers every statement that is not IF, FOR,
    /// WHILE or REPEAT.
    /// </summary>
    public enum StatementType { Condition, Loop, Other}
    /// <summary>
    /// In HasCallReferences, Getter counts a match only when it is read and Setter only when it is
    /// assigned; None turns that test off.
    /// </summary>
    public enum PropertyType { None, Getter, Setter }
    public interface IAppAnalyzer
    {
        /// <summary>
        /// The compPous output has the same type as the compPous parameter of GetCallStackObjects,
        /// so the two steps can be chained.
        /// </summary>
        IEnumerable<IPrecompileCallStackObject> GetPrecompileCallStackObjects(Guid AppObjId, IEnumerable<ISignature7> sigs, out IEnumerable<ICompiledPOU4> compPous);
        IEnumerable<ICallStackObject> GetCallStackObjects(IEnumerable<IPrecompileCallStackObject> precompileCollection, IEnumerable<ICompiledPOU4> compPous, Guid appObjGuid, bool excludeNoTaskCallObjs = true);
        void GenerateCallStackOutputFile(IEnumerable<ICallStackObject> callStackObjects);
    }
    public interface ICallStackObject
    {
        IPrecompileCallStackObject PrecompileCallStackObj { get; }
        string Name { get; }
        Guid ObjectGuid { get; }
        Guid ParentObjectGuid { get; }
        int TotalCallerObjects { get; }
        /// <summary>
        /// Callers and callees are identified by object Guid.
        /// </summary>
        IList<Guid> CallerObjects { get; }
        IList<Guid> CalleeObjects { get; }

        Boolean HasDirectTaskCalls { get; }
        IList<IPOUCaller> Calls { get; }
        IList<IPOUInstanceCaller> InstanceCalls { get; }
        IList<ITaskCaller> DirectTaskCalls { get; }
        IList<ITaskCaller> IndirectTaskCalls { get; set; }
        int SingleCalls { get; }
        int IterativeCalls { get; }
        int ConditionalCalls { get; }
        int TotalInstanceCalls { get; }
        int AllNonInstanceCalls { get; }
        int SubObjectCalls { get; set; }
        int CompiledCodeSize { get; set; }

        IEnumerable<Guid> GetSubObjects();
    }
    public interface IPOUCaller
    {
        String CallerName { get; }
        Guid CallerID { get; }
        Boolean IsLibrary { get; }
    }
    /// <summary>
    /// Declaration callers describe a reference found in a variable declaration rather than in
    /// implementation code.
    /// </summary>
    public interface IPOUDeclarationCaller : IPOUCaller
    {
        String Declaration { get; }
        IVariable DeclarationVar { get; }
        Boolean IsInstantiatedObject { get; }
    }
    public interface IPOUImplementationCaller : IPOUCaller
    {
        IStatement CallerStatement { get; }
        String CallStatementString { get; }
        bool IsIterativeCall { get; }
        bool IsConditional { get; }
    }
    /// <summary>
    /// An implementation caller reached through a named instance, with the declaration of that
    /// instance.
    /// </summary>
    public interface IPOUInstanceCaller : IPOUImplementationCaller
    {
        String InstantiatedObject { get; }
        IVariable DeclarationVar { get; }
    }
    public interface IPrecompileCallStackObject
    {
        Guid ObjectGuid { get; }
        String Name { get; }
        Int32 PrecompileID { get; }
        IEnumerable<Int32> PrecompileCallees { get; } // Indexes of other ICallStackObjects in this collection this object calls
        IEnumerable<Int32> PrecompileCallers { get; } // Indexes of other ICallStackObjects in this collection that call this object
        Int32 CallingObjects { get; }
        Operator ObjectType { get; }
        Boolean IsLibrary { get; }
        Boolean IsProjectLevel { get; }
        Boolean IsEnum { get; }
        Boolean IsGVL { get; }
        Boolean IsGetter { get; }
        Boolean IsSetter { get; }
        Guid ParentObject { get; }
        String QualifiedName { get; }
        IEnumerable<IPrecompileCallStackObject> SubCallStackObjects { get; }
        IEnumerable<Tuple<String, IVariable>> LocalDeclarations { get; }
        /// <summary>
        /// Matches IsGetter and IsSetter and is the value HasCallReferences takes as propType.
        /// </summary>
        PropertyType PropType { get; }
        IVariable[] GetLocalDeclarationVars();
    }
    public interface ITaskCaller : IPOUCaller
    {
        String TaskInterval { get; }
        String IntervalUnit { get; }
    }
}
