namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The IDNs a producer sends, one idn element each.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "idnList")]
    public class idnList : idnListType
    {
    }

    /// <summary>
    /// The IDNs a consumer receives, one idn element each.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "consumeridnList")]
    public class consumeridnList : idnListType
    {
    }

    /// <summary>
    /// A list of IDNs (a slave's function groups), one idn element each.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "idnListType")]
    public class idnListType
    {
        [XmlElement(Type = typeof(string), ElementName = "idn", IsNullable = false)]
        public idnCollection idnCollection = new idnCollection();

        public string Add(string stIdn) => idnCollection.Add(stIdn);

        public bool Contains(string stIdn) => idnCollection.Contains(stIdn);

        [XmlIgnore()]
        public int Count => idnCollection.Count;

        public System.Collections.IEnumerator GetEnumerator() => idnCollection.GetEnumerator();
    }
}
