/*
 * Wraps a dataCollection of strings that is serialized as repeated data elements and offers
 * list-style operations over it. Every operation goes through the dataCollection property, which
 * creates the collection on first use. Because of this, a fresh or deserialized-empty instance
 * acts as an empty list instead of failing on null. MakeSchemaCompliant ensures that at least one
 * data element is written.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [XmlTypeAttribute(TypeName="stringListType"), EditorBrowsable(EditorBrowsableState.Advanced)]
    public class stringListType 
    {
        #region Public Fields

        /// <summary>
        /// XmlElement on a collection writes each string as its own data element, with no wrapping
        /// element around the list.
        /// </summary>
        [XmlElementAttribute(Type=typeof(string), ElementName="data", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, DataType="string"), EditorBrowsable(EditorBrowsableState.Advanced)]
        public SCI.dataCollection __dataCollection;

        #endregion

        #region Public Methods

        /// <summary>
        /// DispId -4 marks this as the COM enumerator member, so COM clients can iterate the list.
        /// </summary>
        [DispId(-4)]
        public IEnumerator GetEnumerator()
        {
            return dataCollection.GetEnumerator();
        }

        public string Add(string obj)
        {
            return dataCollection.Add(obj);
        }
        #endregion

        #region Public Properties

        [XmlIgnoreAttribute()]
        public string this[int index]
        {
            get { return dataCollection[index]; }
        }

        [XmlIgnoreAttribute()]
        public int Count
        {
            get { return dataCollection.Count; }
        }
        #endregion

        #region Public Methods
        public void Clear()
        {
            dataCollection.Clear();            
        }
        /// <summary>
        /// Looks up the string at index and then removes it by value rather than by position,
        /// returning the string it looked up.
        /// </summary>
        public string Remove(int index)
        {
            string obj = dataCollection[index];
            dataCollection.Remove(obj);
            return obj;
        }
        public void Remove(object obj)
        {
            dataCollection.Remove(obj);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Creates the collection on first read, so every member above can use it without a null
        /// check.
        /// </summary>
        [XmlIgnoreAttribute()]
        public SCI.dataCollection dataCollection
        {
            get 
            { 
                if (__dataCollection == null)
                {
                    __dataCollection = new SCI.dataCollection();
                }
                return __dataCollection; 
            }
            set { __dataCollection = value; }
        }

        #endregion

        #region Public Constructors

        public stringListType()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// When the list is empty, adds one empty string, so a Count of 0 becomes 1 and one empty
        /// data element is written; a non-empty list is left unchanged.
        /// </summary>
        public void MakeSchemaCompliant()
        {
            if (dataCollection.Count == 0)
                dataCollection.Add("");
        }

        #endregion
    }
}
