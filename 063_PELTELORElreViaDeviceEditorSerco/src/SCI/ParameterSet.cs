/*
 * Holds a device-editor configuration as plain objects that XmlSerializer maps to and from XML
 * elements: a master with its info, config, ring parameters, slaves, connections and process
 * mapping, plus the producer, consumer and parameter entries below it. XmlSerializer works on the
 * public double-underscore fields, which carry the XmlElement attributes. Application code uses
 * the XmlIgnore'd properties. Value-type setters also raise a paired "Specified" flag, and
 * object-typed getters create their child on first read, so reads and writes through the
 * properties decide which elements appear in the output. The typed ArrayList subclasses hold
 * repeated elements, and masterType.MakeSchemaCompliant passes down to its config and
 * mandatoryRingParameters children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    /// <summary>
    /// Class for the objects in the schema.
    /// <para>The class represents the schema element 'consumer' in schema '&lt;deviceEditorSercos3.xsd.xml&gt;'.</para>
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="consumer")]
    public class consumer
    {
        #region Public properties

        /// <summary>
        /// This field and its Specified flag are both XmlIgnore'd, so XmlSerializer neither writes
        /// nor reads them; the value exists only in memory and is normally changed through
        /// assignedConnectionCapability.
        /// </summary>
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public UInt32 __assignedConnectionCapability;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __assignedConnectionCapabilitySpecified;

        /// <summary>
        /// Assigning through the property also sets the flag to true, so an explicit assignment,
        /// even of 0, can be told apart from the untouched default; nothing in this class sets the
        /// flag back to false.
        /// </summary>
        [XmlIgnore()]
        public UInt32 assignedConnectionCapability
        {
            get { return __assignedConnectionCapability; }
            set { __assignedConnectionCapability = value;
            __assignedConnectionCapabilitySpecified = true; }
        }
        
        /// <summary>
        /// XmlSerializer maps the "integer" data type to a string, so the address is held as text.
        /// Because IsNullable is false, a null value makes the serializer leave the element out,
        /// while an empty string writes an empty element.
        /// </summary>
        [XmlElement(ElementName="SERCOSaddress", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "integer")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public String __SERCOSaddress;
        
        [XmlIgnore()]
        public String SERCOSaddress
        {
            get { return __SERCOSaddress; }
            set { __SERCOSaddress = value;}
        }
        
        /// <summary>
        /// The flag below follows XmlSerializer's field-name-plus-"Specified" pattern, so setup is
        /// written only while the flag is true, and on reading the serializer sets the flag when
        /// the element is present. A consumer whose setup was never assigned or read therefore
        /// writes no setup element.
        /// </summary>
        [XmlElement(ElementName="setup", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedInt")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public UInt32 __setup;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __setupSpecified;

        [XmlIgnore()]
        public UInt32 setup
        {
            get { return __setup; }
            // Any assigned value, including 0, turns the flag on, so after this setter runs the
            // setup element always appears in output.
            set { __setup = value;
            __setupSpecified = true; }
        }
        
        /// <summary>
        /// The unsignedByte schema type spans 0 to 255, which is the full range of byte, so any
        /// byte value can be written. Like setup, it is written only while its Specified flag is
        /// true.
        /// </summary>
        [XmlElement(ElementName="connectionInstance", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedByte")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public byte __connectionInstance;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __connectionInstanceSpecified;

        [XmlIgnore()]
        public byte connectionInstance
        {
            get { return __connectionInstance; }
            set { __connectionInstance = value;
            __connectionInstanceSpecified = true; }
        }
        
        /// <summary>
        /// The serializer uses this field directly, so a null field omits the idnList element
        /// entirely.
        /// </summary>
        [XmlElement(Type=typeof(consumeridnList), ElementName="idnList", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public consumeridnList __idnList;

        [XmlIgnore()]
        public consumeridnList idnList
        {
            // The getter creates an empty consumeridnList on first read, so merely reading
            // idnList, for example to test it, makes an idnList element appear in later output.
            // Assigning null through the setter removes it again until the next read.
            get {
                if (__idnList == null) {
                    __idnList = new consumeridnList();
                }
                return __idnList;
            }
            set { __idnList = value; }
        }
        
        /// <summary>
        /// Uses the same Specified pairing: written only after the setter below has run or after
        /// the element was read from XML.
        /// </summary>
        [XmlElement(ElementName="allowedDataLosses", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedInt")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public UInt32 __allowedDataLosses;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __allowedDataLossesSpecified;

        [XmlIgnore()]
        public UInt32 allowedDataLosses
        {
            get { return __allowedDataLosses; }
            set { __allowedDataLosses = value;
            __allowedDataLossesSpecified = true; }
        }
        
        /// <summary>
        /// Uses the same Specified pairing. A producerCycleTime of 0 is written only if it was
        /// explicitly assigned.
        /// </summary>
        [XmlElement(ElementName="producerCycleTime", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedInt")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public UInt32 __producerCycleTime;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __producerCycleTimeSpecified;

        [XmlIgnore()]
        public UInt32 producerCycleTime
        {
            get { return __producerCycleTime; }
            set { __producerCycleTime = value;
            __producerCycleTimeSpecified = true; }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// The constructor sets only SERCOSaddress, so a new consumer always emits a SERCOSaddress
        /// element. All Specified flags start false and idnList starts null, so no other element is
        /// written until its member is set or, for idnList, read.
        /// </summary>
        public consumer()
        {
            
            SERCOSaddress = string.Empty;
        }
        
        #endregion
        #region Auxiliary methods
        
        /// <summary>
        /// The body is empty, so calling it leaves the object unchanged. The
        /// masterType.MakeSchemaCompliant shown below does not call it.
        /// </summary>
        public void MakeSchemaCompliant()
        {
            
        }
        #endregion
    }
    /// <summary>
    /// Class for the objects in the schema.
    /// <para>The class represents the schema element 'producer' in schema '&lt;deviceEditorSercos3.xsd.xml&gt;'.</para>
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="producer")]
    public class producer
    {
        #region Public properties

        /// <summary>
        /// Mirrors the consumer pair: both fields are XmlIgnore'd, so this value is never written
        /// to or read from XML.
        /// </summary>
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public UInt32 __assignedConnectionCapability;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __assignedConnectionCapabilitySpecified;

        [XmlIgnore()]
        public UInt32 assignedConnectionCapability
        {
            get { return __assignedConnectionCapability; }
            // Assigning sets the flag, which stays true from then on.
            set {
                __assignedConnectionCapability = value;
                __assignedConnectionCapabilitySpecified = true;
            }
        }
        
        /// <summary>
        /// Held as text because XmlSerializer maps "integer" to string. A null value omits the
        /// element and an empty string writes an empty one.
        /// </summary>
        [XmlElement(ElementName="SERCOSaddress", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "integer")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __SERCOSaddress;

        [XmlIgnore()]
        public string SERCOSaddress
        {
            get { return __SERCOSaddress; }
            set { __SERCOSaddress = value;}
        }
        
        /// <summary>
        /// Written only while __setupSpecified is true, which the setter below or deserialization
        /// of a present element turns on.
        /// </summary>
        [XmlElement(ElementName="setup", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedInt")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public UInt32 __setup;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __setupSpecified;

        [XmlIgnore()]
        public UInt32 setup
        {
            get { return __setup; }
            set {
                __setup = value;
                __setupSpecified = true;
            }
        }
        
        /// <summary>
        /// The uint field and the UInt32 property are the same type. The element is written only
        /// while __producerCycleTimeSpecified is true.
        /// </summary>
        [XmlElement(ElementName="producerCycleTime", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedInt")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public uint __producerCycleTime;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __producerCycleTimeSpecified;

        [XmlIgnore()]
        public UInt32 producerCycleTime
        {
            get { return __producerCycleTime; }
            set {
                __producerCycleTime = value;
                __producerCycleTimeSpecified = true;
            }
        }
        
        /// <summary>
        /// Any byte value fits unsignedByte. The element is gated by its Specified flag like the
        /// other value fields.
        /// </summary>
        [XmlElement(ElementName="connectionInstance", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedByte")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public byte __connectionInstance;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __connectionInstanceSpecified;

        [XmlIgnore()]
        public byte connectionInstance
        {
            get { return __connectionInstance; }
            set {
                __connectionInstance = value;
                __connectionInstanceSpecified = true;
            }
        }
        
        /// <summary>
        /// Here the element type is idnList, where consumer uses consumeridnList. A null field
        /// omits the element.
        /// </summary>
        [XmlElement(Type=typeof(idnList), ElementName="idnList", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public idnList __idnList;

        [XmlIgnore()]
        public idnList idnList
        {
            // The property shares its name with its type, and within new idnList() the name still
            // resolves to the type. The first read creates an empty list, which is then serialized
            // as an empty element.
            get {
                if (__idnList == null) {
                    __idnList = new idnList();
                }
                return __idnList;
            }
            set { __idnList = value; }
        }
        #endregion
        #region Constructor
        
        /// <summary>
        /// Only SERCOSaddress is initialized, so a new producer writes just that element until
        /// other members are set or idnList is read.
        /// </summary>
        public producer()
        {
            SERCOSaddress = string.Empty;
        }
        
        #endregion
        #region Auxiliary methods
        
        /// <summary>
        /// The body is empty, so calling it has no effect.
        /// </summary>
        public void MakeSchemaCompliant()
        {
        }
        #endregion
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class parameterTypeCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Appends at the end and returns the same reference, so a caller can add and then fill in
        /// the entry. ArrayList also accepts null, which is stored like any other item.
        /// </summary>
        public parameterType Add(parameterType obj)
        {
            base.Add(obj);
            return obj;
        }

        /// <summary>
        /// Builds a parameterType through its constructor, which sets idn to an empty string and
        /// marks action as specified, then appends it and returns it for further setup.
        /// </summary>
        public parameterType Add()
        {
            return Add(new parameterType());
        }

        /// <summary>
        /// The index must lie from 0 to Count inclusive, and Count appends. Any other index makes
        /// ArrayList throw ArgumentOutOfRangeException.
        /// </summary>
        public void Insert(int index, parameterType obj)
        {
            base.Insert(index, obj);
        }

        /// <summary>
        /// Removes only the first element that Equals reports as a match. If none matches, nothing
        /// happens and no exception is thrown.
        /// </summary>
        public void Remove(parameterType obj)
        {
            base.Remove(obj);
        }

        /// <summary>
        /// The new indexer hides ArrayList's object indexer and casts on read. An item of another
        /// type stored through ArrayList's own object-typed members makes this getter throw
        /// InvalidCastException, and an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public new parameterType this[int index]
        {
            get { return (parameterType)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class variableTypeCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Returns the same reference it stored, so the caller can keep configuring the entry after
        /// adding it.
        /// </summary>
        public variableType Add(variableType obj)
        {
            base.Add(obj);
            return obj;
        }

        /// <summary>
        /// Appends a variableType built by its parameterless constructor and returns it.
        /// </summary>
        public variableType Add()
        {
            return Add(new variableType());
        }

        public void Insert(int index, variableType obj)
        {
            base.Insert(index, obj);
        }

        public void Remove(variableType obj)
        {
            base.Remove(obj);
        }

        /// <summary>
        /// Casts on read, so only variableType items, or null, can be read back through this
        /// indexer.
        /// </summary>
        public new variableType this[int index]
        {
            get { return (variableType)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class idnCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// There is no parameterless Add here, so each entry is a string supplied by the caller.
        /// </summary>
        public string Add(string obj)
        {
            base.Add(obj);
            return obj;
        }

        public void Insert(int index, string obj)
        {
            base.Insert(index, obj);
        }

        /// <summary>
        /// String comparison is by value, so for the list a, b, a, calling Remove("a") leaves b, a:
        /// only the first match goes.
        /// </summary>
        public void Remove(string obj)
        {
            base.Remove(obj);
        }

        public new String this[int index]
        {
            get { return (String)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class slaveCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Returns the added slave, so a caller can use the result of slaveCollection.Add()
        /// straight away.
        /// </summary>
        public slave Add(slave obj)
        {
            base.Add(obj);
            return obj;
        }

        public slave Add()
        {
            // Appends a slave built by its parameterless constructor.
            return Add(new slave());
        }

        public void Insert(int index, slave obj)
        {
            base.Insert(index, obj);
        }

        public void Remove(slave obj)
        {
            base.Remove(obj);
        }

        /// <summary>
        /// Hides the object indexer with a cast to slave, so the getter throws InvalidCastException
        /// for any other stored type.
        /// </summary>
        public new slave this[int index]
        {
            get { return (slave)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class dataCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Stores caller-supplied strings, and null is accepted.
        /// </summary>
        public string Add(string obj)
        {
            base.Add(obj);
            return obj;
        }

        public void Insert(int index, string obj)
        {
            base.Insert(index, obj);
        }

        public void Remove(string obj)
        {
            // Removes the first value-equal string and does nothing when none is present.
            base.Remove(obj);
        }

        public new String this[int index]
        {
            get { return (String)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class connectionCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Returns the same connection reference it appended.
        /// </summary>
        public connection Add(connection obj)
        {
            base.Add(obj);
            return obj;
        }

        public connection Add()
        {
            // Creates and appends a default connection, then returns it.
            return Add(new connection());
        }

        public void Insert(int index, connection obj)
        {
            base.Insert(index, obj);
        }

        public void Remove(connection obj)
        {
            base.Remove(obj);
        }

        public new connection this[int index]
        {
            get { return (connection)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class SCPclassificationCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Returns the stored SCPclassification reference, so changes made to it show in the
        /// collection.
        /// </summary>
        public SCPclassification Add(SCPclassification obj)
        {
            base.Add(obj);
            return obj;
        }

        public SCPclassification Add()
        {
            // Appends a SCPclassification built by its parameterless constructor.
            return Add(new SCPclassification());
        }

        public void Insert(int index, SCPclassification obj)
        {
            base.Insert(index, obj);
        }

        public void Remove(SCPclassification obj)
        {
            base.Remove(obj);
        }

        public new SCPclassification this[int index]
        {
            get { return (SCPclassification)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class offsetInsideIDNCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Values are boxed when stored, and the returned number is only a copy. To change a stored
        /// entry, assign through the indexer.
        /// </summary>
        public UInt32 Add(UInt32 obj)
        {
            base.Add(obj);
            return obj;
        }

        public UInt32 Add()
        {
            // The u suffix makes the boxed value UInt32. A boxed int 0 would make the indexer's
            // unboxing cast throw InvalidCastException.
            return Add(0u);
        }

        public void Insert(int index, UInt32 obj)
        {
            base.Insert(index, obj);
        }

        /// <summary>
        /// Boxed UInt32 values compare by value, so for 3, 5, 5, calling Remove(5) leaves 3, 5.
        /// </summary>
        public void Remove(UInt32 obj)
        {
            base.Remove(obj);
        }

        public new UInt32 this[int index]
        {
            // Unboxing requires each stored item to be a UInt32. Items added through ArrayList's
            // object-typed Add as another numeric type fail here.
            get { return (UInt32)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class FSPTypeVersionCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Returns the added FSPTypeVersion reference for further setup.
        /// </summary>
        public FSPTypeVersion Add(FSPTypeVersion obj)
        {
            base.Add(obj);
            return obj;
        }

        public FSPTypeVersion Add()
        {
            // Creates a default FSPTypeVersion, appends it and returns it.
            return Add(new FSPTypeVersion());
        }

        public void Insert(int index, FSPTypeVersion obj)
        {
            base.Insert(index, obj);
        }

        public void Remove(FSPTypeVersion obj)
        {
            base.Remove(obj);
        }

        public new FSPTypeVersion this[int index]
        {
            get { return (FSPTypeVersion)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class lengthCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// As in offsetInsideIDNCollection, the value is boxed and the return is a copy of what was
        /// passed.
        /// </summary>
        public UInt32 Add(UInt32 obj)
        {
            base.Add(obj);
            return obj;
        }

        public UInt32 Add()
        {
            // Adds a zero length typed as UInt32, so the indexer's unboxing cast succeeds.
            return Add(0u);
        }

        public void Insert(int index, UInt32 obj)
        {
            base.Insert(index, obj);
        }

        /// <summary>
        /// Compares boxed values, so only the first entry equal to the given length is removed.
        /// </summary>
        public void Remove(UInt32 obj)
        {
            base.Remove(obj);
        }

        public new UInt32 this[int index]
        {
            get { return (UInt32)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for a schema collection.
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class consumerCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// Returns the stored consumer so its properties can be set after adding.
        /// </summary>
        public consumer Add(consumer obj)
        {
            base.Add(obj);
            return obj;
        }

        public consumer Add()
        {
            // The new consumer's constructor has already set SERCOSaddress to an empty string.
            return Add(new consumer());
        }

        public void Insert(int index, consumer obj)
        {
            base.Insert(index, obj);
        }

        public void Remove(consumer obj)
        {
            base.Remove(obj);
        }

        public new consumer this[int index]
        {
            get { return (consumer)base[index]; }
            set { base[index] = value; }
        }
    }
    /// <summary>
    /// Class for the objects in the schema.
    /// <para>The class represents the schema element 'parameterType' in schema '&lt;deviceEditorSercos3.xsd.xml&gt;'.</para>
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="parameterType")]
    public class parameterType {
        #region Public properties
        
        /// <summary>
        /// A null idn would omit the element. The constructor sets it to an empty string, so a new
        /// parameterType writes an empty idn element.
        /// </summary>
        [XmlElement(ElementName="idn", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public String __idn;
        
        [XmlIgnore()]
        public String idn {
            get { return __idn; }
            set { __idn = value;}
        }
        
        /// <summary>
        /// The field is paired with __actionSpecified, so XmlSerializer writes action only while
        /// that flag is true and sets the flag when it reads the element.
        /// </summary>
        [XmlElement(ElementName="action", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public actionType __action;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __actionSpecified;

        [XmlIgnore()]
        public actionType action
        {
            // The setter raises the flag, but the constructor has already set it, so for a new
            // object the flag is true even before any assignment.
            get { return __action; }
            set { __action = value;
            __actionSpecified = true; }
        }
        
        /// <summary>
        /// Written only while __dbElementSpecified is true. The setter below is the only place in
        /// this class that sets it.
        /// </summary>
        [XmlElement(ElementName="dbElement", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedInt")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public UInt32 __dbElement;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __dbElementSpecified;

        [XmlIgnore()]
        public UInt32 dbElement
        {
            get { return __dbElement; }

            set
            {
                __dbElement = value;

                __dbElementSpecified = true;
            }
        }
        
        /// <summary>
        /// The serializer sees only this field, so the comment element appears only once it is
        /// non-null.
        /// </summary>
        [XmlElement(Type=typeof(stringLcId), ElementName="comment", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public stringLcId __comment;

        [XmlIgnore()]
        public stringLcId comment
        {
            // The first read creates an empty stringLcId, so reading comment adds a comment
            // element to later output.
            get {
                if (__comment == null) {
                    __comment = new stringLcId();
                }
                return __comment;
            }
            set { __comment = value; }
        }
        
        /// <summary>
        /// byteSize is gated by its Specified flag, so a size of 0 appears in XML only if it was
        /// explicitly assigned.
        /// </summary>
        [XmlElement(ElementName="byteSize", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "unsignedInt")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public UInt32 __byteSize;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __byteSizeSpecified;

        [XmlIgnore()]
        public UInt32 byteSize
        {
            get { return __byteSize; }

            set
            {
                __byteSize = value;

                __byteSizeSpecified = true;
            }
        }
        
        /// <summary>
        /// The schema boolean is written as "true" or "false", and only once the flag has been set.
        /// </summary>
        [XmlElement(ElementName="abortIfError", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __abortIfError;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __abortIfErrorSpecified;

        [XmlIgnore()]
        public bool abortIfError
        {
            get { return __abortIfError; }
            set { __abortIfError = value;
            __abortIfErrorSpecified = true; }
        }
        
        /// <summary>
        /// Signed int, so negative values are representable. Like the other value fields, it is
        /// written only after explicit assignment or deserialization.
        /// </summary>
        [XmlElement(ElementName="gotoIfError", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public int __gotoIfError;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool __gotoIfErrorSpecified;

        [XmlIgnore()]
        public int gotoIfError
        {
            get { return __gotoIfError; }

            set
            {
                __gotoIfError = value;

                __gotoIfErrorSpecified = true;
            }
        }
        
        /// <summary>
        /// hexBinary writes the bytes as hexadecimal text, for example bytes 0x0A, 0xFF become
        /// "0AFF". There is no Specified flag, so the element appears exactly when the array is
        /// non-null, and an empty array writes an empty element.
        /// </summary>
        [XmlElement(ElementName="dataMask", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "hexBinary")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public byte[] __dataMask;
        
        [XmlIgnore()]
        public byte[] dataMask {
            // Getter and setter pass the array reference straight through, so changes made through
            // it after assignment show up in what is serialized.
            get { return __dataMask; }
            set { __dataMask = value;}
        }
        
        /// <summary>
        /// Uses the same hexBinary encoding and null rule as dataMask, and nothing here relates the
        /// lengths of the two arrays.
        /// </summary>
        [XmlElement(ElementName="data", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "hexBinary")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public byte[] __data;
        
        [XmlIgnore()]
        public byte[] data {
            get { return __data; }
            set { __data = value;}
        }
        #endregion
        #region Constructor

        /// <summary>
        /// The constructor sets __actionSpecified directly without assigning action, so a new
        /// parameterType writes an action element holding default(actionType) unless action is
        /// assigned. idn is set to empty so its element is also written.
        /// </summary>
        public parameterType()
        {
            
            idn = string.Empty;
            __actionSpecified = true;
        }
        
        #endregion
        #region Auxiliary methods
        
        /// <summary>
        /// The body is empty, and the masterType.MakeSchemaCompliant shown here does not call it
        /// for ring parameters.
        /// </summary>
        public void MakeSchemaCompliant()
        {
            
        }
        #endregion
    }
    /// <summary>
    /// Class for the objects in the schema.
    /// <para>The class represents the schema element 'masterType' in schema '&lt;deviceEditorSercos3.xsd.xml&gt;'.</para>
    /// </summary>
    [Serializable()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="masterType")]
    public class masterType {
        #region Public properties
        
        /// <summary>
        /// The first read of the info property below creates an info whose name and firmwareVersion
        /// are empty strings.
        /// </summary>
        [XmlElement(Type=typeof(info), ElementName="info", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public info __info;

        [XmlIgnore()]
        public info info
        {
            // The lazy creation means reading info makes an info element appear in output even
            // when nothing else was set.
            get {
                if (__info == null) {
                    __info = new info();
                }
                return __info;
            }
            set { __info = value; }
        }
        
        [XmlElement(Type=typeof(config), ElementName="config", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public config __config;

        [XmlIgnore()]
        public config config
        {
            // Creating config on first read is also what lets MakeSchemaCompliant below call it
            // without a null check.
            get {
                if (__config == null) {
                    __config = new config();
                }
                return __config;
            }
            set { __config = value; }
        }
        
        [XmlElement(Type=typeof(mandatoryRingParameters), ElementName="mandatoryRingParameters", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public mandatoryRingParameters __mandatoryRingParameters;

        [XmlIgnore()]
        public mandatoryRingParameters mandatoryRingParameters
        {
            // Reading creates the child on demand, so once read it is always serialized.
            get {
                if (__mandatoryRingParameters == null) {
                    __mandatoryRingParameters = new mandatoryRingParameters();
                }
                return __mandatoryRingParameters;
            }
            set { __mandatoryRingParameters = value; }
        }
        
        /// <summary>
        /// Because the field is a collection and XmlElement names the item type, each parameterType
        /// is written as its own ringParameter element directly inside masterType, with no wrapping
        /// element. Deserialization adds the items read to this collection.
        /// </summary>
        [XmlElement(Type=typeof(parameterType), ElementName="ringParameter", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public parameterTypeCollection __ringParameterCollection;

        [XmlIgnore()]
        public parameterTypeCollection ringParameterCollection
        {
            // A null or empty collection writes no ringParameter elements. The getter replaces
            // null with an empty collection.
            get {
                if (__ringParameterCollection == null) {
                    __ringParameterCollection = new parameterTypeCollection();
                }
                return __ringParameterCollection;
            }
            set { __ringParameterCollection = value; }
        }
        
        /// <summary>
        /// Each slave is written as a separate slave element at this level, and a null or empty
        /// collection produces none.
        /// </summary>
        [XmlElement(Type=typeof(slave), ElementName="slave", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public slaveCollection __slaveCollection;

        [XmlIgnore()]
        public slaveCollection slaveCollection
        {
            get {
                if (__slaveCollection == null) {
                    __slaveCollection = new slaveCollection();
                }
                return __slaveCollection;
            }
            set { __slaveCollection = value; }
        }
        
        /// <summary>
        /// Connections are flattened the same way into repeated connection elements.
        /// </summary>
        [XmlElement(Type=typeof(connection), ElementName="connection", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public connectionCollection __connectionCollection;

        [XmlIgnore()]
        public connectionCollection connectionCollection
        {
            get {
                if (__connectionCollection == null) {
                    __connectionCollection = new connectionCollection();
                }
                return __connectionCollection;
            }
            set { __connectionCollection = value; }
        }
        
        /// <summary>
        /// A null field omits processMapping. Reading the property below creates it and so adds the
        /// element.
        /// </summary>
        [XmlElement(Type=typeof(processMapping), ElementName="processMapping", IsNullable=false, Form=XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public processMapping __processMapping;

        [XmlIgnore()]
        public processMapping processMapping
        {
            get {
                if (__processMapping == null) {
                    __processMapping = new processMapping();
                }
                return __processMapping;
            }
            set { __processMapping = value; }
        }
        #endregion
        #region Auxiliary methods

        /// <summary>
        /// Goes through the config and mandatoryRingParameters properties, so a null child is
        /// created first and is then serialized. info, processMapping and the three collections are
        /// not visited.
        /// </summary>
        public void MakeSchemaCompliant()
        {
            config.MakeSchemaCompliant();
            mandatoryRingParameters.MakeSchemaCompliant();
        }
        #endregion
    }
    /// <summary>
    /// Class for the objects in the schema.
    /// <para>The class represents the schema element 'info' in schema '&lt;deviceEditorSercos3.xsd.xml&gt;'.</para>
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="info")]
    public class info {
        #region Public properties
        
        /// <summary>
        /// The constructor sets name to an empty string, so a new info writes an empty name
        /// element.
        /// </summary>
        [XmlElement(ElementName="name", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __name;
        
        [XmlIgnore()]
        public string name {
            get { return __name; }
            set { __name = value;}
        }
        
        /// <summary>
        /// Held as text because XmlSerializer maps "integer" to string. It stays null, and so is
        /// omitted, until it is assigned.
        /// </summary>
        [XmlElement(ElementName="vendorCode", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "integer")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __vendorCode;
        
        [XmlIgnore()]
        public string vendorCode {
            get { return __vendorCode; }
            set { __vendorCode = value;}
        }
        
        /// <summary>
        /// No default is set, so a null deviceID leaves the element out.
        /// </summary>
        [XmlElement(ElementName="deviceID", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __deviceID;
        
        [XmlIgnore()]
        public string deviceID {
            get { return __deviceID; }
            set { __deviceID = value;}
        }
        
        /// <summary>
        /// Starts as an empty string, so the element is written even before a version is assigned.
        /// </summary>
        [XmlElement(ElementName="firmwareVersion", IsNullable=false, Form=XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string __firmwareVersion;
        
        [XmlIgnore()]
        public string firmwareVersion {
            get { return __firmwareVersion; }
            set { __firmwareVersion = value;}
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Only name and firmwareVersion are initialized, so a new info writes those two elements
        /// while vendorCode and deviceID stay null and are omitted.
        /// </summary>
        public info()
        {
            
            name = string.Empty;
            firmwareVersion = string.Empty;
        }
        
        #endregion
        #region Auxiliary methods
        
        /// <summary>
        /// The body is empty, and masterType.MakeSchemaCompliant does not call it.
        /// </summary>
        public void MakeSchemaCompliant()
        {
            
        }
        #endregion
    }
}
