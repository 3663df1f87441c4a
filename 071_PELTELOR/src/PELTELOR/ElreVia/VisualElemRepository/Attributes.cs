using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Provides constant strings for library property keys.
    /// Library properties are what is often called library properties
    /// </summary>
    public abstract class LibraryProperties
    {
        /// <summary>
        /// Name of library property that tells us, that a library provides visualization elements (like Ellipse etc).
        /// </summary>
        public const string ProvidesElements = "VisuElements";

        /// <summary>
        /// Name of library public and global structural elements (like VISUSTYLE) (missing in visu library lookup table if not set)
        /// </summary>
        public const string ProvidesVisuStructures = "VisuStructural";

        /// <summary>
        /// Name of property that stores a semicolon-separated list of libraries 
        /// that are needed in addition.
        /// </summary>
        public const string AdditionalLibrariesToLoad = "AdditionalLibsToLoad";

        /// <summary>
        /// Name of property for libraries which have to be loaded if usage is detected in visu objects
        /// </summary>
        public const string AdditionalLibrariesToLoadAsUsed = "AdditionalLibsToLoadAsUsed";

        /// <summary>
        /// List of visu libraries which are imported into an older target's visu library automatically on conversion.
        /// </summary>
        public const string VisuBaseLibrariesAsUsed = "VisuBaseLibrariesAsUsed";
        /// <summary>
        /// List of visu libraries which are imported into a new target's visu library automatically on conversion.
        /// </summary>
        public const string VisuBaseLibrariesExact = "VisuBaseLibrariesExact";

        /// <summary>
        /// Signals if a library does expect that the VisuInterpreterDevice is loaded or not.
        /// A presetting (true or false) may exist for each library. This is overwritten
        /// by the existence of this library property.
        /// The default presetting is false. 
        /// </summary>
        public const string UsesDevicePlaceholders = "UsesDevicePlaceholders";

        /// <summary>
        /// Property to determine the visu repository version mismatches these libraries rely on
        /// 0 - no constraint, VisualStyles take over the job, 
        /// 1 - tolerate each plugin version, 
        /// 2 - need at least v3.3, 
        /// 4 - tolerate any version test
        /// </summary>
        public const string PluginVersionConstraint = "PluginVersionConstraint";

        /// <summary>
        /// Guid of element library repository object migration context that will get called for each project on update check.
        /// </summary>
        public const string VisuUpdatesProviderGuid = "VisuUpdatesProviderGuid";
        /// <summary>
        /// Property that stores how many backwards incompatible changes have happened since this repository library
        /// was released. Changes affecting this library only are quantized simply as one.
        /// </summary>
        public const string VisuUpdatesNecessaryChanges = "VisuUpdatesNecessaryChanges";
        /// <summary>
        /// Property that stores how many backwards incompatible changes have happened since this library
        /// was released. 
        /// </summary>
        public const string LibraryUpdatesNecessaryChanges = "LibraryUpdatesNecessaryChanges";

        /// <summary>
        /// Signals if a library does support I2C codeconvertion or not.
        /// </summary>
        public const string VisuDoCodeConversion = "VisuDoIecCodeConversion";

        /// <summary>
        /// Version of the IEC language model that is used by the library.
        /// </summary>
        public const string LanguageModelVersion = "LanguageModelVersion";
        /// <summary>
        /// Signals if a library should be loaded even if the devices loaded do not resolve the given placeholder combination.
        /// </summary>
        public const string LoadLibrariesEvenInIntegratedVisu = "LoadLibrariesEvenInIntegratedVisu";
        /// <summary>
        /// Signals if a library does support redirection in VisuL4 or not (This is ONLY for VisuL4).
        /// </summary>
        public const string AllowVisuLibraryRedirection = "AllowVisuLibraryRedirection";
    }

    /// <summary>
    /// Provides constant strings for visualization editor and interpreter defined attribute names and attribute values
    /// </summary>
    public abstract class Attributes
    {
        /// <summary>
        /// Name of attribute tag for a visualization element
        /// </summary>
        public const string VisualElement = "VisualElement";

        /// <summary>
        /// Name of attribute tag to value with the name of a visualization element
        /// </summary>
        public const string ElementName = "Name";

        /// <summary>
        /// Name of the attribute tag that describes the short sub element type
        /// i.e. complete object is a rectangle but uses 'RectangularElement' as
        /// short sub element
        /// </summary>
        public const string SubElementMember = "SubElementMember";

        /// <summary>
        /// Name of attribute tag to define the default visibility of variables
        /// </summary>
        public const string Visible = "Visible";

        /// <summary>
        /// Name of attribute element within attribute Visible to define, that element should
        /// be shown besides input and output variables.
        /// </summary>
        public const string True = "True";

        /// <summary>
        /// Name of attribute tag to value of single element categorization
        /// </summary>
        public const string Category = "Category";

        /// <summary>
        /// Name of attribute element choice for input and output variables:
        /// Needs no allocated memory, since generated at runtime automatically
        /// </summary>
        public const string AllocateText = "AllocateText";

        /// <summary>
        /// Name of attribute for assigned global variables as destination
        /// </summary>
        public const string AssignDestination = "Assigndestination";

        /// <summary>
        /// Name of attribute element within visualization object properties, that element should
        /// avoid asking the interpreter device for input or output variables, because
        /// of accessing delays, expected during online change.
        /// </summary>
        public const string IgnoreOffline = "IgnoreOffline";

        /// <summary>
        /// Name of attribute tag to value of an element description
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// Name of attribute tag to set if a basic element is affected by complex input
        /// </summary>
        public const string ComplexInput = "ComplexInput";

        /// <summary>
        /// Name of attribute tag to value of a name
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// Name of attribute tag to value of allowed complex input variable declarations
        /// </summary>
        public const string AllowedComplexInputs = "ComplexInputs";

        /// <summary>
        /// Name of attribute tag to value of a non-event input
        /// </summary>
        public const string Input = "Input";

        /// <summary>
        /// Name of attribute tag to value defining the visualization element overall type
        /// (rectangle, ellipse, etc.)
        /// </summary>
        public const string ElementType = "ElementType";

        /// <summary>
        /// Name of attribute tag to value 'RectangleType', the elements overall type.
        /// </summary>
        public const string RectangleType = "RectangleType";

        /// <summary>
        /// Kind of input variables that do actually return the input type of the graphical input.
        /// </summary>
        public const string PolygonType = "PolygonType";

        /// <summary>
        /// Name of attribute tag to value of framelayout examines 
        /// a frame is around(as framerectangle or framepolygon) the element
        /// </summary>
        public const string FrameType = "FrameType";

        /// <summary>
        /// Name of attribute tag to value of a default array
        /// </summary>
        public const string DefaultArraySize = "DefaultArraySize";

        /// <summary>
        /// Name of attribute tag that describes the editor type
        /// </summary>
        public const string EditorType = "EditorType";

        /// <summary>
        /// Name of attribute tag to value of allowed input-type event input variables
        /// </summary>
        public const string AllowedInputEvents = "AllowedInputEvents";

        /// <summary>
        /// Name of attribute tag to value of an InputEvent
        /// </summary>
        public const string InputEvent = "InputEvent";

        /// <summary>
        /// Name of attribute tag to value of an event
        /// </summary>
        public const string EventSink = "EventSink2";

        /// <summary>
        /// Name of attribute tag to value if a variable is internal or not
        /// </summary>
        public const string Internal = "Internal";

        /// <summary>
        /// Name of attribute tag to value of number of allocated LMGuids
        /// </summary>
        public const string NumberOfLmGuids = "NumberOfLmGuids";

        /// <summary>
        /// Name of attribute tag to value a element binary code (blob)
        /// </summary>
        public const string VisuBlobInit = "VisuBlobInit";

        /// <summary>
        /// Name of attribute tag to value to indicate if the element uses a dynamic array at the current position.
        /// 
        /// Wird die Variable am gegebenen Offset dynamisch angelegt?
        /// </summary>
        public const string DynamicArray = "DynamicArray";

        /// <summary>
        /// Name of attribute tag for type for assigning a source to destination
        /// </summary>
        public const string TypeAssignSource = "TypeAssignSource";

        /// <summary>
        /// Name of attribute tag for type for destination to assign it the source
        /// </summary>
        public const string TypeAssignDestination = "TypeAssignDest";

        /// <summary>
        /// Name of attribute tag for the size for source to assign it to destination
        /// </summary>
        public const string SizeAssignSource = "SizeAssignSource";

        /// <summary>
        /// Name of attribute tag defining the size for destination to assign it the source
        /// </summary>
        public const string SizeAssignDestination = "SizeAssignDest";

        /// <summary>
        /// Name of attribute tag defining direct address to assign a value to
        /// </summary>
        public const string AddressAssign = "AddressAssign";

        /// <summary>
        /// Name of attribute tag to value of the number of allowed chars
        /// </summary>
        public const string StringSize = "StringSize";

        /// <summary>
        /// Name of attribute tag defining if allowed items shall be sorted
        /// </summary>
        public const string SortFlag = "SortFlag";

        /// <summary>
        /// Name of attribute tag defining the calls to <see cref="IVisualElement"/> interface members
        /// </summary>
        public const string VisualElemDelegate = "VisualElemDelegate";

        /// <summary>
        /// Name of attribute tag to get a reference to visualization element variables.
        /// </summary>
        public const string VisuTypesTable = "VisuTypesTable";

        /// <summary>
        /// Name of the attribute that indicates that this VisuTypeTable describes a visual element that
        /// supportst the <see cref="IVisualElement">IVisualElement</see> interface. 
        /// </summary>
        public const string VisuElementInterface = "VisuElementInterface";

        /// <summary>
        /// Property that stores how many backwards incompatible changes have happened since this visualization element
        /// was released. Changes affecting this library only are quantized simply as one. It could also be that the
        /// same change happend as an update because a runtime system has a changed.
        /// </summary>
        public const string VisualElementUpdatesNecessaryChanges = "VisualElementUpdatesNecessaryChanges";

        /// <summary>
        /// Name of attribute element to get the iec-name of a subelement has to be used as short form within the attribute
        /// tree of a sub element
        /// </summary>
        internal const string CHILD_ELEMENTS_LIST = "ChildElementsList";

        /// <summary>
        /// Name of the attribute element that provides the locale texts list with the Id of a text in this list. If there is no locale
        /// text in this list for this Id, the locale text for this Id will be searched in by using the fallback locale name from
        /// the visualization element library that defined the visualization element and VisuTypesTable, to which this attribute element belongs.
        /// </summary>
        public const string DisplayTextId = "DisplayTextId";

        /// <summary>
        /// Flag if the XML attribute is not to be localized at all and should be just copied into stream.
        /// </summary>
        public const string NoLocalization = "NoLocalization";

        /// <summary>
        /// This attribute is considered as the optional VisualElement name that will be used when placing a visualization element
        /// into an visualization element container. Visualization element names must either be unique within a container or empty.
        /// Useful to be localized for user interface. A user however can change the name of the element after placement.
        /// </summary>
        public const string NameTextId = "NameTextId";

        /// <summary>
        /// This attribute can be used to have a tooltip with a text given by id.
        /// </summary>
        public const string DescriptionTextId = "DescriptionTextId";

        /// <summary>
        /// Name of attribute element to get a reference to a textid of a visualization element category
        /// </summary>
        public const string VisuCategoryTable = "VisuCategoryTable";

        /// <summary>
        /// The attribute DisplayName and the associated display value are used to allow the user or the designer of a
        /// custom dialog (which can be called from within the IDE) directly choose a display value (e.g. a multistate
        /// value). Usually the display value will be used in the properties dialog for selecting a display value from a
        /// list box.
        /// Remark:
        /// Optionally the text ID attribute can be used to define a (short) text in current locale. If the text ID
        /// attribute is defined the text of that attribute will be displayed instead of the DisplayName attribute's
        /// value. This way a locale text can be used as display name. (With version 2.1.1.0 of IEC library this
        /// attribute is not supported. IEC library will just ignore it.)
        /// </summary>
        public const string DisplayName = "DisplayName";

        /// <summary>
        /// The attribut displayname id refers to a locale text in a custom text list and should be used for displaying value
        /// names in lists, where the user has to choose one value.
        /// </summary>
        public const string DisplayNameId = "DisplayNameId";

        /// <summary>
        /// The attribute DisplayValue defines a display value. A display value can be used by the user in the properties
        /// dialog to assign a value of the attributes type to the current attribute (VisuElement attribute, SubElement
        /// attribute, SubElement member attribute). The display value will be copied to the variable array.
        /// </summary>
        public const string DisplayValue = "DisplayValue";

        /// <summary>
        /// The attribut displayvalue id refers to a locale text in a custom text list and should be used for display values,
        /// which will get edited by the user in the visu editor. The visu editor chooses, depending on the used property
        /// control, the id or the displayvalue.
        /// </summary>
        public const string DisplayValueId = "DisplayValueId";

        /// <summary>
        /// This attribute denotes how many variables of a visu function block to analyse at most. As an example the
        /// memory for a trend must stay allocated even if only three out of five values are filled. So the trend allows to
        /// specify that only three variables are of interest and the rest have to be ignored, although they may have values
        /// other than zero.
        /// 
        /// von diesem Funktionsbaustein wird festgelegt wie viele Variablen von diesem Typ im Typreferenzsatz
        /// verlinkt werden. (z.B. bei Array immer wichtig, da in der ETR die letzten Leerzeilen mit 00 gefüllt werden.
        /// Bei einem Trend kann auch nur ein Teil der Variablen benutzt sein. Z.B. will man nur 3/5. Die anderen möchte
        /// man dennoch nicht darstellen.
        /// </summary>
        public const string VisuFbAnalyzeNumVar = "VisuFbAnalyzeNumVar";

        /// <summary>
        /// Usage: [SetValueRange(&lt;typeOfFloat&gt;, &lt;min&gt;, &lt;max&gt;, &lt;dec&gt;)]
        /// Set the accept range and the range of the drag bar of the SetValueEditor.
        /// Value's range for the SetValueEditor is [&lt;min&gt;, &lt;max&gt;]; drag
        /// bar's range is [&lt;min&gt;, &lt;max&gt;] also. The bar is partition totaling
        /// (&lt;max&gt; - &lt;min&gt; + 1); i.e. number of partition is (&lt;max&gt; - &lt;min&gt; + 1)
        /// &lt;typeOfFloat&gt;: one of TYPE_BYTE, TYPE_WORD, TYPE_DWORD, TYPE_REAL, UTYPE_BYTE,
        /// UTYPE_WORD, UTYPE_DWORD
        /// &lt;min&gt; must be less than or equal &lt;max&gt;.
        /// &lt;dec&gt; must be greater than or equal 0.
        /// </summary>
        public const string SetValueRange = "SetValueRange";

        /// <summary>
        /// Attribute to provide additional pie chart data to Elrevia visu.
        /// </summary>
        public const string PieType = "PieType";

        /// <summary>
        /// IVisuElements attribute to mark them as supporting IEmbeddedVisualElement.
        /// </summary>
        public const string UsesIEmbeddedVisualElement = "UsesIEmbeddedVisualElement";

        /// <summary>
        /// Attribute to provide an url pointing to an online help site for custom visu elements if it cannot be build from default.
        /// </summary>
        public const string ExplicitOnlineHelpUrl = "ExplicitOnlineHelpUrl";
        /// <summary>
        /// Defines if a visutypes table should include webvisualization extensions or not.
        /// </summary>
        public const string IncludeWebvisuExtensions = "includewebvisualizationextensions";

        /// <summary>
        /// Specifies the line or text color for a visu-element
        /// </summary>
        public const string FontColor = "FontColor";

        /// <summary>
        /// Specifies the image for a visu-element
        /// </summary>
        public const string ImageId = "ImageId";

        /// <summary>
        /// Use default toggle tap variable if input variable is not assigned
        /// </summary>
        internal const string UseDefaultToggleTapVariable = "UseDefaultToggleTapVariable";
    }

    /// <summary>
    /// Attribute values to be specified by the user
    /// </summary>
    public abstract class AttributeValues
    {
        /// <summary>
        /// All allowed values for the element editor attribute.
        /// </summary>
        public abstract class EditorType
        {
            /// <summary>Color editor marker.</summary>
            public const string Color = "Color";
            /// <summary>The editor type for editing all font attributes.</summary>
            public const string Font = "Font";
        }
    }
}
