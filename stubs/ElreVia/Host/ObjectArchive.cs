// Stand-in for the host platform: the host's storage of objects, as XML. An object is written as
// its [TypeGuid] and, under each [DefaultSerialization] key, the value of that field (or property
// whose key no field has): text for
// strings, numbers, enums and guids; <Item> elements for arrays and lists; a nested object
// for the rest (with <Item> elements after its fields where it is a list); a dictionary as
// <Item> elements, each with a <Key> and a <Value>. In a list or dictionary that names no item type
// (ArrayList, Hashtable) an item that has no TypeGuid names its class; so does any object that has none.
// Reading creates the object through the component manager and fills the fields it finds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    public static class ObjectArchive
    {
        public static XElement Write(string stElementName, object obj)
        {
            var element = new XElement(stElementName);
            WriteValue(element, obj);
            return element;
        }

        public static object Read(XElement element)
        {
            object obj = element.Attribute("Type") == null && element.Attribute("Class") != null
                ? Activator.CreateInstance(Type.GetType((string)element.Attribute("Class"), true), true)
                : ComponentManager.Singleton.CreateInstance(new Guid((string)element.Attribute("Type") ?? throw new FormatException(element.Name + " has no Type")));
            ReadFields(element, obj);
            if (obj is System.Collections.IList items)
            {
                Type itemType = obj.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))?.GetGenericArguments()[0] ?? typeof(object);
                foreach (XElement item in element.Elements("Item"))
                    items.Add(ReadValue(item, itemType));
            }
            return obj;
        }

        /// <summary>Fills the stored fields of the object from the element's Field children; a
        /// field that the element does not name keeps its value, a key the object lacks throws. Fields
        /// stored under the same key take the values of that key in order.</summary>
        public static void ReadFields(XElement element, object obj)
        {
            var fields = StoredFields(obj.GetType()).ToLookup(f => f.Key, f => f.Value);
            var properties = StoredProperties(obj.GetType()).ToDictionary(f => f.Key, f => f.Value);
            var read = new Dictionary<string, int>();
            foreach (XElement fieldElement in element.Elements("Field"))
            {
                string key = (string)fieldElement.Attribute("Key");
                read[key] = read.TryGetValue(key, out int n) ? n + 1 : 0;
                if (fields[key].ElementAtOrDefault(Math.Min(read[key], fields[key].Count() - 1)) is FieldInfo field)
                    field.SetValue(obj, ReadValue(fieldElement, field.FieldType));
                else if (properties.TryGetValue(key, out PropertyInfo property))
                    property.SetValue(obj, ReadValue(fieldElement, property.PropertyType));
                else
                    throw new FormatException(obj.GetType().Name + " stores no field under the key " + key);
            }
        }

        private static IEnumerable<KeyValuePair<string, FieldInfo>> StoredFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetCustomAttribute<DefaultSerializationAttribute>() is DefaultSerializationAttribute attribute)
                        yield return new KeyValuePair<string, FieldInfo>(attribute.Name, field);
        }

        /// <summary>The stored properties (read and write) under keys that no stored field has.</summary>
        private static IEnumerable<KeyValuePair<string, PropertyInfo>> StoredProperties(Type type)
        {
            var fieldKeys = new HashSet<string>(StoredFields(type).Select(f => f.Key));
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (property.GetCustomAttribute<DefaultSerializationAttribute>() is DefaultSerializationAttribute attribute
                        && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && fieldKeys.Add(attribute.Name))
                        yield return new KeyValuePair<string, PropertyInfo>(attribute.Name, property);
        }

        private static void WriteValue(XElement target, object value)
        {
            if (value == null)
                target.SetAttributeValue("Null", true);
            else if (value is string || value is Guid || value.GetType().IsPrimitive || value.GetType().IsEnum)
                target.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
            else if (IsDictionary(value.GetType()))
                foreach (System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)value)
                    target.Add(new XElement("Item", WriteItem("Key", entry.Key, value), WriteItem("Value", entry.Value, value)));
            else if (value is Array || IsList(value.GetType()))
                foreach (object item in (System.Collections.IEnumerable)value)
                    target.Add(WriteItem("Item", item, value));
            else
            {
                Guid? typeGuid = TypeGuidAttribute.FromObject(value)?.Guid;
                if (typeGuid.HasValue)
                    target.SetAttributeValue("Type", typeGuid.Value.ToString("B"));
                else
                    target.SetAttributeValue("Class", value.GetType().FullName + ", " + value.GetType().Assembly.GetName().Name);
                foreach (var field in StoredFields(value.GetType()))
                {
                    var fieldElement = new XElement("Field", new XAttribute("Key", field.Key));
                    WriteValue(fieldElement, field.Value.GetValue(value));
                    NameClass(fieldElement, field.Value.FieldType, field.Value.GetValue(value));
                    target.Add(fieldElement);
                }
                foreach (var property in StoredProperties(value.GetType()))
                {
                    var fieldElement = new XElement("Field", new XAttribute("Key", property.Key));
                    WriteValue(fieldElement, property.Value.GetValue(value));
                    target.Add(fieldElement);
                }
                if (value is System.Collections.IList items)
                    foreach (object item in items)
                        target.Add(Write("Item", item));
            }
        }

        /// <summary>A field declared as object names the class of its value (a number, a text...), as an untyped list's item does.</summary>
        private static void NameClass(XElement element, Type declaredType, object value)
        {
            if (declaredType == typeof(object) && value != null && element.Attribute("Type") == null)
                element.SetAttributeValue("Class", value.GetType().Assembly == typeof(object).Assembly ? value.GetType().FullName : value.GetType().FullName + ", " + value.GetType().Assembly.GetName().Name);
        }

        /// <summary>An item of an untyped list or dictionary that has no TypeGuid names its class.</summary>
        private static XElement WriteItem(string stElementName, object item, object collection)
        {
            XElement element = Write(stElementName, item);
            if (!collection.GetType().IsGenericType && !(collection is Array) && element.Attribute("Type") == null && item != null)
                element.SetAttributeValue("Class", item.GetType().Assembly == typeof(object).Assembly ? item.GetType().FullName : item.GetType().FullName + ", " + item.GetType().Assembly.GetName().Name);
            return element;
        }

        /// <summary>A list is stored as an array is: its items in order.</summary>
        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || type == typeof(System.Collections.ArrayList);

        /// <summary>A dictionary is stored as its entries in order, each an Item with a Key and a Value.</summary>
        private static bool IsDictionary(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type == typeof(System.Collections.Hashtable);

        private static Type ItemType(Type type, int iArgument) => type.IsGenericType ? type.GetGenericArguments()[iArgument] : typeof(object);

        private static object ReadValue(XElement source, Type type)
        {
            if ((bool?)source.Attribute("Null") == true)
                return null;
            if (source.Attribute("Class") != null)
                type = Type.GetType((string)source.Attribute("Class"), true);
            if (type == typeof(string))
                return source.Value;
            if (type == typeof(Guid))
                return new Guid(source.Value);
            if (type.IsEnum)
                return Enum.Parse(type, source.Value);
            if (type.IsPrimitive)
                return Convert.ChangeType(source.Value, type, CultureInfo.InvariantCulture);
            if (IsList(type))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (XElement item in source.Elements("Item"))
                    list.Add(ReadValue(item, ItemType(type, 0)));
                return list;
            }
            if (IsDictionary(type))
            {
                var dictionary = (System.Collections.IDictionary)Activator.CreateInstance(type);
                foreach (XElement item in source.Elements("Item"))
                    dictionary.Add(ReadValue(item.Element("Key"), ItemType(type, 0)), ReadValue(item.Element("Value"), ItemType(type, 1)));
                return dictionary;
            }
            if (type.IsArray)
            {
                var items = source.Elements("Item").Select(e => ReadValue(e, type.GetElementType())).ToList();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            return Read(source);
        }
    }
}
