// Stand-in for the host platform: one version of the LanguageModelManager interface.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager
    {
        /// <summary>The ids of the code and data of the application's last download.</summary>
        void GetDownloadIds(System.Guid applicationGuid, ref System.Guid codeId, ref System.Guid dataId);

        /// <summary>Takes the provider's current language model into the build.</summary>
        void PutLanguageModel(ILanguageModelProvider provider, bool bLog);

        IConverterFromIEC GetConverterFromIEC();

        event SignatureChangedEventHandler SignatureChanged;

        /// <summary>Raised before an application (ApplicationGuid) or a library (Guid.Empty) is compiled.</summary>
        event CompileEventHandler BeforeCompile;
        IScanner CreateScanner(string stText, bool bIncludeComments, bool bIncludeWhitespace, bool bIncludePragmas, bool bStrict);

        IParser CreateParser(IScanner scanner);

        /// <summary>Null when the application has not been compiled.</summary>
        ICompileContext GetCompileContext(Guid applicationGuid);

        bool IsUpToDate(Guid applicationGuid, out bool bOnlyCodeGenerationNeeded);

        /// <summary>Throws an ArgumentException when the expression names no variable of the application.</summary>
        IVarRef GetVarReference(Guid applicationGuid, string stExpression);

        ISignature FindSignature(Guid objectGuid, out IPreCompileContext context);
        /// <summary>A converter to IEC literals; without bWithoutTypePrefix they carry their type ("LREAL#1.5").</summary>
        IConverterToIEC GetConverterToIEC(bool bPlcFloat, bool bWithoutTypePrefix, DisplayMode displayMode);

        /// <summary>Raised after an application was compiled.</summary>
        event EventHandler<CompileEventArgs> AfterCompile;

        /// <summary>Raised when the compiled code of an application changed (an online change).</summary>
        event EventHandler<CompileEventArgs> CodeChanged;

        /// <summary>Raised before the compile information of all applications is cleared.</summary>
        event EventHandler BeforeClearAll;
        /// <summary>Removes the language models put for the object (a POU or an application of the model).</summary>
        void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid);

        IPreCompileContext GetPrecompileContext(Guid applicationGuid);

        /// <summary>The application named "device.application" in the primary project (Guid.Empty: none).</summary>
        Guid GetApplicationGuidByName(string stName);

        /// <summary>The compile context of the application in the library ("Library", "Application").</summary>
        Guid GetCompileContextGuidByName(string stLibraryName, string stApplicationName);

        /// <summary>The signature the signature extends; null where it extends none that is known.</summary>
        ISignature2 GetBaseSignature(ISignature2 sign);
        /// <summary>The precompile contexts of every application of the open projects (bOrderByProject: project after project).</summary>
        IPreCompileContext[] AllPreCompileContexts(bool bWithAccessRight, bool bOrderByProject);

        /// <summary>The expression or statement at the source position (null when there is none there).</summary>
        IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out IPreCompileContext context);
        /// <summary>The name of the application; null for a guid that names no application.</summary>
        string GetApplicationNameByGuid(Guid applicationGuid);

        /// <summary>Generates the code of the application (bOnlyIfNotUpToDate: only when it is not up to date); false when that failed.</summary>
        bool GenerateCode(Guid applicationGuid, bool bOnlyIfNotUpToDate, bool bShowErrors);

        /// <summary>The next code generation of the application builds everything anew.</summary>
        void ForceRebuildAll(Guid applicationGuid);

        /// <summary>What the download of the application's generated code needs.</summary>
        IDownloadInfo GetDownloadInfo(Guid applicationGuid, bool bOnlineChange, bool bForBootProject);

        /// <summary>The variable the expression names in a compiled application; with the prefix, its
        /// first two parts name the device and the application, else every compiled application is searched.</summary>
        IVariable GetVariable(string stExpression, bool bWithApplicationPrefix);

        /// <summary>Whether the object is excluded from the build (its build property says so).</summary>
        bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid);

        /// <summary>Takes the application's compiled code as the code now on the controller.</summary>
        void UpdateDownloadContext(System.Guid applicationGuid);

        /// <summary>Raised when the libraries that were loaded in the background after a project was opened are loaded.</summary>
        event EventHandler AfterLazyLibraryLoad;

        /// <summary>A new builder of language models.</summary>
        ILanguageModelBuilder CreateLanguageModelBuilder();

        /// <summary>The precompile context of the library (by its path or id); null for a library not loaded.</summary>
        IPreCompileContext GetLibraryPrecompileContext(string stLibrary);
}
}
