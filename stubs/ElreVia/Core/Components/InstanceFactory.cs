// Stand-in for the host platform: creates components and hands out system instances.
using System;

namespace _3S.ElreVia.Core.Components
{
    public class InstanceFactory
    {
        private readonly ComponentManager _manager;

        internal InstanceFactory(ComponentManager manager)
        {
            _manager = manager;
        }

        public event EventHandler SystemInstanceCreated;

        public object CreateInstance(Guid typeGuid) => _manager.CreateInstance(typeGuid);

        public T GetSystemInstance<T>() where T : class => _manager.GetSystemInstance<T>();

        public bool IsSystemInstanceAvailable<T>() where T : class => _manager.IsSystemInstanceAvailable<T>();

        internal void OnSystemInstanceCreated(object instance) => SystemInstanceCreated?.Invoke(instance, EventArgs.Empty);

        /// <summary>The component of the type guid (its newest version here), or null when there is none of type T.</summary>
        public T CreateInstance<T>(Guid typeGuid, VersionConstraint constraint) where T : class => _manager.TryCreateInstance<T>(typeGuid);

        public T CreateInstance<T>(Guid typeGuid) where T : class => _manager.TryCreateInstance<T>(typeGuid);
    }
}
