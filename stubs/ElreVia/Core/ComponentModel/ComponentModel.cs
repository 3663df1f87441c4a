// Stand-in for the host platform: dependency injection. InjectDependencies fills each property
// marked with an Inject… attribute with a provider that finds its instances through the component
// manager: system instances first, then the [TypeGuid] components of the plug-in cache.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Core.ComponentModel
{
    public class ComponentModel
    {
        private readonly Dictionary<Type, object> _shared = new Dictionary<Type, object>();
        private readonly Dictionary<Guid, object> _sharedByGuid = new Dictionary<Guid, object>();

        public static ComponentModel Singleton { get; } = new ComponentModel();

        public void InjectDependencies(object target, Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = CreateValue(property);
                    if (value != null)
                        property.GetSetMethod(true)?.Invoke(target, new[] { value });
                }
            }
            (target as IDependencyInjectable)?.InjectionComplete();
        }

        private object CreateValue(PropertyInfo property)
        {
            Type pt = property.PropertyType;
            if (property.IsDefined(typeof(InjectFrameFormAttribute), true))
                return new FrameFormProxy();
            if (property.IsDefined(typeof(InjectActiveProfileAttribute), true))
                return pt.IsInstanceOfType(ComponentManager.Singleton?.ActiveProfile) ? ComponentManager.Singleton.ActiveProfile : null;
            if (!pt.IsGenericType)
                return null;
            Type arg = pt.GetGenericArguments()[0];
            Type def = pt.GetGenericTypeDefinition();
            bool optional;
            Type provider;
            object key = null;
            var single = property.GetCustomAttribute<InjectSingleInstanceAttribute>(true);
            var multiple = property.GetCustomAttribute<InjectMultipleInstancesAttribute>(true);
            var specific = property.GetCustomAttribute<InjectSpecificInstanceAttribute>(true);
            var any = property.GetCustomAttribute<InjectAnyInstanceAttribute>(true);
            if (single != null)
            {
                optional = single.Optional;
                provider = def == typeof(ISharedSingleInstanceProvider<>) ? typeof(SharedSingle<>) : typeof(NewSingle<>);
            }
            else if (specific != null)
            {
                optional = specific.Optional;
                key = specific.TypeGuid;
                provider = def == typeof(ISharedSingleInstanceProvider<>) ? typeof(SharedSpecific<>) : typeof(NewSpecific<>);
            }
            else if (multiple != null)
            {
                optional = multiple.Optional;
                provider = def == typeof(ISharedMultipleInstancesProvider<>) ? typeof(SharedMultiple<>) : typeof(NewMultiple<>);
            }
            else if (any != null)
            {
                optional = true;
                provider = typeof(Any<>);
            }
            else
                return null;
            return Activator.CreateInstance(provider.MakeGenericType(arg), this, optional, key);
        }

        /// <summary>The non-abstract components that implement the type: the parts' first, then the host stand-in's.</summary>
        internal static List<Type> Implementations(Type wanted)
        {
            var manager = ComponentManager.Singleton ?? throw new InvalidOperationException("No component manager has been created.");
            return manager.PlugInCache.AllTypes
                .Where(t => Assignable(wanted, t) && !t.IsAbstract && !t.IsInterface)
                .OrderBy(t => t.Assembly == typeof(ComponentModel).Assembly ? 1 : 0)
                .ToList();
        }

        /// <summary>A type that cannot be loaded (one with a field of a WPF type, under Mono) implements nothing.</summary>
        private static bool Assignable(Type wanted, Type type)
        {
            try
            {
                return wanted.IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        internal object Shared(Type wanted, bool optional)
        {
            object system = ComponentManager.Singleton?.FindSystemType(wanted) is Type st ? ComponentManager.Singleton.GetOrCreateSystemInstance(st) : null;
            if (system != null)
                return system;
            lock (_shared)
            {
                if (_shared.TryGetValue(wanted, out object instance))
                    return instance;
                instance = New(wanted, optional);
                if (instance != null)
                    _shared[wanted] = instance;
                return instance;
            }
        }

        internal object SharedByGuid(Guid guid, bool optional)
        {
            lock (_sharedByGuid)
            {
                if (!_sharedByGuid.TryGetValue(guid, out object instance))
                {
                    instance = optional ? ComponentManager.Singleton.TryCreateInstance<object>(guid) : ComponentManager.Singleton.CreateInstance(guid);
                    if (instance != null)
                        _sharedByGuid[guid] = instance;
                }
                return instance;
            }
        }

        internal static object New(Type wanted, bool optional)
        {
            Type type = Implementations(wanted).FirstOrDefault();
            if (type == null)
                return optional ? null : throw new InvalidOperationException("No component implements " + wanted.FullName);
            return Activator.CreateInstance(type, true);
        }

        private abstract class ProviderBase
        {
            protected ProviderBase(ComponentModel model, bool optional, object key)
            {
                Model = model;
                Optional = optional;
                Key = key;
            }

            protected ComponentModel Model { get; }

            protected bool Optional { get; }

            protected object Key { get; }
        }

        private sealed class SharedSingle<T> : ProviderBase, ISharedSingleInstanceProvider<T>
        {
            public SharedSingle(ComponentModel m, bool o, object k) : base(m, o, k) { }

            public T Value => (T)Model.Shared(typeof(T), Optional);

            public Guid TypeGuid => TypeGuidAttribute.FromObject(Value)?.Guid ?? Guid.Empty;
        }

        private sealed class NewSingle<T> : ProviderBase, ISingleInstanceProvider<T>
        {
            public NewSingle(ComponentModel m, bool o, object k) : base(m, o, k) { }

            public T Create() => (T)New(typeof(T), Optional);
        }

        private sealed class SharedSpecific<T> : ProviderBase, ISharedSingleInstanceProvider<T>
        {
            public SharedSpecific(ComponentModel m, bool o, object k) : base(m, o, k) { }

            public T Value => (T)Model.SharedByGuid((Guid)Key, Optional);

            public Guid TypeGuid => (Guid)Key;
        }

        private sealed class NewSpecific<T> : ProviderBase, ISingleInstanceProvider<T>
        {
            public NewSpecific(ComponentModel m, bool o, object k) : base(m, o, k) { }

            public T Create() => Optional
                ? (T)ComponentManager.Singleton.TryCreateInstance<object>((Guid)Key)
                : ComponentManager.Singleton.CreateInstance<T>((Guid)Key);
        }

        private sealed class SharedMultiple<T> : ProviderBase, ISharedMultipleInstancesProvider<T>
        {
            public SharedMultiple(ComponentModel m, bool o, object k) : base(m, o, k) { }

            public IEnumerable<T> Value => Implementations(typeof(T)).Select(t => (T)Model.Shared(t, Optional)).ToList();
        }

        private sealed class NewMultiple<T> : ProviderBase, IMultipleInstancesProvider<T>
        {
            public NewMultiple(ComponentModel m, bool o, object k) : base(m, o, k) { }

            public IEnumerable<T> Create() => Implementations(typeof(T)).Select(t => (T)Activator.CreateInstance(t, true)).ToList();

            public T CreateFirst() => Create().FirstOrDefault();
        }

        private sealed class Any<T> : ProviderBase, IAnyInstanceProvider<T>
        {
            public Any(ComponentModel m, bool o, object k) : base(m, o, k) { }

            public T Create(Guid typeGuid) => ComponentManager.Singleton.CreateInstance<T>(typeGuid);

            public T TryCreate(Guid typeGuid) => (T)ComponentManager.Singleton.TryCreateInstance<object>(typeGuid);
        }

        private sealed class FrameFormProxy : IWinFormWrapperProxy
        {
            public IWinFormWrapper FrameForm => SystemInstances.FrameForm;
        }
    }
}
