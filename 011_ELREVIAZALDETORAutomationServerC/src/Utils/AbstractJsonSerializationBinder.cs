using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    /// <summary>
    /// Maps types to bare type names for JSON type information, limited to types in TBaseType's
    /// assembly that derive from TBaseType. Lookups are cached in both directions under one lock,
    /// because one instance may serve concurrent serializer calls.
    /// </summary>
    public abstract class AbstractJsonSerializationBinder<TBaseType> : ISerializationBinder
    {
        /// <summary>
        /// With TypeNameHandling.Auto a type name is written only where the runtime type differs
        /// from the declared one, and this binder decides which names are accepted.
        /// </summary>
        protected static JsonSerializerSettings CreateSettings(AbstractJsonSerializationBinder<TBaseType> instance)
        {
            return new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                SerializationBinder = instance,
                Formatting = Formatting.None
            };
        }

        private readonly object _lock = new object();
        private readonly Dictionary<Type, string> _byType = new Dictionary<Type, string>();
        private readonly Dictionary<string, Type> _byString = new Dictionary<string, Type>();

        protected AbstractJsonSerializationBinder()
        {
        }

        /// <summary>
        /// assemblyName is ignored here, so the simple name alone must identify the type.
        /// </summary>
        public Type BindToType(string assemblyName, string typeName)
        {
            lock (_lock)
            {
                // lookup if we already know the type name..
                if (_byString.TryGetValue(typeName, out var t))
                {
                    return t;
                }

                // else: find raw type via reflection
                t = typeof(TBaseType).Assembly.DefinedTypes.SingleOrDefault(T =>
                    T.Name == typeName && HasCorrectBaseType(T));
                if (t == null)
                {
                    throw new JsonSerializationException($"Unable to find type for type name {typeName}.");
                }

                // store for future lookups
                _byType[t] = t.Name;
                _byString[t.Name] = t;

                return t;
            }
        }


        /// <summary>
        /// Types outside the family get null for both names and are not cached.
        /// </summary>
        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // assembly does not need to match, because types won't be extern
            // -> thus no deserialization issues across platforms

            assemblyName = null;

            lock (_lock)
            {
                // lookup if we already know the type name..
                if (_byType.TryGetValue(serializedType, out typeName))
                {
                    // already registered
                    return;
                }

                // only register type if it is in the assembly of the base type & has the correct base type
                if (serializedType.Assembly == typeof(TBaseType).Assembly && HasCorrectBaseType(serializedType))
                {
                    // store for future lookups
                    _byType[serializedType] = serializedType.Name;
                    _byString[serializedType.Name] = serializedType;

                    typeName = serializedType.Name;
                    return;
                }
            }

            typeName = null;
        }

        /// <summary>
        /// Walks base classes only, so interfaces do not count. TBaseType itself qualifies.
        /// </summary>
        private bool HasCorrectBaseType(Type type)
        {
            while (true)
            {
                if (type == null || type == typeof(object))
                {
                    return false;
                }

                if (type == typeof(TBaseType))
                {
                    return true;
                }

                type = type.BaseType;
            }
        }
    }
}
