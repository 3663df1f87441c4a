// Stand-in for the host platform: a parameter or one element of a structured parameter; its value
// is IEC text.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDataElement
    {
        /// <summary>The value as an IEC literal; a structure gives its components, e.g. "(a:=1, b:=[1,2])".</summary>
        string Value { get; set; }

        /// <summary>The component of a structure; null when there is none of that name.</summary>
        IDataElement this[string stIdentifier] { get; }

        string Identifier { get; }

        string VisibleName { get; }

        /// <summary>The IEC type, e.g. "std:BYTE", "std:ARRAY[0..1] OF BYTE" or the name of a structure.</summary>
        string BaseType { get; }

        bool IsRangeType { get; }

        string MinValue { get; }

        string MaxValue { get; }

        bool IsEnumeration { get; }

        /// <summary>The size of the element's data in bits.</summary>
        long GetBitSize();

        /// <summary>The value the device description gives.</summary>
        string DefaultValue { get; }

        bool HasSubElements { get; }

        /// <summary>The components of a structure, by position or identifier.</summary>
        IDataElementCollection SubElements { get; }

        /// <summary>The IEC variables the element is mapped to.</summary>
        IIoMapping IoMapping { get; }

        /// <summary>The IEC type as a declaration names it, e.g. "INT".</summary>
        string GetTypeString();

        /// <summary>The description's text for the element.</summary>
        string Description { get; }

        /// <summary>The comment the user gave the element.</summary>
        string UserComment { get; set; }
    }
}
