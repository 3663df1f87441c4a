/*
 * Holds one member of a visual element: a numeric id, a value object of varying type, and a path
 * string used only for debugger display. Before saving, BeforeSerialize runs a series of
 * archive-version checks that rewrite _Value in place into simpler forms when the target record is
 * older than a given version: trimmed arrays, plain colors, unwrapped variables, constants or font
 * expressions. The Value getter adjusts the list contents of one id when read. The setter tells
 * the owning GenericVisualElem to drop its cached description tree, which only happens once
 * SetOwner has been called. After loading, AfterDeserialize blanks texts that hold the empty GUID
 * for the two text ids, whose values IdForSave may already have remapped during load.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Xml.XPath;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.TextList;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Helper class describing a visual element member, i.e. a DPE(Datapoint name/value pair) or a structured type element
    /// </summary>
    [DebuggerDisplay("{DebugInfo}")]
    [TypeGuid("{C694E3A2-5C0B-4177-AB35-CB06BD5A6A02}")]
    [StorageVersion("3.3.0.0")]
    public class VisualElemMember : GenericObject2, IVisualElemMember
    {

        #region Static member constants

        /// <summary>
        /// Member paths inside an element's structure, written as dot-separated segments; some
        /// contain an empty segment (a double dot) right after the first name.
        /// </summary>
        public const string	TEXT								= "m_StaticTexts.pstText";
        public const string	TOOLTIP								= "m_StaticTexts.pstToolTip";

        public const string POSITION_X							= "m_StaticPosition.iX";
        public const string POSITION_Y							= "m_StaticPosition.iY";
        public const string WIDTH								= "m_StaticPosition.iWidth";
        public const string HEIGHT								= "m_StaticPosition.iHeight";
        
        /// <summary>
        /// ANGLE sits under m_StaticPosition, while POLYGON_ANGLE further down is the bare m_iAngle
        /// with no root segment.
        /// </summary>
        public const string	ANGLE								= "m_StaticPosition.m_iAngle";

        public const string LINE_WIDTH							= "m_StaticElementLook.iLineWidth";

        public const string FILL_COLOR							= "m_StaticColors.NormalColors.dwFillColor";
        public const string FRAME_COLOR							= "m_StaticColors.NormalColors.dwFrameColor";
        
        public const string FILL_COLOR_ALARM					= "m_StaticColors.AlarmColors.dwFillColor";
        public const string FRAME_COLOR_ALARM					= "m_StaticColors.AlarmColors.dwFrameColor";
        public const string	CENTER_X							= "m_StaticCenter.iX";
        public const string	CENTER_Y							= "m_StaticCenter.iY";

        public const string FRAME_COLOR_SINGLE					= "m_StaticColors.dwNormalColor";
        public const string FRAME_COLOR_ALARM_SINGLE			= "m_StaticColors.dwAlarmColor";
        
        public const string	FONT								= "m_pStaticTextProperties..Font";
        public const string	HORIZONTAL_ALIGNMENT					= "m_pStaticTextProperties..HorizontalAlignment";
        public const string	VERTICAL_ALIGNMENT					= "m_pStaticTextProperties..VerticalAlignment";

        public const string	ELEMENT_TYPE						= "m_StaticType";

        public const string	FRAME_REFERENCES				= "m_References";
        public const string	TAB_REFERENCES					= "Tabs";

        /// <summary>
        /// POLYGON_POINTS is the same root that POSITION_X, POSITION_Y, WIDTH, HEIGHT and ANGLE
        /// extend, so it addresses the whole m_StaticPosition structure at once.
        /// </summary>
        public const string POLYGON_POINTS						= "m_StaticPosition";
        public const string POLYGON_POINTS_2					= "m_StaticPositionPolygon";

        public const string LINE_DIRECTION						= "m_StaticElementLook._bLineFromTopLeft";

        public const string POLYGON_ANGLE						= "m_iAngle";

        public const string BITMAP_SHOW_FRAME					= "m_bShowFrame";

        public const string ISOTROPIC_TYPE						= "m_nIsotropicType";

        public const string FRAME_DRAW_FRAME					= "m_bDrawFrame";
        public const string FRAME_SHOW_FRAME_TYPE				= "m_nShowFrameType";

        public const string USE_GRADIENT						= "m_bUseGradient";
        public const string GRADIENT_DATA						= "m_GradientData";

        public const string SWITCH_OR_LAMP_VARIABLE				= "m_pVariable..pVariable";
        public const string SWITCH_OR_LAMP_BACKGROUND_IMAGE		= "m_Background.m_stBitmapID";

        public const string PATH_INVISIBLE						= "m_pStateVariables..State.bInvisible";

        public const string SWITCH_BEHAVIOUR					= "m_ElemType";
        public const string SWITCH_DEACTIVATE_INPUTS			= "m_pStateVariables..State.bInputDeactivated";

        public const string	BITMAP_ISOTROPIC_TYPE				= "m_BitmapInfo.m_nIsotropicType";

        public const string	ROTARY_SWITCH_COLOR_CHANGE			= "m_bColorChange";
        public const string	ROTARY_SWITCH_DIRECTION				= "m_ElemDirection";

        /// <summary>
        /// Holds the same path string as COMBOBOX_ARRAY_VARIABLE below, so both combobox kinds
        /// reach their variable through one member.
        /// </summary>
        public const string	COMBOBOX_INTEGER_VARIABLE			= "m_pVariable..pVarNumber";
        public const string	COMBOBOX_INTEGER_IMAGEPOOL			= "m_pDynamicImagePool..m_stImagePool";

        public const string COMBOBOX_INTEGER_MAX_VALUE			= "m_iMaxValue";
        
        public const string COMBOBOX_INTEGER_SUBRANGE_ENDINDEX	= "m_SubRange.iEndIndex";
        public const string COMBOBOX_INTEGER_SUBRANGE_STARTINDEX= "m_SubRange.iStartIndex"; 

        //------array-specific members, for combobox_array and table elements

        public const string COMBOBOX_ARRAY_VARIABLE				= "m_pVariable..pVarNumber";

        /// <summary>
        /// Unlike the m_-prefixed paths above, these names carry no root member, so they are
        /// relative names such as "Columns.Column" and "Width".
        /// </summary>
        public const string COMBOBOX_ARRAY_DATA_ARRAY			= "DataArray";

        public const string COMBOBOX_ARRAY_COLUMNS				= "Columns.Column";

        public const string COMBOBOX_ARRAY_COLUMNS_COUNT		= "Columns.iColumnCount";
        public const string COMBOBOX_ARRAY_COL_WIDTH			= "Width";

        public const string COMBOBOX_ARRAY_SCROLLBAR_SIZE		= "ScrollbarSize";
        public const string COMBOBOX_ARRAY_ROW_HEIGHT			= "RowHeight";

        public const string COMBOBOX_ARRAY_MAX_ARRAY_INDEX		= "m_pMaxArrayIndex..pVarNumber";

        public const string COMBOBOX_ARRAY_NUM_ROWS_VISIBLE		= "m_iVisibleRows";

		public const string DYNAMIC_TEXT_TEXTLIST				= "m_pDynamicText..stTextList";

        public const string COMBOBOX_INTEGER_USE_SUBRANGE		= "m_SubRange.bSubRange";
        
        public const string DYNAMIC_TEXT_TEXTINDEX              = "m_pDynamicText..stTextIndex";

        internal const string ANTIALIASED_DRAWING               = "AntialiasedDrawing:";

        // Table attributes
        public const string TABLE_COLUMNS						= "Columns";
        /// <summary>
        /// ROW_HEIGHT and SCROLLBAR_SIZE hold the same strings as COMBOBOX_ARRAY_ROW_HEIGHT and
        /// COMBOBOX_ARRAY_SCROLLBAR_SIZE, so either constant matches the same name.
        /// </summary>
        public const string ROW_HEIGHT							= "RowHeight";
        public const string SCROLLBAR_SIZE						= "ScrollbarSize";
        public const string SHOW_ROW_HEADER						= "ShowRowHeader";
        public const string SHOW_COLUMN_HEADER					= "ShowColumnHeader";
        public const string FIRST_ROW_INDEX						= "FirstRowIndex";
        public const string FIRST_ROW_INDEX_EXPRESSION          = "FirstRowIndexExpression";
        public const string ROW_COUNT_EXPRESSION				= "RowCountExpression";
        public const string COL_COUNT_EXPRESSION				= "ColCountExpression";
        public const string ARRAY_INDEX_EXPRESSION              = "ArrayIndexExpression";

        public const string ROW_HEADER_CELLS					= "RowHeaderCells";
        public const string ROW_HEADER_LABELS					= "RowHeaderLabels";

        // IVisualElemDelegate
        public const string IVISUAL_ELEM_DELEGATE               = "@@IVisualElemDelegate";

        // contained in combobox.DataArray table element
        public const string ARRAY_VAR_TYPE_MEMBER               = "m_DataArrayType.dwVarType";
        /// <summary>
        /// The start and end index share the m_DataArrayType root with ARRAY_VAR_TYPE_MEMBER; the
        /// two "AsString" names are separate top-level members.
        /// </summary>
        public const string ARRAY_START_INDEX_MEMBER            = "m_DataArrayType.iStartIndex";
        public const string ARRAY_END_INDEX_MEMBER              = "m_DataArrayType.iEndIndex";
        public const string ARRAY_VAR_TYPE_AS_STRING_MEMBER     = "m_DataArrayTypeAsString";
        public const string ARRAY_VAR_AS_STRING                 = "m_DataArrayVarName";

        #endregion

        #region Variables for special member and attribute ids

        /// <summary>
        /// These ids are compared in CheckAndRemoveOldTextGuids, and IdForSave assigns them when it
        /// remaps two of the ids it reads in.
        /// </summary>
        public const long IdTooltipId = 3438453433;
        public const long IdIextId = 823443203;

        #endregion

        /// <summary>
        /// Set only through SetOwner; while it is null, assignments through Value store the value
        /// without notifying anyone.
        /// </summary>
        private GenericVisualElem m_owner;

        #region Implicitly used member attributes

        public const string ANGLE_BEGIN						= "m_AngleBegin";
        public const string ANGLE_END						= "m_AngleEnd";
        public const string SHOW_ONLY_LINE					= "m_ShowOnlyLine";

        #endregion

        /// <summary>
        /// Filled by the constructor or by IdForSave during load. Value, BeforeSerialize and
        /// CheckAndRemoveOldTextGuids branch on particular values of it.
        /// </summary>
        protected long _Id;

        /// <summary>
        /// Stored under the name "Value". Its runtime type varies (ArrayList, TypeNode, string or
        /// one of the wrapper interfaces), so every hook below tests the type before acting.
        /// </summary>
        [DefaultSerialization("Value")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private object _Value;

        #region Constructors

        /// <summary>
        /// Leaves _Id at 0, _Value null and the debug path empty.
        /// </summary>
        public VisualElemMember()
        {
        }

        /// <summary>
        /// In this class the path argument is read only by DebugInfo and never by any logic.
        /// </summary>
        public VisualElemMember( long Id, string stPathForDebuggingOnly, object Value )
        {
            _Id		= Id;
            _stPathForDebugOutputOnly	= stPathForDebuggingOnly;
            _Value		= Value;
        }

        #endregion

        #region Deserialization

        // String to make structures etc. more readable in debugger
        private string	DebugInfo
        {
            // Builds text such as "Path: m_StaticType, ID: 5, Value: 3". An empty or null path
            // prints "(null)", and for an ArrayList only its first element is shown after
            // "(ArrayList) ".
            get
            {
                StringBuilder sbText = new StringBuilder();

                sbText.Append( "Path: " );
                if ( string.IsNullOrEmpty(_stPathForDebugOutputOnly) )
                    sbText.Append( "(null)" );
                else
                    sbText.Append( _stPathForDebugOutputOnly );

                sbText.Append( ", ID: " );
                sbText.Append( _Id );

                sbText.Append( ", Value: " );
                if ( _Value is ArrayList )
                    sbText.Append( "(ArrayList) " ).Append(((ArrayList)_Value)[0]);
                else
                    sbText.Append( _Value );

                return sbText.ToString();
            }
        }
           
        #endregion

        private IVisualElem _parentElement = null;

        public IVisualElem ParentElement
        {
            get { return _parentElement;                }
            set { _parentElement = value;               }
        }

        /// <summary>
        /// Serialized as "Id". On load, four specific stored ids are replaced by other ids, two of
        /// them by IdIextId and IdTooltipId; every other value is stored unchanged. Members loaded
        /// with any of those four ids therefore end up under the replacement id, and that is the id
        /// the checks elsewhere in this class see.
        /// </summary>
        [DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        protected long IdForSave                            { get { return _Id; }
                                                              set 
                                                              {
                                                                  // Example: a stored 2953584269 becomes IdTooltipId
                                                                  // (3438453433), so CheckAndRemoveOldTextGuids then
                                                                  // treats the member as the tooltip text.
                                                                  if (value == 3096537052)
                                                                      _Id = 390574330;
                                                                  else if (value == 3206511478)
                                                                      _Id = 571893170;
                                                                  else if (value == 3750217316)
                                                                      _Id = IdIextId;
                                                                  else if (value == 2953584269)
                                                                      _Id = IdTooltipId;
                                                                  else
                                                                      _Id = value;
                                                              }
        }

        /// <summary>
        /// Identifier
        /// </summary>
        public long Id                                      { get { return _Id; } }

        /// <summary>
        /// Text for debugging only (not serialized, not used in logic)
        /// </summary>
        protected string _stPathForDebugOutputOnly = string.Empty;

        /// <summary>
        /// Owner (to invalidate cached description tree on property changes)
        /// </summary>
        internal void SetOwner( GenericVisualElem genericVisualElem )
        {
            // The owner is also handed to a TypeNode value so its nodes can reach the same
            // GenericVisualElem; other value types get no owner link.
            m_owner = genericVisualElem;
            // Only the value present at the time of this call gets the owner; a TypeNode assigned
            // later through Value is not given it here.
            if (_Value is TypeNode)
                (_Value as TypeNode).SetOwner(genericVisualElem);
        }

        #region Serialization
        
        public override void BeforeSerialize()
        {
            // Passes no archive info, so each version test below is left to whatever
            // CheckObjectVersionLessThan does with a null info.
            BeforeSerialize(null);
        }

        /// <summary>
        /// Each step replaces _Value or changes the object it holds, not a copy, so the member
        /// keeps the converted form after saving. Later steps see the result of earlier ones, for
        /// example a list rebuilt by the font step.
        /// </summary>
        public override void BeforeSerialize(IArchiveVersionInfo info)
        {
            //---Special case: arrays (array width table elems) are saved without children
            if (_Value is IStructuredTypeNode)
            {
                TypeNode stn = (TypeNode)_Value;
                // Only a node with exactly two children, a DynamicArrayNode followed by a
                // BasicTypeNode, gets this treatment; any other shape is saved as is.
                if (stn.ChildCount == 2 && stn.GetChild(0) is DynamicArrayNode && stn.GetChild(1) is BasicTypeNode)
                {
                    DynamicArrayNode dan = (DynamicArrayNode)stn.GetChild(0);
                    BasicTypeNode btn = (BasicTypeNode)stn.GetChild(1);

                    // The basic node's value is captured before the array is emptied and written
                    // back afterwards, so that node ends with the value it had before, unless that
                    // value was null.
                    object btnVal = btn.Value;
                    int iMaxChilds = 0;
                    foreach (ITypeNode tn in dan)
                        iMaxChilds = Math.Max(tn.ChildCount, iMaxChilds);


                    //---Now remove all subelems
                    ITypeNode[] subElems = Utilities.FindTypeNodesByAttribute(dan, "SubElement");
                    // Children are removed only if at least one node carries the "SubElement"
                    // attribute; otherwise the array keeps both its children and its template.
                    if (subElems != null && subElems.Length > 0)
                    {
                        dan.RemoveAllChilds();
                        // The template is dropped as well, so the saved array has neither children
                        // nor a child template.
                        dan.ChildTemplate = null;

                        if (btnVal != null)
                            btn.Value = btnVal;
                    }
                }
            }


            //---If an array is saved that belongs to a table element with "DynamicColors" before 3.4.4.0, we know that the array
            //   only contains 1 entry of type NamedStyleColor (with empty name). Thus we can convert these to uints and save not more
            //   than we need in order not to confuse other restartable plugins.
            if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 4, 4, 0)) && _Value is ArrayList && ((ArrayList)_Value).Count >= 1)
            {
                ArrayList alValue = (ArrayList)_Value;
                object obj = alValue[0];

                if (obj is NamedStyleColor)
                {
                    alValue.Clear();
                    // Clear removes every entry, not just the first, so a longer list is reduced
                    // to this single uint.
                    alValue.Add((uint)((NamedStyleColor)obj).OriginalColor.ToArgb());
                }
                // keep 3.5.4.0 fonts compatible with old versions
                else if (obj is IFontDescription)
                    _Value = FontArrayListHelper.CreateArrayListFont((IFontDescription)obj);
            }

            //---If we save variables to object records that have only protocol compiler versions older than 354, or we 
            //   save a variable to the document itself, the variable name must not be contained within an IVariableWithConversion
            //   structure, where it is only part of a "Variable" member. We will skip that structure.
            if (_Value is IVariableWithConversion && Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 4, 0)))
            {
                // Only the variable name is kept; the conversion part of the wrapper is not saved
                // for these archives.
                IVariableWithConversion iVarConv = (IVariableWithConversion)_Value;
                _Value = iVarConv.Variable;
            }
            //---If we save to an object record older than 3.5.12.0, we save the constant itself and not the wrapper class
            if (_Value is IConstantWithOptionalExpression && Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 12, 0)))
            {
                // Only the constant is kept, so any optional expression in the wrapper is not
                // saved.
                IConstantWithOptionalExpression iConstWithOptionalExpr = (IConstantWithOptionalExpression)_Value;
                _Value = iConstWithOptionalExpr.Constant;
            }

            //---If we save a switch state variable value to an old object record, we will save predefined values (only possible in 354)
            if (_Value is string)
            {
                if ("<NOT toggle/tap variable>".Equals(_Value) && Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 9, 0)))
                    _Value = "<toggle/tap variable>";
                if ("<toggle/tap variable>".Equals(_Value) && Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 7, 0)))
                    _Value = null;	// An empty variable was saved for empty toggle select string before
            }
            //---If we save to an object record older than 3.5.9.30, we do not save the font size object but its expression
            if (_Value is IFontSizeObject && Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 9, 30)))
            {
                // For these archives the font size object is replaced by its expression, which
                // then becomes the saved value.
                IFontSizeObject iFontSize = _Value as IFontSizeObject;
                _Value = iFontSize.Expression;
            }
        }
        
        /// <summary>
        /// Value
        /// </summary>
        public object Value
        {
            get
            {
                // Only members with this id whose value is an ArrayList are adjusted. The changes
                // are made to the stored list or its font in place, so merely reading Value
                // changes the stored data.
                if ((_Id == 3729828405) && (_Value is ArrayList))
                {
                    // keep business logic compatible with old versions 
                    if (((ArrayList)_Value).Count == 5)
                    {
                        // previously, transparency=0 was saved in the iReration-member. From 3.5.6.60 on we save 1 instead.
                        if (CompilerVersions.GE_V35_6_60)
                        {
                            // the fth entry - iRotation == 0 - is the transparency
                            ArrayList al = _Value as ArrayList;
                            // Example: a stored 0x00123456 has a zero top byte and becomes
                            // 0xFF123456, while 0x80123456 is left as is. The result is always
                            // written back as a uint, even when it is unchanged.
                            TypeSafeInteger transparency = new TypeSafeInteger(al[4]);
                            uint iTranspErg = transparency.AsUInt;
                            if ((iTranspErg & 0xFF000000) == 0)
                            {
                                iTranspErg |= 0xFF000000;
                            }
                            al[4] = iTranspErg;
                        }
                    }
                    else if (((ArrayList)_Value).Count == 1 && CompilerVersions.GE_V35_8)
                    {
                        // Only a one-entry list whose entry is an INamedStyleFont2 with a
                        // System.Drawing.Color font color is touched. A color with alpha 0 is
                        // replaced by the same RGB at alpha 255.
                        ArrayList al = _Value as ArrayList;
                        INamedStyleFont2 nsf2 = al[0] as INamedStyleFont2;
                        if (nsf2 != null)
                        {
                            object obj = nsf2.FontColor;
                            if (obj is System.Drawing.Color)
                            {
                                System.Drawing.Color fontColor = (System.Drawing.Color)obj;
                                if (fontColor.A == 0x00)
                                    // v3.5 cannot handle colors with Alpha == 0x00 very well
                                    nsf2.SetFontColor(System.Drawing.Color.FromArgb(255, fontColor));
                            }
                        }
                    }
                    return _Value;
                }
                else
                    return _Value;
            }
            // For this id, a StructuredTypeNode value is ignored: the old value stays and the
            // owner is not notified.
            set
            {
                // Don't accidentally replace an entire structure with a sub-structure
                if (_Id == 1223594359 && value is StructuredTypeNode)
                    return;

                // Every accepted assignment notifies the owner, even when the new value equals the
                // old one.
                _Value = value;
                // Invalidate cached description tree on changes
                if (m_owner != null)
                    m_owner.InvalidateDescriptionTree();
            }
        }

        /// <summary>
        /// After load, only the text cleanup runs.
        /// </summary>
        public override void AfterDeserialize()
        {
            CheckAndRemoveOldTextGuids();
        }

        private void CheckAndRemoveOldTextGuids()
        {
            //---If we open a 322 view, we have to remove GUIDs in m_StaticTexts.pstToolTip and m_StaticTexts.pstText
            //   that have been artificially converted by the mapping mechanism for old text resources.
            if (_Id == IdTooltipId && _Value is string)
            {
                string sText = (string)_Value;
                // A text equal to the string form of Guid.Empty is turned into an empty string;
                // any other text, including other GUIDs, is kept. The two blocks do the same thing
                // for the tooltip id and the text id.
                if (sText == Guid.Empty.ToString())
                    _Value = string.Empty;
            }
            if (_Id == IdIextId && _Value is string)
            {
                string sText = (string)_Value;
                if (sText == Guid.Empty.ToString())
                    _Value = string.Empty;
            }
        }
        #endregion
    }
}
