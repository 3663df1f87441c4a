/*
 * Identifies an object by project handle and object guid together, with value equality so it can
 * key a dictionary.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>An object of a project: the same object in two projects gives two keys.</summary>
    internal struct ProjectObjectKey : IEquatable<ProjectObjectKey>
    {
        private readonly int _nProjectHandle;
        private readonly Guid _objectGuid;

        public ProjectObjectKey(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public bool Equals(ProjectObjectKey other) => _nProjectHandle == other._nProjectHandle && _objectGuid == other._objectGuid;

        /// <summary>
        /// Returns false for null or any other type, and otherwise compares both fields.
        /// </summary>
        public override bool Equals(object obj) => obj is ProjectObjectKey other && Equals(other);

        /// <summary>
        /// XORs the handle with the guid's hash, so equal keys always hash alike. Different keys
        /// can still collide, and Equals then tells them apart.
        /// </summary>
        public override int GetHashCode() => _nProjectHandle ^ _objectGuid.GetHashCode();
    }
}
