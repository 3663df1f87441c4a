// Stand-in for the host platform: the base of the stored objects. Clone copies every field the
// way its [DefaultDuplication] asks: Deep (and Recreate) fields are cloned (generic objects, lists, tables),
// New Guid fields get a new Guid, Delete fields are left at their default, all others are copied as they are.
using System;
using System.Collections;
using System.Reflection;

namespace _3S.ElreVia.Core.Objects
{
    public class GenericObject2 : ICloneable, IComparable
    {
        public virtual object Clone()
        {
            object clone = MemberwiseClone();
            for (Type t = GetType(); t != null && t != typeof(GenericObject2); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var duplication = field.GetCustomAttribute<DefaultDuplicationAttribute>();
                    if (duplication == null)
                        continue;
                    object value = field.GetValue(this);
                    if (duplication.Method == DuplicationMethod.Deep || duplication.Method == DuplicationMethod.DeepCopy || duplication.Method == DuplicationMethod.Recreate)
                        field.SetValue(clone, DeepCopy(value));
                    else if ((duplication.Method == DuplicationMethod.New || duplication.Method == DuplicationMethod.Guid) && value is Guid)
                        field.SetValue(clone, Guid.NewGuid());
                    else if (duplication.Method == DuplicationMethod.Delete)
                        field.SetValue(clone, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            return clone;
        }

        /// <summary>The host's hooks before it stores an object's fields and after it has read them back.</summary>
        public virtual void BeforeSerialize()
        {
        }

        public virtual void BeforeSerialize(IArchiveVersionInfo info)
        {
        }

        public virtual void AfterDeserialize()
        {
        }

        /// <summary>Stored objects have no order of their own: only an object is the same as itself.</summary>
        public virtual int CompareTo(object obj) => ReferenceEquals(this, obj) ? 0 : -1;

        private static object DeepCopy(object value)
        {
            switch (value)
            {
                case ArrayList list:
                    var newList = new ArrayList();
                    foreach (object item in list)
                        newList.Add(DeepCopy(item));
                    return newList;
                case Hashtable table:
                    var newTable = new Hashtable();
                    foreach (DictionaryEntry entry in table)
                        newTable.Add(entry.Key, DeepCopy(entry.Value));
                    return newTable;
                case ICloneable cloneable when !(value is string):
                    return cloneable.Clone();
                default:
                    return value;
            }
        }
    }
}
