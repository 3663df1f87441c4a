// Stand-in for the host platform: a parameter's value, or one component of a structured value, as
// the device keeps it. A structure holds its components; any other element holds its IEC text.
// Elements are made from the types of the device's description: a structure type gives one
// component each, with the component's default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{1FC2AA59-6A64-4F2A-AB74-B27B2E8FB932}")]
    public class DataElement : GenericObject2, IDataElement4
    {
        private static readonly Regex s_array = new Regex(@"^(?:std:)?ARRAY\s*\[\s*(-?\d+)\s*\.\.\s*(-?\d+)\s*\]\s*OF\s+(.+)$", RegexOptions.IgnoreCase);
        private static readonly Regex s_string = new Regex(@"^(?:std:)?STRING\s*\(\s*(\d+)\s*\)$", RegexOptions.IgnoreCase);

        [DefaultSerialization("Identifier")]
        private string _stIdentifier;

        [DefaultSerialization("VisibleName")]
        private string _stVisibleName;

        [DefaultSerialization("Type")]
        private string _stType;

        [DefaultSerialization("Value")]
        private string _stValue;

        [DefaultSerialization("Default")]
        private string _stDefault;

        [DefaultSerialization("IoMapping")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IoMapping _ioMapping = new IoMapping();

        /// <summary>The size of a bit field type: its base type's (a description's BitfieldType).</summary>
        [DefaultSerialization("BitfieldSize")]
        private long _lBitfieldSize;

        [DefaultSerialization("Components")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private DataElement[] _components;

        public string Identifier => _stIdentifier;

        public string VisibleName => string.IsNullOrEmpty(_stVisibleName) ? _stIdentifier : _stVisibleName;

        public string BaseType => _stType;

        public bool HasBaseType => !string.IsNullOrEmpty(_stType);

        /// <summary>The descriptions here have no range or enumeration types.</summary>
        public bool IsRangeType => false;

        public string MinValue => null;

        public string MaxValue => null;

        public bool IsEnumeration => false;

        public IDataElement this[string stIdentifier] => _components?.FirstOrDefault(c => c._stIdentifier == stIdentifier);

        public string Value
        {
            get => _components == null ? _stValue : "(" + string.Join(", ", _components.Select(c => c._stIdentifier + ":=" + c.Value)) + ")";
            set
            {
                if (_components == null)
                {
                    _stValue = value;
                    return;
                }
                string text = (value ?? "").Trim();
                if (!text.StartsWith("(") || !text.EndsWith(")"))
                    throw new FormatException($"'{value}' is no value of the structure {_stType}");
                foreach (string assignment in SplitTopLevel(text.Substring(1, text.Length - 2)))
                {
                    int i = assignment.IndexOf(":=", StringComparison.Ordinal);
                    DataElement component = i < 0 ? null : (DataElement)this[assignment.Substring(0, i).Trim()];
                    if (component == null)
                        throw new FormatException($"{_stType} has no component in '{assignment}'");
                    component.Value = assignment.Substring(i + 2).Trim();
                }
            }
        }

        public long GetBitSize() => _components != null ? _components.Sum(c => c.GetBitSize()) : _lBitfieldSize > 0 ? _lBitfieldSize : BitSize(_stType);

        public string DefaultValue => _stDefault ?? (_components == null ? Zero(_stType) : null);

        public bool HasSubElements => _components != null && _components.Length > 0;

        public IDataElementCollection SubElements => new DataElementCollection(_components ?? new DataElement[0]);

        public IIoMapping IoMapping => _ioMapping ?? (_ioMapping = new IoMapping());

        /// <summary>The type without its namespace ("std:INT" gives "INT").</summary>
        public string GetTypeString() => _stType == null ? null : _stType.Substring(_stType.IndexOf(':') + 1);

        /// <summary>A component of a structure has no description of its own here.</summary>
        [DefaultSerialization("ElementDescription")]
        private string _stElementDescription;

        public virtual string Description => _stElementDescription;

        public void SetName(IStringRef name) => _stVisibleName = name?.Default;

        public virtual void SetDescription(IStringRef description) => _stElementDescription = description?.Default;

        [DefaultSerialization("UserComment")]
        private string _stUserComment;

        public string UserComment { get => _stUserComment; set => _stUserComment = value; }

        private sealed class DataElementCollection : IDataElementCollection
        {
            private readonly DataElement[] _elements;

            public DataElementCollection(DataElement[] elements)
            {
                _elements = elements;
            }

            public int Count => _elements.Length;

            public IDataElement this[int nIndex] => _elements[nIndex];

            public IDataElement this[string stIdentifier] => _elements.FirstOrDefault(e => e._stIdentifier == stIdentifier);

            public bool Contains(string stIdentifier) => this[stIdentifier] != null;

            public System.Collections.IEnumerator GetEnumerator() => _elements.GetEnumerator();
        }

        /// <summary>Makes the element of the type; the description's structure types (Types/StructType) give the components.</summary>
        internal static T Create<T>(T element, string stIdentifier, string stVisibleName, string stType, string stDefault, XElement types) where T : DataElement
        {
            element._stIdentifier = stIdentifier;
            element._stVisibleName = stVisibleName;
            element._stType = stType;
            element._stDefault = stDefault;
            XElement structType = types?.Elements("StructType").FirstOrDefault(s => (string)s.Attribute("Name") == stType);
            if (structType != null)
            {
                element._components = structType.Elements("Component")
                    .Select(c => Create(new DataElement(), (string)c.Attribute("Identifier"), (string)c.Attribute("Name"), (string)c.Attribute("Type"), (string)c.Element("Default"), types))
                    .ToArray();
                if (stDefault != null)
                {
                    element.Value = stDefault;
                    element.TakeValuesAsDefaults();
                }
            }
            else
                element._stValue = stDefault ?? Zero(stType);
            XElement bitfield = types?.Elements("BitfieldType").FirstOrDefault(s => (string)s.Attribute("Name") == stType);
            if (bitfield != null)
                element._lBitfieldSize = BitSize((string)bitfield.Attribute("BaseType"));
            return element;
        }

        /// <summary>The components' values given by the element's default become their defaults.</summary>
        private void TakeValuesAsDefaults()
        {
            foreach (DataElement component in _components)
            {
                if (component._components == null)
                    component._stDefault = component._stValue;
                else
                    component.TakeValuesAsDefaults();
            }
        }

        private static string Zero(string stType)
        {
            Match array = s_array.Match(stType ?? "");
            if (array.Success)
                return "[" + string.Join(",", Enumerable.Repeat(Zero(array.Groups[3].Value), int.Parse(array.Groups[2].Value) - int.Parse(array.Groups[1].Value) + 1)) + "]";
            string t = Bare(stType);
            return t == "BOOL" || t == "BIT" ? "FALSE" : t.StartsWith("STRING") ? "''" : "0";
        }

        private static string Bare(string stType) => (stType ?? "").Trim().ToUpperInvariant().Replace("STD:", "");

        private static long BitSize(string stType)
        {
            Match array = s_array.Match(stType ?? "");
            if (array.Success)
                return (long.Parse(array.Groups[2].Value) - long.Parse(array.Groups[1].Value) + 1) * BitSize(array.Groups[3].Value);
            Match str = s_string.Match(stType ?? "");
            if (str.Success)
                return 8 * (long.Parse(str.Groups[1].Value) + 1);
            switch (Bare(stType))
            {
                case "BOOL": case "BIT": return 1;
                case "BYTE": case "SINT": case "USINT": return 8;
                case "WORD": case "INT": case "UINT": return 16;
                case "DWORD": case "DINT": case "UDINT": case "REAL": return 32;
                case "LWORD": case "LINT": case "ULINT": case "LREAL": return 64;
                case "STRING": return 81 * 8;
                default: return 0;
            }
        }

        /// <summary>Splits at the commas that are not inside brackets, parentheses or quotes.</summary>
        internal static IEnumerable<string> SplitTopLevel(string stText)
        {
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < stText.Length; i++)
            {
                char c = stText[i];
                if (c == '\'')
                    quoted = !quoted;
                else if (!quoted && (c == '(' || c == '['))
                    depth++;
                else if (!quoted && (c == ')' || c == ']'))
                    depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    yield return stText.Substring(start, i - start);
                    start = i + 1;
                }
            }
            if (stText.Substring(start).Trim().Length > 0)
                yield return stText.Substring(start);
        }
    }
}
