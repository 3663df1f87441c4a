/*
 * Exposes the compiler version of the primary project to test scripts: reading the newest
 * available version, reading the version in use, and setting a version. Each manager and the
 * project are looked up from system instances on every access, so the class keeps no state apart
 * from the executor it is given. The use_latest setter and the string overload both end in the
 * Version overload, which hands the change to CompilerHelper.
 */
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.Core.Objects;
namespace FenveZa.TestAutomation.Python.Compiler
{
    class TestCompilerVersion : TestAutomationInterfaces.Python.Compiler.ITestCompilerVersionScriptDriver
    {
        private IScriptExecutor _executor;

        public TestCompilerVersion(IScriptExecutor executor)
        {
            _executor = executor;
        }
        private static IProject PrimaryProject { get { return SystemInstances.Engine.Projects.PrimaryProject; } }

        private static ICompilerVersionManager7 CompilerVersionManager { get { return CoreHelper.GetSystemInstance<ICompilerVersionManager7>(); } }
        private static ICommandManager2 CommandManager { get { return SystemInstances.Engine.CommandManager as ICommandManager2; } }

        private static _3S.ElreVia.Core.Objects.IObjectManager5 ObjectManager { get { return SystemInstances.ObjectMgr as IObjectManager5; } }

        public System.Version latest_compiler
        {
            get
            {
                // Seeded with the first entry, so an empty list returns null; otherwise the scan
                // keeps the maximum, e.g. 3.5.16, 3.5.17, 3.5.9 yields 3.5.17 because Version
                // compares component by component.
                System.Version compilerLatest = CompilerVersionManager.AvailableCompilerVersions.FirstOrDefault();
                foreach (System.Version compilerVersion in CompilerVersionManager.AvailableCompilerVersions)
                {
                    if (compilerVersion > compilerLatest)
                    {
                        compilerLatest = compilerVersion;
                    }
                }
                return compilerLatest;
            }
        }
        public System.Version current_compiler
        {
            get
            {
                if (PrimaryProject != null)
                {
                    // Asks the manager which version applies to this project, identified by its
                    // handle.
                    return CompilerVersionManager.CompilerVersionToUse(PrimaryProject.Handle);
                }
                // Without a primary project this returns version 0.0.
                return new Version();
            }
        }
        public bool use_latest
        {
            // Checking the project first keeps a missing project from ever counting as using the
            // latest compiler.
            get { return PrimaryProject != null && current_compiler == latest_compiler; }
            // Assigning false does nothing, and the success result of the set call is discarded.
            set { if (value) set_compiler_version(latest_compiler); }
        }
        public bool set_compiler_version(Version version)
        {
            return CompilerHelper.SetCompilerVersion(version, CompilerVersionManager);
        }
        public bool set_compiler_version(String version)
        {
            System.Version versionConverted = new Version();

            // The && short-circuits, so a string that does not parse returns false and leaves the
            // compiler untouched.
            return System.Version.TryParse(version, out versionConverted) && set_compiler_version(versionConverted);
        }

        public bool compiler_greater_or_eq(ushort generation, ushort Version, ushort ServicePack, ushort Patch)
        {
            return CompilerVersionManager.CompilerVersionGreaterEq(generation, Version, ServicePack, Patch);
        }
    }
}
