using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
    /// <summary>
    /// Reads and changes members of host objects that offer no interface for them, by name. Members
    /// are looked up in the object's type and its base types; nonPublic (the default) includes
    /// private and protected ones. A member that is not there gives default (null) or false.
    /// Written from its callers (the view modifiers of 027, 016, 024, 035).
    /// </summary>
    public static class ReflectionHelper
    {
        private static BindingFlags Flags(bool nonPublic, bool isStatic = false) =>
            BindingFlags.Public | (nonPublic ? BindingFlags.NonPublic : 0) | (isStatic ? BindingFlags.Static : BindingFlags.Instance);

        private static T Find<T>(Type type, Func<Type, T> lookup) where T : class
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                T member = lookup(t);
                if (member != null)
                    return member;
            }
            return null;
        }

        public static FieldInfo GetFieldInfo(this object obj, string name, bool nonPublic = true) =>
            obj == null ? null : Find(obj.GetType(), t => t.GetField(name, Flags(nonPublic) | BindingFlags.DeclaredOnly));

        public static T GetField<T>(this object obj, string name, bool nonPublic = true) =>
            obj.GetFieldInfo(name, nonPublic)?.GetValue(obj) is T value ? value : default;

        public static void SetField(this object obj, string name, object value, bool nonPublic = true) =>
            obj.GetFieldInfo(name, nonPublic)?.SetValue(obj, value);

        private static PropertyInfo GetPropertyInfo(object obj, string name, bool nonPublic) =>
            obj == null ? null : Find(obj.GetType(), t => t.GetProperty(name, Flags(nonPublic) | BindingFlags.DeclaredOnly));

        public static T GetProperty<T>(this object obj, string name, bool nonPublic = true) =>
            GetPropertyInfo(obj, name, nonPublic)?.GetValue(obj) is T value ? value : default;

        public static void SetProperty(this object obj, string name, object value, bool nonPublic = true) =>
            GetPropertyInfo(obj, name, nonPublic)?.SetValue(obj, value);

        /// <summary>
        /// Calls the method of the name that takes as many arguments as given (with
        /// matchArgumentTypes: the one whose parameters take the arguments' types); its result.
        /// </summary>
        public static object InvokeMethod(this object obj, string name, object[] args = null, bool nonPublic = true, bool isStatic = false, bool matchArgumentTypes = false)
        {
            args = args ?? new object[0];
            MethodInfo method = Find(obj.GetType(), t => t.GetMethods(Flags(nonPublic, isStatic) | BindingFlags.DeclaredOnly).FirstOrDefault(m =>
                m.Name == name && m.GetParameters().Length == args.Length
                && (!matchArgumentTypes || m.GetParameters().Zip(args, (p, a) => a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(ok => ok))));
            if (method == null)
                throw new MissingMethodException(obj.GetType().FullName, name);
            return method.Invoke(isStatic ? null : obj, args);
        }

        /// <summary>Adds the handler's method (of the handler object) to the object's event.</summary>
        public static void AddEventHandler(this object obj, object handler, string eventName, MethodInfo method)
        {
            EventInfo info = Find(obj.GetType(), t => t.GetEvent(eventName, Flags(true) | BindingFlags.DeclaredOnly))
                ?? throw new MissingMemberException(obj.GetType().FullName, eventName);
            info.GetAddMethod(true).Invoke(obj, new object[] { Delegate.CreateDelegate(info.EventHandlerType, handler, method) });
        }

        /// <summary>
        /// Removes every handler kept in the object's event list (its Events) under the key that the
        /// named field holds, e.g. a control's "EventKeyDown".
        /// </summary>
        public static void RemoveEventHandlers(this object obj, string eventKeyName)
        {
            FieldInfo keyField = Find(obj.GetType(), t => t.GetField(eventKeyName, Flags(true) | BindingFlags.Static | BindingFlags.DeclaredOnly));
            if (keyField == null)
                return;
            object key = keyField.GetValue(keyField.IsStatic ? null : obj);
            EventHandlerList handlers = obj.GetProperty<EventHandlerList>("Events");
            handlers?.RemoveHandler(key, handlers[key]);
        }

        /// <summary>
        /// Removes every handler of the object's event that keeps its handlers in a field of the
        /// event's name (a field-like event), e.g. an online device's "AfterDeviceLogin" (035).
        /// </summary>
        public static void RemoveEventHandlersEx(this object obj, string eventName)
        {
            FieldInfo field = obj.GetFieldInfo(eventName);
            if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(obj, null);
        }

        /// <summary>
        /// The value at the dotted path of fields or properties ("Item.Text"); false when a step is
        /// missing or null, or the value is no T.
        /// </summary>
        public static bool TryGetNestedValue<T>(this object obj, string path, out T value)
        {
            object current = obj;
            foreach (string name in path.Split('.'))
            {
                if (current == null)
                    break;
                FieldInfo field = current.GetFieldInfo(name);
                PropertyInfo property = field == null ? GetPropertyInfo(current, name, true) : null;
                current = field != null ? field.GetValue(current) : property?.GetValue(current);
            }
            value = current is T found ? found : default;
            return current is T;
        }
    }
}
