/*
 * Lets a Windows Forms PropertyGrid edit a keyed set of values that can change at run time,
 * instead of fixed class properties. PropertyContainer is a dictionary of CustomProperty objects
 * keyed by each property's Key. As an ICustomTypeDescriptor it gives the grid one
 * CustomPropertyDescriptor for each visible property, and answers every other descriptor query
 * with the TypeDescriptor defaults for the container itself. Each descriptor reads and writes
 * straight through to its CustomProperty; numeric types are shown as strings and edited text is
 * converted back with the invariant culture. Assigning a Value raises the property's
 * PropertyValueChanged event, which the container passes on to its own subscribers, but only for
 * properties added through its Add. GenericCustomProperty clamps values to an optional range, and
 * StringCustomProperty can offer a drop-down list through ComboBoxConverter or a multiline editor.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;


namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// helper class for PropertyGrid
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Maps the type to its TypeCode and accepts only the eleven integer and floating codes
        /// listed. Type.GetTypeCode reports an enum by its underlying integer type, so enum types
        /// also count as numeric here. A null type yields TypeCode.Empty and therefore false.
        /// </summary>
        public static bool IsNumericType(Type type)
        {
            Type.GetTypeCode(type);

            var typeCode = Type.GetTypeCode(type);

            switch (typeCode)
            {
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Byte:
                case TypeCode.SByte:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only the three floating codes, a subset of IsNumericType. SetValue uses it to
        /// decide whether a comma typed as the decimal separator is turned into a point.
        /// </summary>
        public static bool IsFloatingType(Type type)
        {
            Type.GetTypeCode(type);

            TypeCode objType = Type.GetTypeCode(type);
            switch (objType)
            {
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// event that will be thrown when the value of a CustomProperty changes
    /// </summary>
    public class PropertyValueChangedArgs : EventArgs
    {
        /// <summary>
        /// The property whose Value was assigned. The container forwards the same args object with
        /// itself as sender, so handlers find the originating property here.
        /// </summary>
        public CustomProperty ChangedProperty;

        public PropertyValueChangedArgs(CustomProperty Property)
        {
            ChangedProperty = Property;
        }
    }

    /// <summary>
    /// delegate for the event that is thrown when the value of any CustomProperty changes
    /// </summary>
    public delegate void PropertyValueChangedHandler(object sender, PropertyValueChangedArgs e);
    
    /// <summary>
    /// container for CustomProperties, implements ICustomTypeDescriptor
    /// </summary>
    public class PropertyContainer : System.Collections.Generic.Dictionary<uint, CustomProperty>, ICustomTypeDescriptor
    {
        /// <summary>
        /// occurs when the value of any contained CustomProperty changes
        /// </summary>
        public event PropertyValueChangedHandler PropertyValueChanged;

        /// <summary>
        /// Raised only from Property_PropertyValueChanged, that is, when a property subscribed in
        /// Add changes.
        /// </summary>
        protected virtual void OnPropertyValueChanged(PropertyValueChangedArgs e)
        {
            PropertyValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// base.Add throws on a duplicate Key before the subscription line runs, so a rejected
        /// property is never hooked up. Entries stored through the indexer or the inherited
        /// two-argument Add are not subscribed, so their changes are not forwarded.
        /// </summary>
        public void Add(CustomProperty Property)
        {
            base.Add(Property.Key, Property);

            Property.PropertyValueChanged += new PropertyValueChangedHandler(Property_PropertyValueChanged);
        }

        void Property_PropertyValueChanged(object sender, PropertyValueChangedArgs e)
        {
            OnPropertyValueChanged(e);
        }

        /// <summary>
        /// Hides the dictionary's Remove with new, so the event is unsubscribed only when this is
        /// called through a PropertyContainer reference. Returns false for an unknown key, and also
        /// for a key stored with a null value, which then stays in the dictionary.
        /// </summary>
        public new bool Remove(uint uiKey)
        {
            CustomProperty Property = null;
            TryGetValue(uiKey, out Property);

            if (Property != null)
            {
                Property.PropertyValueChanged -= Property_PropertyValueChanged;

                return base.Remove(uiKey);
            }

            return false;
        }

        #region ICustomTypeDescriptor Members

        /// <summary>
        /// These members pass noCustomTypeDesc = true so that TypeDescriptor describes the
        /// container's own class instead of calling back into this ICustomTypeDescriptor
        /// implementation.
        /// </summary>
        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Builds the grid's rows: a property with IsVisible false gets no descriptor and so no
        /// row. The attributes argument is not used as a filter; it is handed to each descriptor as
        /// that descriptor's attribute set.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var PropertyDescriptors = new List<PropertyDescriptor>();

            CustomProperty Property = null;

            foreach (var item in this.Values)
            {
                if (item.IsVisible)
                {
                    // A foreach iteration variable cannot be passed by ref, so each item is first
                    // copied into this local.
                    Property = item;
                    PropertyDescriptors.Add(new CustomPropertyDescriptor(ref Property, attributes));
                }
            }

            return new PropertyDescriptorCollection(PropertyDescriptors.ToArray());
        }

        /// <summary>
        /// Unlike the overload above, this one returns the reflected properties of the dictionary
        /// class itself, not the custom properties.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true);
        }

        /// <summary>
        /// The grid passes this owner as the component to GetValue and SetValue, which ignore it
        /// and use their stored CustomProperty.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }

    /// <summary>
    /// PropertyDescriptor for CustomProperties
    /// </summary>
    public class CustomPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The descriptor's Name is fixed from Property.Name at construction, while DisplayName
        /// reads Property.Name on every call. The ref parameter is only read.
        /// </summary>
        public CustomPropertyDescriptor(ref CustomProperty Property, Attribute[] attrs)
            : base(Property.Name, attrs)
        {
            this.Property = Property;
        }

        public CustomProperty Property { get; }

        /// <summary>
        /// A property's own converter, such as the ComboBoxConverter of a drop-down string, takes
        /// precedence. Otherwise the base converter for PropertyType is used, which for numeric
        /// types is the string converter.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                if (Property.CustomConverter != null)
                {
                    return Property.CustomConverter;
                }

                return base.Converter;
            }
        }

        /// <summary>
        /// A property's own editor, for example the multiline string editor, takes precedence over
        /// the default editor for PropertyType.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            if (Property.CustomEditor != null)
            {
                return Property.CustomEditor;
            }

            return base.GetEditor(editorBaseType);
        }

        /// <summary>
        /// Together with the empty ResetValue, this makes the grid's reset command do nothing.
        /// ShouldSerializeValue returning false keeps values from being drawn in bold as changed.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return null; }
        }

        /// <summary>
        /// Numeric values are handed out as strings to match PropertyType. Int32 42 becomes "42".
        /// Double 1.5 is formatted in the current culture, so it may appear as "1,5", which
        /// SetValue turns back into "1.5" before converting.
        /// </summary>
        public override object GetValue(object component)
        {
            if (Helper.IsNumericType(Property.DataType))
            {
                return Property.Value.ToString();
            }
            else
            {
                return Property.Value;
            }
        }

        public override String Description
        {
            get { return Property.Description; }
        }

        public override String Category
        {
            get { return Property.Category; }
        }

        public override String DisplayName
        {
            get { return Property.Name; }
        }

        /// <summary>
        /// Also true when the grid has set ForceReadOnly on the property.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return Property.IsReadOnly;
            }
        }
        
        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }


        /// <summary>
        /// Any failure in the try block is swallowed: text that does not parse, a value out of
        /// range for the type, or a non-string value. The old value is then kept and no change
        /// event is raised. For example "3,25" on a Double becomes "3.25" and stores 3.25. "300" on
        /// a Byte throws on conversion and is dropped. On an Int32, "1,000" keeps its comma and is
        /// dropped as well.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            if (Helper.IsNumericType(this.Property.DataType))
            {
                // numeric values must be converted because they are displayed as text
                try
                {
                    string strVal = (string) value;

                    if (Helper.IsFloatingType(Property.DataType))
                    {
                        strVal = strVal.Replace(',', '.');
                    }

                    // The invariant culture makes the point the only accepted decimal separator,
                    // which is why commas are replaced first.
                    var cvrtd = TypeDescriptor.GetConverter(Property.DataType).ConvertFromInvariantString(strVal);

                    // For a GenericCustomProperty this assignment passes through its range
                    // clamping.
                    Property.Value = cvrtd;
                }
                catch { }
            }
            else
            {
                // all the other cases store the data in the format they are displayed
                Property.Value = value;
            }
        }

        /// <summary>
        /// Must stay consistent with GetValue and SetValue: numeric types are presented as string
        /// so that the grid edits them as text.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                if (Helper.IsNumericType(Property.DataType))
                {
                    // numeric types are displayed as text
                    return typeof(string);
                }

                return Property.DataType;
            }
        }
    }

    /// <summary>
    /// base class for a CustomProperty (needed for the editing of properties within a PropertyGrid)
    /// </summary>
    public abstract class CustomProperty
    {
        #region Protected Attributes

        protected string _sName = string.Empty;
        protected string _sCategory = string.Empty;
        protected string _sDescription = string.Empty;
        /// <summary>
        /// Has no public setter; subclasses assign it in their constructors. PropertyContainer.Add
        /// uses it as the dictionary key.
        /// </summary>
        protected uint _uiKey;
        protected bool _bVisible = true;
        protected bool _bReadOnly = false;
        /// <summary>
        /// Subclass constructors write this field directly, so the initial value raises no change
        /// event.
        /// </summary>
        protected object _objValue = null;
        protected Type _type = null;

        #endregion

        #region Events

        public event PropertyValueChangedHandler PropertyValueChanged;

        protected virtual void OnPropertyValueChanged(PropertyValueChangedArgs e)
        {
            PropertyValueChanged?.Invoke(this, e);
        }

        #endregion

        #region Members

        /// <summary>
        /// A null value from CustomConverter or CustomEditor makes CustomPropertyDescriptor fall
        /// back to the defaults for the property type.
        /// </summary>
        public abstract TypeConverter CustomConverter { get; }

        public abstract object CustomEditor { get; }

        #endregion

        #region Properties

        public uint Key
        {
            get { return _uiKey; }
        }

        /// <summary>
        /// Gets or sets if the value is readonly
        /// </summary>
        public bool IsReadOnly
        {
            // Either flag makes the property read-only; setting IsReadOnly to false does not lift
            // ForceReadOnly.
            get { return _bReadOnly || ForceReadOnly; }
            set { _bReadOnly = value; }
        }

        /// <summary>
        /// Kept apart from _bReadOnly so that a grid-wide lock can be applied and lifted without
        /// losing each property's own read-only setting.
        /// </summary>
        public bool ForceReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Display name of the CustomProperty
        /// </summary>
        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        /// <summary>
        /// Description of the CustomProperty
        /// </summary>
        public string Description
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        /// <summary>
        /// Category to which the CustomProperty belongs
        /// </summary>
        public string Category
        {
            get { return _sCategory; }
            set { _sCategory = value; }
        }

        /// <summary>
        /// Gets or sets if the CustomProperty should be visible in the PropertyGrid
        /// </summary>
        public bool IsVisible
        {
            get { return _bVisible; }
            set { _bVisible = value; }
        }

        /// <summary>
        /// System.Type of the CustomProperty
        /// </summary>
        public Type DataType
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Value of the CustomProperty
        /// </summary>
        public virtual object Value
        {
            get { return _objValue; }
            set 
            {
                // The event is raised on every assignment, including one that leaves the value
                // unchanged.
                _objValue = value;
                this.OnPropertyValueChanged(new PropertyValueChangedArgs(this));
            }
        }
        #endregion
    }

    /// <summary>
    /// a CustomProperty that is used within a PropertyGrid
    /// </summary>
    public class GenericCustomProperty : CustomProperty
    {
        #region Private Attributes
        private object _objMin = null;
        private object _objMax = null;

        private TypeConverter _converter = null;
        private object _editor = null;
        #endregion

        #region Constructors
        /// <summary>
        /// The value is stored without a range check, since no range exists until SetRange is
        /// called.
        /// </summary>
        public GenericCustomProperty(uint uiKey, string sName, string sDescription, string sCategory, object value, Type type)
        {
            this._uiKey = uiKey;
            this._sName = sName;
            this._sDescription = sDescription;
            this._sCategory = sCategory;
            this._type = type;
            this._objValue = value;
        }
        #endregion

        #region Overrides
        public override object Value
        {
            get
            {
                return _objValue;
            }
            set
            {
                // A null bound leaves that side open. Bounds and the new value must be IComparable
                // to be checked; null or non-comparable values are stored unchecked.
                var min = _objMin as IComparable;
                var max = _objMax as IComparable;

                var newValue = value as IComparable;

                if(newValue != null)
                {
                    // With the range 0 to 100, assigning 150 stores 100 and raises the event once.
                    // CompareTo on built-in types can throw when the value and the bound are of
                    // different types, which is why SetRange converts the bounds to DataType.
                    if(min != null && newValue.CompareTo(min) < 0)
                    {
                        _objValue = min;
                        this.OnPropertyValueChanged(new PropertyValueChangedArgs(this));
                        return;
                    }
                    else if(max != null && newValue.CompareTo(max) > 0)
                    {
                        _objValue = max;
                        this.OnPropertyValueChanged(new PropertyValueChangedArgs(this));
                        return;
                    }
                }

                _objValue = value;
                this.OnPropertyValueChanged(new PropertyValueChangedArgs(this));
            }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Set boundaries for the values the custom property can have
        /// </summary>
        /// <param name="min">Minimum possible value</param>
        /// <param name="max">Maximum possible value</param>
        /// <returns>returns true if the boundaries have been set successfully</returns>
        public bool SetRange(object min, object max)
        {
            // A bound whose type differs from DataType is converted through IConvertible with a
            // null provider. If conversion throws, the method returns false before any field is
            // written, so the earlier range stays in force. For example, with DataType Byte,
            // SetRange(0, 300) fails on the 300. A bound that is not IConvertible is stored as
            // given.
            if (min != null && TypeDescriptor.GetReflectionType(min) != this.DataType)
            {
                try
                {
                    IConvertible convertible = min as IConvertible;

                    if (convertible != null)
                    {
                        min = convertible.ToType(this.DataType, null);
                    }
                }
                catch
                {
                    return false;
                }
            }

            if (max != null && TypeDescriptor.GetReflectionType(max) != this.DataType)
            {
                try
                {
                    IConvertible convertible = max as IConvertible;

                    if (convertible != null)
                    {
                        max = convertible.ToType(this.DataType, null);
                    }
                }
                catch
                {
                    return false;
                }
            }

            // Both bounds are written together, only after both conversions have succeeded. The
            // current value is not re-clamped to the new range.
            _objMin = min;
            _objMax = max;

            return true;
        }
        #endregion

        #region Custom Converter

        public override TypeConverter CustomConverter
        {
            get
            {
                return _converter;
            }
        }

        /// <summary>
        /// add a custom converter to the custom property
        /// </summary>
        /// <param name="converter"></param>
        public void SetCustomConverter(TypeConverter converter)
        {
            _converter = converter;
        }
        #endregion

        #region Custom Editors
        public override object CustomEditor
        {
            get
            {
                return _editor;
            }
        }

        public void SetCustomEditor(object editor)
        {
            _editor = editor;
        }
        #endregion
    }

    /// <summary>
    /// CustomProperty for strings
    /// </summary>
    public class StringCustomProperty : CustomProperty
    {
        /// <summary>
        /// bFreeEdit starts as true, so a list set without restriction also accepts typed text.
        /// </summary>
        public bool bDropDownStyle { get; private set; }
        public bool bFreeEdit { get; private set; } = true;

        public StringCustomProperty(uint uiKey, string sName, string sDescription, string sCategory, string value)
        {
            this._uiKey = uiKey;
            this._sName = sName;
            this._sDescription = sDescription;
            this._sCategory = sCategory;
            this._type = typeof(String);
            this._objValue = value;
        }

        public void DisableDropDownStyle()
        {
            bDropDownStyle = false;
            bFreeEdit = true;
        }

        /// <summary>
        /// Stores the array reference as given. Passing false for bFreeEdit limits the grid to the
        /// listed values.
        /// </summary>
        public void SetDropDownStyle(string[] values, bool bFreeEdit)
        {
            bDropDownStyle = true;
            astPossibleValues = values;
            this.bFreeEdit = bFreeEdit;
        }

        private Object _CustomEditor;
        /// <summary>
        /// True creates a MultilineStringEditor, and false discards it. The getter reports whether
        /// an editor is currently set.
        /// </summary>
        public bool MultLineEditor
        {
            get
            {
                return _CustomEditor != null;
            }
            set
            {
                _CustomEditor = value ? new System.ComponentModel.Design.MultilineStringEditor() : null;
            }
        }

        public string[] astPossibleValues { get; private set; }

        /// <summary>
        /// A new converter is built on every read, so it always reflects the current list and
        /// FreeEdit setting.
        /// </summary>
        public override TypeConverter CustomConverter
        {
            get
            {
                if(bDropDownStyle)
                {
                    return new ComboBoxConverter(astPossibleValues) {FreeEdit = bFreeEdit};
                }

                return null;
            }
        }

        public override object CustomEditor
        {
            get { return _CustomEditor; }
        }
    }

    /// <summary>
    /// Offers the stored strings as the grid's drop-down values. The list is exclusive when
    /// FreeEdit is false; otherwise typed text is accepted alongside the list.
    /// </summary>
    public class ComboBoxConverter : StringConverter
    {
        string[] _astValues;

        public ComboBoxConverter(string[] astValues)
        {
            this._astValues = astValues;
        }

        public bool FreeEdit { get; set; }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return !FreeEdit;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_astValues);
        }
    }
}
