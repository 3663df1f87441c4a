/*
 * Creates the concrete auto-code objects behind the IAutoCodeFactories interface, so callers work
 * only with interfaces while this class picks the type to build. Each method passes its arguments
 * unchanged to a single constructor, and no state is kept between calls, so the methods can be
 * called in any order. The overloads differ only in an extra Func<bool> requiredMethod delegate or
 * in how many trailing string arguments are given.
 */
using System;
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;

namespace FenveZa.MachineControlStudio.AutoCode {
    /// <summary>
    /// Internal, so code outside this assembly can reach these methods only through an
    /// IAutoCodeFactories reference.
    /// </summary>
    internal class AutoCodeFactories : IAutoCodeFactories {
        public IMonitoredObject CreateMonitoredObject(Guid objectId, int parentDepth, int childDepth) {
            return new MonitoredObject(objectId, parentDepth, childDepth);
        }

        public IRequiredCodeObject CreateRequiredCodeObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName) {
            return new RequiredCodeObject(uniqueId, type, name, autoName);
        }

        public IRequiredLibraryCallNgaObject CreateRequiredLibraryCallNgaObject(Guid uniqueId, string libraryCallName, string taskName, TaskPosition taskPosition, uint taskInterval) {
            return new RequiredLibraryCallNgaObject(uniqueId, libraryCallName, taskName, taskPosition, taskInterval);
        }

        /// <summary>
        /// Same as the overload above, but also forwards the requiredMethod delegate to the
        /// constructor without checking or calling it here.
        /// </summary>
        public IRequiredLibraryCallNgaObject CreateRequiredLibraryCallNgaObject(Guid uniqueId, string libraryCallName, string taskName, TaskPosition taskPosition, uint taskInterval, Func<bool> requiredMethod) {
            return new RequiredLibraryCallNgaObject(uniqueId, libraryCallName, taskName, taskPosition, taskInterval, requiredMethod);
        }

        /// <summary>
        /// Unlike the Nga variant, this object takes no taskInterval and has no requiredMethod
        /// overload.
        /// </summary>
        public IRequiredLibraryCallObject CreateRequiredLibraryCallObject(Guid uniqueId, string libraryCallName, string taskName, TaskPosition taskPosition) {
            return new RequiredLibraryCallObject(uniqueId, libraryCallName, taskName, taskPosition);
        }

        public IRequiredParameterAccessCodeObject CreateRequiredParameterAccessCodeObject(Guid uniqueId, string name, bool autoName, bool hidden) {
            return new RequiredParameterAccessCodeObject(uniqueId, name, autoName, hidden);
        }

        public IRequiredScheduledCodeNgaObject CreateRequiredScheduledCodeNgaObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition, uint taskInterval) {
            return new RequiredScheduledCodeNgaObject(uniqueId, type, name, autoName, taskName, taskPosition, taskInterval);
        }

        public IRequiredScheduledCodeNgaObject CreateRequiredScheduledCodeNgaObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition, uint taskInterval, Func<bool> requiredMethod) {
            return new RequiredScheduledCodeNgaObject(uniqueId, type, name, autoName, taskName, taskPosition, taskInterval, requiredMethod);
        }

        /// <summary>
        /// The non-Nga scheduled object takes only the task name and position, with no taskInterval
        /// or requiredMethod.
        /// </summary>
        public IRequiredScheduledCodeObject CreateRequiredScheduledCodeObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition) {
            return new RequiredScheduledCodeObject(uniqueId, type, name, autoName, taskName, taskPosition);
        }

        /// <summary>
        /// Chains to the five-argument overload with value set to null, which then passes null for
        /// nameAppend. For example, (id, "x", "BOOL", false) builds GlobalsConfigEntry(id, "x",
        /// "BOOL", false, null, null).
        /// </summary>
        public IGlobalsConfigEntry CreateGlobalsConfigEntry(Guid objectId, string name, string type, bool hidden) {
            return CreateGlobalsConfigEntry(objectId, name, type, hidden, null);
        }

        public IGlobalsConfigEntry CreateGlobalsConfigEntry(Guid objectId, string name, string type, bool hidden, string value) {
            // Passes null for nameAppend straight to the constructor rather than calling the
            // six-argument overload, which gives the same result.
            return new GlobalsConfigEntry(objectId, name, type, hidden, value, null);
        }

        public IGlobalsConfigEntry CreateGlobalsConfigEntry(Guid objectId, string name, string type, bool hidden, string value, string nameAppend) {
            return new GlobalsConfigEntry(objectId, name, type, hidden, value, nameAppend);
        }

        /// <summary>
        /// The mapping entry takes a comment where the plain entry takes nameAppend, and it has no
        /// shorter overloads, so every argument must be supplied.
        /// </summary>
        public IGlobalsConfigMappingEntry CreateGlobalsConfigMappingEntry(Guid objectId, string name, string type, bool hidden, string value, string comment) {
            return new GlobalsConfigMappingEntry(objectId, name, type, hidden, value, comment);
        }
    }
}
