using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem.XYChart;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.XYChart
{
	/// <summary>
	/// This class generates the code for the element instance initialization.
	/// </summary>
	[TypeGuidAttribute("{C387B6E6-5FD2-4468-875D-03B5F0D6947A}")]
	public class XYChartElementInitialization : IComplexElementInitializationProvider2, IComplexElementInitializationProvider, IXYChartElementInitialization
	{
		#region Constants

		private const string LIBID_ELEM_NAME						= "XYChart";			// Element name in the library (IEC identifier for code generation in SP15)
		private const string LIBID_ELEM_FB_TYPE						= "StruXYChartElementCallParam";// custom struct (+ namespace): SP15
		private const string LIBID_NAME_SPACE						= "VisuElemXYChart";	// namespace for all IEC identifiers
		private const string LIBID_ELEM_STRUCT						= "VisuStructXYChart";	// "parent of custom struct": customer designed
		private const string LIBID_AXIS_STRUCT						= "VisuStructXYChartAxis";// customer designed
		private const string LIBID_CURVE_STRUCT						= "VisuStructXYChartCurve";// customer designed
		private const string LIBID_WD_STRUCT_CURVE					= "StruXYChartWorkingDataCurve";// SP13
		private const string LIBID_WD_STRUCT_AXIS					= "StruXYChartWorkingDataAxis";	// SP13

		private const string LIBID_FB_DATA_PROVIDER					= "VisuFbXYChartDataProvider";	// SP13
		private const string LIBID_FB_DATA_PROVIDER_CURVE			= "VisuFbXYChartDataProviderCurve";// SP13
		private const string LIBID_ITF_DATA_PROVIDER_CURVE			= "IXYChartDataProviderCurve";	// SP 13
		private const string LIBID_FB_GENERIC_VAR					= "VisuFbXYChartGenericVariable";// SP 13
		private const string LIBID_FB_DATA_PROVIDER_AXIS			= "VisuFbXYChartDataProviderAxis";	// SP13
		private const string LIBID_ITF_DATA_PROVIDER_AXIS			= "IXYChartDataProviderAxis";		// SP13

		private const string LIBID_ENUM_BG_TYPE						= "VisuEnumXYChartBgType";
		private const string LIBID_ENUM_AX_TYPE						= "VisuEnumXYChartAxType";
		private const string LIBID_ENUM_CV_CHART_TYPE				= "VisuEnumXYChartCvChartType";
		private const string LIBID_ENUM_CHART_LINE_TYPE				= "VisuEnumXYChartLineType";
		private const string LIBID_ENUM_CHART_BAR_TYPE				= "VisuEnumXYChartBarType";
		private const string LIBID_ENUM_CHART_AREA_FILL_TYPE		= "VisuEnumXYChartCvFillType";
		private const string LIBID_ENUM_POINT_STYLE					= "VisuEnumXYChartPointStyle";
		private const string LIBID_ENUM_PEN_STYLE					= "VisuEnumPenStyle";
		private const string LIBID_ENUM_GRADIENT_TYPE				= "VisuEnumXYChartGradientType";
		private const string LIBID_ENUM_IMAGE_STYLE					= "VisuEnumIsotropicType";
		private const string LIBID_ENUM_CURSOR_TYPE					= "VisuEnumXYChartCursorType";
		private const string LIBID_ENUM_GRID_TYPE					= "VisuEnumXYChartGridType";
		private const string LIBID_ENUM_ZEROL_TYPE					= "VisuEnumXYChartZeroLineType";
		private const string LIBID_ENUM_UPDATE_TYPE					= "EnXYChartUpdateType";
		private const string LIBID_ENUM_CURSOR_VIS					= "VisuEnumXYChartCursorVisible";	// SP 13
		private const string LIBID_ENUM_AXIS_POS					= "VisuEnumXYChartAxisPosition";	// SP 13
		private const string LIBID_ENUM_LVLINELABEL_POS				= "VisuEnumXYChartLvlLineLbPos";	// SP 13

		private const string LIBID_GVL_AXIS							= "GVL_AXIS";				// SP 13 : (EnXYChartAxisOption) axis options

		private const string LB__XYLocVar							= "_XYLocVar";				// SP13 : local element struct for default			
		private const string LB__axisLocVar							= "_axisLocVar";			// SP13 : local array of axis for default			
		private const string LB__curveLocVar						= "_curveLocVar";			// SP13 : local array of curve for default			
		private const string LB__axisIsLocVar						= "_axisIsLocVar";			// SP13 : to know if I'm using local axes variable for default			
		private const string LB__curveIsLocVar						= "_curveIsLocVar";			// SP13 : to know if I'm using local curves variable for default			
		private const string LB__aAxisVar							= "_aAxisVar";				// SP13 : Array of axis variable address, local or user			
		private const string LB__aAxisVarProper						= "_aAxisVarProper";		// SP13 : Array of axis variable address, only local			
		private const string LB__aCurveVar							= "_aCurveVar";				// SP13 : Array of curve variable address, local or user			
		private const string LB__aCurveVarProper					= "_aCurveVarProper";		// SP13 : Array of curve variable address, only local			
		private const string LB__aCurveStruWD						= "_aCurveStruWD";			// SP13 : Working data array for curves			
		private const string LB__aAxisStruWD						= "_aAxisStruWD";			// SP13 : Working data array for axes			
		private const string LB__fbDataProvider						= "_fbDataProvider";		// SP13 : FB data provider
		private const string LB__fbDataProviderCurve				= "_fbDataProviderCurve";	// SP13 : FB array data provider curves		
		private const string LB__itfDataProviderCurve				= "_itfDataProviderCurve";	// SP13 : Array interface for FB data provider curve	
		private const string LB__fbDataProviderAxis					= "_fbDataProviderAxis";	// SP13 : FB array data provider axes	
		private const string LB__itfDataProviderAxis				= "_itfDataProviderAxis";	// SP13 : Array interface for FB data provider axis
		private const string LB__fbUpdateVar						= "_fbUpdateVar";			// SP13 : Generic variable for update	
		private const string LB__fbAutoUpdEnaVar					= "_fbAutoUpdEnaVar";		// SP13 : Generic variable automatic update		
		private const string LB__fbCursXPosVar						= "_fbCursXPosVar";			// SP13 : Variable x axis value at cursor position	
		private const string LB__fbGenericDataX						= "_fbGenericDataX";		// SP13 : FB generic variable for data X
		private const string LB__fbGenericDataY						= "_fbGenericDataY";		// SP13 : FB generic variable for data Y
		
		private const string LB_pVisElement							= "pVisElement";			// SP15: ptr to element struct
		private const string LB_dwFlags								= "dwFlags";				// SP15: global object flags
		private const string LB_pElementCallParam					= "pElementCallParam";		// SP15: ptr to custom struct
		private const string LB_pVarElement							= "pElementVar";			// SP13: Diagram parameters
		private const string LB_pVarElementUser						= "pElementVarUser";		// SP13: Diagram user entered parameters
		private const string LB_pVarAxis							= "pVarAxis";				// SP13: Axis
		private const string LB_pVarAxisUser						= "pVarAxisUser";			// SP13: Axis user entered
		private const string LB_pVarCurve							= "pVarCurve";				// SP13: Curve
		private const string LB_pVarCurveUser						= "pVarCurveUser";			// SP13: Curve user entered
		private const string LB_pFbXYChart							= "pFbXYChart";				// SP13: Current XYChart (for inheritance, only here)
		private const string LB_ix									= "ix";						// SP13: Index for curve/ data providers, same idx for both
		private const string LB_xIsLocal							= "xIsLocal";				// SP13: TRUE if element var is local
		private const string FB_VAR_iNumOfAxes						= "iNumOfAxes";				// SP13: # axis
		private const string FB_VAR_paAxisVar						= "paAxisVar";				// SP13: Ptr to users axis var
		private const string FB_VAR_paAxisVarProper					= "paAxisVarProper";		// SP13: Ptr to local axis var
		private const string FB_VAR_paAxisIsLocVar					= "paAxisIsLocVar";			// SP13: Array bool scalar
		private const string FB_VAR_iNumOfCurves					= "iNumOfCurves";			// SP13: # curves
		private const string FB_VAR_paCurveVar						= "paCurveVar";				// SP13: Array ptr to curve var
		private const string FB_VAR_paCurveVarProper				= "paCurveVarProper";		// SP13: Array ptr to local curve var
		private const string FB_VAR_paCurveIsLocVar					= "paCurveIsLocVar";		// SP13: Array of bool scalar
		private const string FB_VAR_pVarElement						= "pElementVar";			// SP13: Ptr to users Element
		private const string FB_VAR_pVarElementProper				= "pElementVarProper";		// SP13: Ptr to local variable
		private const string FB_VAR_xElementIsLocVar				= "xElementIsLocVar";		// SP13: Element Var is Local
		private const string FB_VAR_eUpdateType						= "eUpdateType";			// SP13: Update type
		private const string FB_VAR_itfUpdateVar					= "itfUpdateVar";			// SP13: Itf update var
		private const string FB_VAR_itfAutoUpdEnaVar				= "itfAutoUpdEnaVar";		// SP13: Itf auto update var
		private const string FB_VAR_pItfDataProviderCurve			= "pItfDataProviderCurve";	// SP13: Array of scalar
		private const string FB_VAR_pItfDataProviderAxes			= "pItfDataProviderAxes";	// SP13: Array of scalar
		private const string FB_VAR_itfCursXPosVar					= "itfCursXPosVar";			// SP13: Itf cursor x pos
		private const string FB_VAR_paAxisStruWD					= "paAxisStruWD";			// SP13: Array array working data
		private const string FB_VAR_paCurveStruWD					= "paCurveStruWD";			// SP13: Array array working data
		
		private const string FB_VAR_firstDataX						= "firstDataX";						// first x axis data of data provider array
		private const string FB_VAR_firstDataY						= "firstDataY";						// first y axis data of data provider array
		private const string FB_VAR_diLowerBorderX1					= "diLowerBorderX1";				// lower border 1 , x value
		private const string FB_VAR_diUpperBorderX1					= "diUpperBorderX1";				// upper border 1 , x value
		private const string FB_VAR_diLowerBorderX2					= "diLowerBorderX2";				// lower border 2 , x value
		private const string FB_VAR_diUpperBorderX2					= "diUpperBorderX2";				// upper border 2 , x value
		private const string FB_VAR_diLowerBorderY1					= "diLowerBorderY1";				// lower border 1 , y value
		private const string FB_VAR_diUpperBorderY1					= "diUpperBorderY1";				// upper border 1 , y value
		private const string FB_VAR_diLowerBorderY2					= "diLowerBorderY2";				// lower border 2 , y value
		private const string FB_VAR_diUpperBorderY2					= "diUpperBorderY2";				// upper border 2 , y value
		private const string FB_VAR_cursPosVar						= "cursPosVar";						// x axis position on the cursor
		private const string FB_VAR_indexMinVar						= "indexMinVar";					// data X array, element from
		private const string FB_VAR_indexMaxVar						= "indexMaxVar";					// data X array, element to
		private const string FB_VAR_minVar							= "minVar";							// min axis value on the cursor
		private const string FB_VAR_maxVar							= "maxVar";							// max axis value on the cursor
		
		private const string FB_GENVAR_pVar							= "pVar";							// DWORD , pointer to line struct
		private const string FB_GENVAR_varType						= "varType";						// TYPEID , data type of the pointed variable
		private const string FB_GENVAR_diSize						= "diSize";							// DINT , size of the pointed variable

		// These are members of the structs seen by the customer
		// Elements of the struct 
		private const string STR_EL_iBackgroundType					= "eBackgroundType";
		private const string STR_EL_diColorBg						= "diColorBg";
		private const string STR_EL_bTranspBg						= "bTranspBg";
		private const string STR_EL_diColorSecondBg					= "diColorSecondBg";
		private const string STR_EL_BgGradient						= "BgGradient";
		private const string STR_EL_wsIPImage						= "wsIPImage";
		private const string STR_EL_eImgStyle						= "eImgStyle";
		private const string STR_EL_diImgTranspColor				= "diImgTranspColor";
		private const string STR_EL_eZLine							= "eZLine";
		private const string STR_EL_eZLineStyle						= "eZLineStyle";
		private const string STR_EL_iZLineWidth						= "iZLineWidth";
		private const string STR_EL_diZLineColor					= "diZLineColor";
		private const string STR_EL_eGrid							= "eGrid";
		private const string STR_EL_eGLineStyle						= "eGLineStyle";
		private const string STR_EL_diGColor						= "diGColor";
		private const string STR_EL_xGBehindCurve					= "xGBehindCurve";
		private const string STR_EL_eCursor							= "eCursor";
		private const string STR_EL_eCursorType						= "eCursorType";
		private const string STR_EL_eCursorStyleM					= "eCursorStyleM";
		private const string STR_EL_diCursorColorM					= "diCursorColorM";
		private const string STR_EL_eCursorStyleS					= "eCursorStyleS";
		private const string STR_EL_diCursorColorS					= "diCursorColorS";
		private const string STR_EL_wsFocus							= "wsFocus";
		private const string STR_AX_wsAxName						= "wsAxName";
		private const string STR_AX_rMin							= "rMin";
		private const string STR_AX_rMax							= "rMax";
		private const string STR_AX_ePosition						= "ePosition";
		private const string STR_AX_xAutoScale						= "xAutoScale";
		private const string STR_AX_diColor							= "diColor";
		private const string STR_AX_iBackgroundType					= "eBackgroundType";
		private const string STR_AX_diColorBg						= "diColorBg";
		private const string STR_AX_bTranspBg						= "bTranspBg";
		private const string STR_AX_BgGradient						= "BgGradient";
		private const string STR_AX_dwFlags							= "dwFlags";
		private const string STR_AX_wsIPImage						= "wsIPImage";
		private const string STR_AX_eImgStyle						= "eImgStyle";
		private const string STR_AX_diImgTranspColor				= "diImgTranspColor";
		private const string STR_AX_aLevelLine						= "aLevelLine";
		private const string STR_AX_rNumRotationAngle				= "rNumRotationAngle";
		private const string STR_AX_xNumRotationAlignToMark			= "xNumRotationAlignToMark";
		private const string STR_AX_wsTLNumberReplace				= "wsTLNumberReplace";
		private const string STR_CV_wsCvName						= "wsCvName";
		private const string STR_CV_wsAxAttach						= "wsAxAttach";
		private const string STR_CV_eCharType						= "eCharType";
		private const string STR_CV_diColor							= "diColor";
		private const string STR_CV_eLineType						= "eLineType";
		private const string STR_CV_eLineStyle						= "eLineStyle";
		private const string STR_CV_iLineWidth						= "iLineWidth";
		private const string STR_CV_ePointStyle						= "ePointStyle";
		private const string STR_CV_eBarType						= "eBarType";
		private const string STR_CV_diColorAlt						= "diColorAlt";
		private const string STR_CV_diColorBorder					= "diColorBorder";
		private const string STR_CV_iPriority						= "iPriority";
		private const string STR_CV_iCurveHeapSize					= "iCurveHeapSize";
		private const string STR_CV_wsRefCurve						= "wsRefCurve";
		private const string STR_CV_diColorRef						= "diColorRef";
		private const string STR_CV_diIndexMin						= "diIndexMin";
		private const string STR_CV_diIndexMax						= "diIndexMax";
		private const string STR_CV_eFillingType					= "eFillingType";
		private const string STR_CV_diColorFill						= "diColorFill";
		private const string STR_CV_bTranspFill						= "bTranspFill";
		private const string STR_CV_FillGradient					= "FillGradient";
		private const string STR_GRAD_diColor1						= "diColor1";				// diColor1 belongs to gradient struct
		private const string STR_GRAD_bTranspColor1					= "bTranspColor1";
		private const string STR_GRAD_diColor2						= "diColor2";
		private const string STR_GRAD_bTranspColor2					= "bTranspColor2";
		private const string STR_GRAD_iAngle						= "iAngle";
		private const string STR_GRAD_iCenterX						= "iCenterX";
		private const string STR_GRAD_iCenterY						= "iCenterY";
		private const string STR_GRAD_eGradientType					= "eGradientType";
		private const string STR_GRAD_xUseTwoColors					= "xUseTwoColors";
		private const string STR_GRAD_dwColorBrightness				= "dwColorBrightness";
		private const string STR_LL_xEnable							= "xEnable";
		private const string STR_LL_rValue							= "rValue";
		private const string STR_LL_eLineStyle						= "eLineStyle";
		private const string STR_LL_iLineWidth						= "iLineWidth";
		private const string STR_LL_diColor							= "diColor";
		private const string STR_LL_ePosition						= "ePosition";

		// struct custom, FB positions for data retrieving and initialization
		private const string STR_CALL_iCallType						= "iCallType";
		private const string STR_CALL_iError						= "iError";
		private const string STR_CALL_itfDataProvider				= "itfDataProvider";
		private const string STR_CALL_iCurve						= "iCurve";
		private const string STR_CALL_diArrayPos					= "diArrayPos";
		private const string STR_CALL_itfXData						= "itfXData";
		private const string STR_CALL_itfYData						= "itfYData";

		// struct label for x axis and level lines
		private const string STR_LAB_wsTLLabel						= "wsTLLabel";
		private const string STR_LAB_iRotationLb					= "iRotationLb";
		private const string STR_LAB_font							= "font";

		private const string STR_MIX_NOVIS							= "NOVIS";				// 0x0
		private const string STR_MIX_VISMAIN						= "VISIBLE_MAIN";		// 0x1

		// Space strings
		private const string SPACE_1								= "   ";
		private const string SPACE_2								= "      ";
		private const string SPACE_3								= "         ";
		private const string SPACE_4								= "            ";

		#endregion

		#region Variables

		private string								_stFbName;			// Name of the FB method being initialized.
		private IVisualElem							_elem;				// The visual element being generated from
		// Packet with all the customer data (at the moment rounds up and down to the nearest integers)
		private IXYChartPropertiesPacket			_packet;			// HERE the packet of data from the DIAGRAM customer
		private IXYChartPropertiesPacket2			_packet2;			// HERE the packet of data from the DIAGRAM customer, V2
		// Identifiers for referencing libs
		private ILibraryIdentifiers					_identifiers;		// For libs , SP 13
		// Miscellaneous
		private int									_numAxes;			// "NAxes":			shortcut for packet
		private int									_numCurves;			// "NCurves":		shortcut for packet
		private long								_lPosition;			// The source position of this element
		private string								_stLowerBorderX1;	// to avoid to use [..], just an extra memory (x1,x2,x3,x4)
		private string								_stUpperBorderX1;
		private string								_stLowerBorderX2;
		private string								_stUpperBorderX2;
		private string								_stLowerBorderY1;
		private string								_stUpperBorderY1;
		private string								_stLowerBorderY2;
		private string								_stUpperBorderY2;
		
		/// <summary>
		/// This is the list of elementary types that IsVariableTypeOk substitutes for a Userdef
		/// request.
		/// </summary>
		private static readonly TypeClass[] s_AllTypes = {	TypeClass.SInt,
															TypeClass.Int, 
															TypeClass.DInt, 
															TypeClass.UDInt, 
															TypeClass.LInt, 
															TypeClass.USInt, 
															TypeClass.UInt, 
															TypeClass.ULInt, 
															TypeClass.Real, 
															TypeClass.LReal, 
															TypeClass.Byte, 
															TypeClass.Word, 
															TypeClass.DWord, 
															TypeClass.LWord, 
															TypeClass.String, 
															TypeClass.WString, 
															TypeClass.Time, 
															TypeClass.Date, 
															TypeClass.DateAndTime, 
															TypeClass.TimeOfDay, 
															TypeClass.LTime, 
															TypeClass.LDate, 
															TypeClass.LDateAndTime, 
															TypeClass.LTimeOfDay, 
															TypeClass.Bool};

		// array of diagram structural errors (not to initialize)
		private readonly List<string>				_lstCompileErrors = new List<string>();


		#endregion

		#region Start initialization

		/// <summary>
		/// Initializes this element initializiation provider before it is used.
		/// </summary>
		/// <param name="moVisu">The parent visualization meta object this element instance belongs to.</param>
		/// <param name="elem">The visual element instance.</param>
		/// <param name="initData">The element specific initialization data from the visualization.</param>
		/// <param name="stFbName">The name of the initialization FB.</param>
		/// <param name="bImplicit">changed in SP13. EXIT PARAM If true, implicit code should be generated.</param>
		public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit)
		{
			_stFbName = stFbName;
			_elem = elem;
			_identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);

			// A null initData records an error but does not return, so the caller still gets a
			// provider that only emits that error.
			if (initData != null)
			{
				// These are the packets with ALL the data on the Diagram from the costumer
				IXYChartPropertiesPacketContainer container = initData as IXYChartPropertiesPacketContainer;
				if (container != null)
				{
					_packet = container.Packet;
					// These are the packets with ALL the data on the Diagram from the costumer, extended
					_packet2 = _packet as IXYChartPropertiesPacket2; // can be NULL, it's an extended single packet
					if (_packet == null)
					{
						// error if _packet = NULL
						_lstCompileErrors.Add(Strings.XY_ERR_NoPacketContainer);
						// A container without a packet also emits only the error. Later generation
						// sees _packet as null and produces no chart code.
						return;
					}
				}
				else
				{
					// refined error message in case of a wrong packet type
					_lstCompileErrors.Add(Strings.XY_ERR_NoPacketContainer);
					return;
				}

			}
			else
			{
				_lstCompileErrors.Add(Strings.XY_ERR_NoData);
			}
		}

		/// <summary>
		/// Generates the declaration part of the FB for the element initialization.
		/// </summary>
		/// <returns>The text of the FB declaration.</returns>
		public string GenerateInitFbDeclaration()
		{
			int numAxes = 0;
			int numCurves = 0;

			// I must take the max number of curves/ axes, to generate a useable array
			// Axes
			if (_packet != null)
			{
				// The array upper bound is the count minus one, so 3 axes give [0..2]. A count of
				// 0 gives [0..0], which keeps the declaration valid.
				numAxes = _packet.Axes.Length;
				if (numAxes > 0)
				{
					numAxes = numAxes - 1;
				}

				// Curves
				numCurves = _packet.Curves.Length;
				// The same bound rule applies to curves.
				if (numCurves> 0)
				{
					numCurves = numCurves - 1;
				}
			}

			// The main part of the declaration
			string stCode = String.Format(
										"\r\n" + 
										"{{implicit}}FUNCTION_BLOCK {0} EXTENDS {1} IMPLEMENTS {2}\r\n" +
										"VAR\r\n" +
										"   {9} : {3}.{4};                                     // local variable, if the customer one is not present     \r\n" +
										"   {10} : ARRAY [0..{5}] OF {3}.{6};                  // local axis variables, if the customer ones are not present     \r\n" +
										"   {11} : ARRAY [0..{7}] OF {3}.{8};                  // local curve variables, if the customer ones are not present \r\n" +
										"   {28} : ARRAY [0..{5}] OF BOOL;                     // to know if I'm using a local or user axis variable     \r\n" +
										"   {29} : ARRAY [0..{7}] OF BOOL;                     // to know if I'm using a local or user curve variable     \r\n" +
										"\r\n" +
  										"   {12} : ARRAY [0..{5}] OF POINTER TO {3}.{6};       // Array of axis variable address, local or custom \r\n" +
										"   {13} : ARRAY [0..{7}] OF POINTER TO {3}.{8};       // Array of axis variable address, local or custom \r\n" +
										"\r\n" +
										"   // These variable are only instantiated here, not used in generated code\r\n" + 
										"   {16} : ARRAY [0..{7}] OF {3}.{17};                 // Data for single curve elaboration, working data     \r\n" +
										"   {18} : ARRAY [0..{5}] OF {3}.{19};                 // Data for single axis elaboration, working data     \r\n" +
										"\r\n" +
										"   // Data providers FBs\r\n" +
										"   {20} : {3}.{21};                                   // Data provider     \r\n" +
										"   {22} : ARRAY [0..{7}] OF {3}.{23};                 // Data provider curve    \r\n" +
										"   {30} : ARRAY [0..{7}] OF {3}.{31};                 // interfaces of data provider curve    \r\n" +
										"   {25} : {3}.{26};                                   // Update variable      \r\n" +
										"   {27} : {3}.{26};                                   // Automatic update variable      \r\n" +
										"   {24} : {3}.{26};                                   // cursor position variable     \r\n" +
										"   {14} : {3}.{26};                                   // Generic variable to get curve X value     \r\n" +
										"   {15} : {3}.{26};                                   // Generic variable to get curve Y value     \r\n",
										_stFbName,									// 0
										_identifiers.Visu_FbComplexElementCallBase,	// 1
										_identifiers.Interfaces.IComplexElementCall,// 2
										LIBID_NAME_SPACE,							// 3 
										LIBID_ELEM_STRUCT,							// 4
										numAxes,									// 5 :[0..Naxes-1]
										LIBID_AXIS_STRUCT,							// 6
										numCurves,									// 7 :[0..Ncurve-1]
										LIBID_CURVE_STRUCT,							// 8 
										LB__XYLocVar,								// 9: local element struct for default
										LB__axisLocVar,								// 10: local array of axis for default
										LB__curveLocVar,							// 11: local array of curve for default  
										LB__aAxisVar,								// 12: Array of axis variable address, local or custom 
										LB__aCurveVar,								// 13: Array of curve variable address, local or custom 
										LB__fbGenericDataX,							// 14: FB generic variable for data X
										LB__fbGenericDataY,							// 15: FB generic variable for data Y
										LB__aCurveStruWD,							// 16: Working data array for curves
										LIBID_WD_STRUCT_CURVE,						// 17: Data for single curve elaboration, working data  
										LB__aAxisStruWD,							// 18: for axes 
										LIBID_WD_STRUCT_AXIS,						// 19:  
										LB__fbDataProvider,							// 20: FB data provider
										LIBID_FB_DATA_PROVIDER,						// 21: FB data provider
										LB__fbDataProviderCurve,					// 22: FB array data provider curves
										LIBID_FB_DATA_PROVIDER_CURVE,				// 23: FB array data provider curves
										LB__fbCursXPosVar,							// 24: Var x at curs position
										LB__fbUpdateVar,							// 25: 
										LIBID_FB_GENERIC_VAR,						// 26: Generic variable for data provider
										LB__fbAutoUpdEnaVar,						// 27: Auto update enable var
										LB__axisIsLocVar,							// 28: 
										LB__curveIsLocVar,							// 29: 
										LB__itfDataProviderCurve,					// 30: Array interface for FB data provider curve
										LIBID_ITF_DATA_PROVIDER_CURVE				// 31: 
								);

			// I add 2 lines for SP 13
			string stCode2 = String.Format(
										"\r\n" +
										"// Data providers FBs (from SP13)\r\n" +
										"{2} : ARRAY [0..{0}] OF {1}.{3};                 // Data provider axis    \r\n" +
										"{4} : ARRAY [0..{0}] OF {1}.{5};                 // interfaces of data axis curve    \r\n",
										numAxes,									// 0: [0..Naxes-1[
										LIBID_NAME_SPACE,							// 1: 	
										LB__fbDataProviderAxis,						// 2: Data provider axis  
										LIBID_FB_DATA_PROVIDER_AXIS,				// 3: Data provider axis  
										LB__itfDataProviderAxis,					// 4: interfaces of data axis curve  
										LIBID_ITF_DATA_PROVIDER_AXIS				// 5: 
								);

			// I add lines for the declaration part, after SP15, with namespace	
			string stCode3 = String.Format(
										"\r\n" +
										"   {0} : ARRAY [0..{2}] OF POINTER TO {1}.{3};       // Array of axis local variable address \r\n" +    
										"   {4} : ARRAY [0..{5}] OF POINTER TO {1}.{6};       // Array of curves local variable address \r\n",
										LB__aAxisVarProper,							// 0
										LIBID_NAME_SPACE,							// 1: namespace
										numAxes,									// 2: [0..Naxes-1[
										LIBID_AXIS_STRUCT,							// 3: Axis struct custom
										LB__aCurveVarProper,						// 4: Array of curves local variable address
										numCurves,									// 5: [0..Ncurves-1[:
										LIBID_CURVE_STRUCT							// 6
								);

			// The three blocks must stay inside one VAR ... END_VAR section.
			return string.Format("\r\n{0}\r\n{1} \r\n{2} \r\nEND_VAR", stCode, stCode2, stCode3);
		}

		/// <summary>
		/// Generates the FB Initialize() declaration part.
		/// </summary>
		/// <param name="stMethodName">The name of the FB initialize method.</param>
		/// <param name="bImplicit">changed in SP13.EXIT PARAM If true, implicit code should be generated, it's ALWAYS IMPLICIT</param>
		/// <returns>The text of the FB initialize declaration.</returns>
		public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
		{
			return String.Format("\r\n" +
										"METHOD {0} : BOOL\r\n" +
										"VAR_INPUT\r\n" +
										"   {9} : POINTER TO BYTE;\r\n" +
										"   parentVis : {1};\r\n" +
										"   {10} : __XWORD;\r\n" +
										"END_VAR\r\n" +
										"VAR\r\n" +
										"   {2} : POINTER TO {3}.{4};\r\n" +		// pFbXYChart			: Custom Struct
										"   {11} : POINTER TO {3}.{5};\r\n" +		// pElementCallParam	: Custom Struct
										"   {12} : POINTER TO {3}.{6};\r\n" +		// pElementVar			: Element Struct
										"   {17} : POINTER TO {3}.{6};\r\n" +		// pElementVarUser		: Element Struct
										"   {13} : POINTER TO {3}.{7}; \r\n" +		// pVarAxis				: Axes Struct	
										"   {18} : POINTER TO {3}.{7}; \r\n" +		// pVarAxisUser			: Axes Struct
										"   {14} : POINTER TO {3}.{8}; \r\n" +		// pVarCurve			: Curves Struct
										"   {19} : POINTER TO {3}.{8}; \r\n" +		// pVarCurveUser		: Curves Struct
										"   {15} : DINT;\r\n" +						// ix					: elements, for array elab
										"   {16} : BOOL;\r\n" +						// xIsLocal				: local var? (no user def)
										"END_VAR\r\n", 
										stMethodName,					// 0
										_identifiers.Interfaces.IVisualization,// 1
										LB_pFbXYChart,					// 2
										LIBID_NAME_SPACE,				// 3 
										LIBID_ELEM_FB_TYPE,				// 4	
										LIBID_ELEM_FB_TYPE,				// 5
										LIBID_ELEM_STRUCT,				// 6
										LIBID_AXIS_STRUCT,				// 7
										LIBID_CURVE_STRUCT,				// 8
										LB_pVisElement,					// 9: ptr to element struct: "pVisElement"
										"dwFlags",						// 10: "dwElementFlags"
										LB_pElementCallParam,			// 11
										LB_pVarElement,					// 12
										LB_pVarAxis,					// 13					
										LB_pVarCurve,					// 14					
										LB_ix,							// 15					
										LB_xIsLocal,					// 16					
										LB_pVarElementUser,				// 17
										LB_pVarAxisUser,				// 18
										LB_pVarCurveUser);				// 19
		}


		/// <summary>
		/// Generates the FB Initialize() implementation part.
		/// </summary>
		/// <param name="stMethodName">The name of the FB initialize method.</param>
		/// <param name="bImplicit">changed in SP13, EXIT PARAM If true, implicit code should be generated. ALWAYS Implicit</param>
		/// <returns>The text of the FB initialize implementation.</returns>
		public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
		{
			// WARNING: no '\t' char used for text alignment otherwise ST editor crashes.

			StringBuilder sb = new StringBuilder();
			// The buffer is preallocated to avoid repeated growth; the generated text is large.
			sb.Capacity = 65536;

			// Report errors which are known from the function call above.
			if (_lstCompileErrors.Count > 0)
			{
				AppendErrors(sb);

				return sb.ToString();
			}

			// ST code by hand -- steady and stable --
			sb.AppendLine("{implicit on}\r\n");
			// initialization of local variables
			sb.AppendFormat("{0} := {1};\r\n", LB_pFbXYChart, LB_pVisElement);
			sb.AppendFormat("{0} := {1};\r\n", LB_pElementCallParam, LB_dwFlags);
			// iError is reset on every call. The CASE branches only ever set it to a non-zero
			// value.
			sb.AppendFormat("{0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_iError, 0);
			
			//SelectCase
			sb.AppendFormat("CASE {0}^.{1} OF\r\n", LB_pElementCallParam, STR_CALL_iCallType);
			sb.AppendLine();

			// In the right order
			// Case 0: Initialization
			sb.AppendLine("//************************************");
			sb.AppendLine("//          INITIALIZATION           *");
			sb.AppendLine("//************************************");
			sb.AppendLine( SPACE_1 + "0:");
			CreateInitializationStatements(sb);
			// Case  1: Curve data retrieving
			sb.AppendLine();
			sb.AppendLine("//************************************");
			sb.AppendLine("//     GET SINGLE CURVE DATA         *");
			sb.AppendLine("//************************************");
			sb.AppendLine( SPACE_1 + "1:");
			CreateCurvesDataStatements(sb);
			// Case  2: Static Initialization call
			sb.AppendLine();
			sb.AppendLine("//************************************");
			sb.AppendLine("//      STATIC INITIALIZATION        *");
			sb.AppendLine("//************************************");
			sb.AppendLine( SPACE_1 + "2:");
			CreateStaticInitializationStatements(sb);
			// Case  3: Update
			sb.AppendLine();
			// The branch numbers must match the iCallType values the runtime uses; their order
			// here is free.
			sb.AppendLine( SPACE_1 + "3:");
			sb.AppendLine("//************************************");
			sb.AppendLine("//               UPDATE              *");
			sb.AppendLine("//************************************");
			CreateUpdateStatements(sb);

			// ELSE
			sb.AppendLine("ELSE");
			// An unknown call type sets iError 1.
			sb.AppendFormat("   {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_iError, 1);

			// END_CASE
			sb.AppendLine("END_CASE\r\n");
			sb.AppendLine("{implicit off}\r\n");

			// Element call is true if no errors
			sb.AppendFormat("IF {0}^.{1} <> {2} THEN\r\n", LB_pElementCallParam, STR_CALL_iError, 0);
			sb.AppendLine("   ElementCall := FALSE;");
			sb.AppendLine("ELSE");
			sb.AppendLine("   ElementCall := TRUE;");
			sb.AppendLine("END_IF\r\n");
			// Errors collected before the implementation was built are appended again; this list
			// is normally empty here.
			AppendErrors(sb);

			return sb.ToString();
		}

		/// <summary>
		/// Sets the source position of this element.
		/// This is only needed if absolutely required by this element.
		/// Otherwise it is not called.
		/// </summary>
		/// <param name="lPosition">The source position.</param>
		public void SetSourcePosition(long lPosition)
		{
			_lPosition = lPosition;
		}

		#endregion
		
		#region CreateInitializationStatements
		
		/// <summary>
		/// Creates the initialize statements.
		/// @ - The end result of this is to create he STU struct to feed FB for data elaboration
		/// <para>NO 'IF' is present because I know that I won't get here if the element is configured2
		/// </para>
		/// </summary>
		/// <param name="sb">The StringBuilder instance to which the initialization statements shall be written.</param>
		private void CreateInitializationStatements(StringBuilder sb)
		{
			// take out the data
			if (_packet == null)
			{
				return;
			}
			
			// Background
			CreateBackgroundPacketStatements(sb);

			// Axes
			sb.AppendLine();
			CreateAxesPacketStatements(sb);
			
			// Curves

			sb.AppendLine();
			CreateCurvesPacketStatements(sb);

			// Axes, curves
			sb.AppendLine();
			CreateAxesAuxStatements(sb);
			sb.AppendLine();
			CreateCurvesAuxStatements(sb);

			// Variables " used becoming to assign constant data to FB Data Provider
			sb.AppendLine();
			sb.AppendLine("//************************************");
			sb.AppendLine("// FB Data Provider feeding");

			// Axes designed by the customer
			sb.AppendLine("      // Axes designed by the customer");
			// _numAxes and _numCurves must already be set by the axis and curve statements above.
			// Moving this block before them would write stale counts.
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_iNumOfAxes, _numAxes);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paAxisVar, LB__aAxisVar);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paAxisVarProper, LB__aAxisVarProper);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paAxisIsLocVar, LB__axisIsLocVar);

			// Curves designed by the customer
			sb.AppendLine("      // Curves designed by the customer");
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_iNumOfCurves, _numCurves);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paCurveVar, LB__aCurveVar);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paCurveVarProper, LB__aCurveVarProper);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paCurveIsLocVar, LB__curveIsLocVar);

			// Background aka Diagram
			sb.AppendLine("      // Pointer to the XY element structure");
			// The data provider field with the user name receives the user pointer, and the proper
			// field receives the always-local pointer.
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, LB_pVarElement, LB_pVarElementUser);
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_pVarElementProper, LB_pVarElement);
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_xElementIsLocVar, LB_xIsLocal);
		
			// Update type, .             
			sb.AppendLine("      // Update type");
			// An update type outside the table falls back to UPD_VARIABLE, the first entry.
			string stLit = GetEnumString(s_UpdateType, (int)_packet.UpdateType);								// get the literal
			sb.AppendFormat("      {0}.{1} := {2}.{3}.{4};\r\n", LB__fbDataProvider, FB_VAR_eUpdateType, LIBID_NAME_SPACE, LIBID_ENUM_UPDATE_TYPE, stLit);

			// Variable update
			string stPragma;
			// Only one of the two update interfaces is bound. The other one is set to 0 so the
			// data provider can tell which mode is active.
			if (_packet.UpdateType == EXYUpdateType.Variable)
			{
				stPragma = GetPositionPragma(EXYCodeGenPosition.VariableUpdate, 0, 0);
				if (_packet.VariableUpdate.Length > 0)
				{
					// pragma
					sb.AppendFormat("      {0}\r\n", stPragma);

					// I instantiate it with pragmas to avoid error when variable not present in the project.
					sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", _packet.VariableUpdate);
					// Check on the legitimate variable type
					IsVariableTypeOk(sb, EXYCodeGenPosition.VariableUpdate, _packet.VariableUpdate, stPragma, Strings.XY_ERR_InvalidUpdateVariableType, "       ");

					// The variable is wrapped as a generic variable: address, type id and size,
					// read at runtime.
					sb.AppendFormat("        {0}.{1} := ADR({2}{3});\r\n", LB__fbUpdateVar, FB_GENVAR_pVar, stPragma, _packet.VariableUpdate);
					sb.AppendFormat("        {0}.{1} := __TYPEOF({2}{3});\r\n", LB__fbUpdateVar, FB_GENVAR_varType, stPragma, _packet.VariableUpdate);
					sb.AppendFormat("        {0}.{1} := SIZEOF({2}{3});\r\n", LB__fbUpdateVar, FB_GENVAR_diSize, stPragma, _packet.VariableUpdate);
					sb.AppendLine("      {ELSE}");

					// error message
					AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidUpdateVariable, _packet.VariableUpdate, stPragma, "       ");

					sb.AppendFormat("        {0}.{1} := 0;\r\n", LB__fbUpdateVar, FB_GENVAR_pVar);
					sb.AppendLine("      {END_IF}");
				}
				else
				{
					// Variable mode without a variable name always produces a compile error, with
					// "??" as the name.
					AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidUpdateVariable, "??", stPragma, SPACE_2);
				}

				sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_itfUpdateVar, LB__fbUpdateVar);
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfAutoUpdEnaVar);
			}
			else if (_packet.UpdateType == EXYUpdateType.Automatic)
			{
				stPragma = GetPositionPragma(EXYCodeGenPosition.VariableUpdateAutoEna, 0, 0);
				if (_packet.AutoUpdEnaVariable.Length > 0)
				{
					// pragma
					sb.AppendFormat("      {0}\r\n", stPragma);

					// I instantiate it with pragmas to avoid error when variable not present in the project.
					sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", _packet.AutoUpdEnaVariable);
					// Check on the legitimate variable type
					IsVariableTypeOk(sb, EXYCodeGenPosition.VariableUpdateAutoEna, _packet.AutoUpdEnaVariable, stPragma, Strings.XY_ERR_InvalidAutoUpdEnaVarType, "       ");

					sb.AppendFormat("        {0}.{1} := ADR({2}{3});\r\n", LB__fbAutoUpdEnaVar, FB_GENVAR_pVar, stPragma, _packet.AutoUpdEnaVariable);
					sb.AppendFormat("        {0}.{1} := __TYPEOF({2}{3});\r\n", LB__fbAutoUpdEnaVar, FB_GENVAR_varType, stPragma, _packet.AutoUpdEnaVariable);
					sb.AppendFormat("        {0}.{1} := SIZEOF({2}{3});\r\n", LB__fbAutoUpdEnaVar, FB_GENVAR_diSize, stPragma, _packet.AutoUpdEnaVariable);

					sb.AppendLine("      {ELSE}");
					// error message
					AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidAutoUpdEnaVar, _packet.AutoUpdEnaVariable, stPragma, "       ");
					sb.AppendFormat("        {0}.{1} := 0;\r\n", LB__fbAutoUpdEnaVar, FB_GENVAR_pVar);
					sb.AppendLine("      {END_IF}");

					sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_itfAutoUpdEnaVar, LB__fbAutoUpdEnaVar);
				}
				else
				{
					// Automatic mode without an enable variable leaves the interface at 0.
					sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfAutoUpdEnaVar);
				}	
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfUpdateVar);
			}
			else
			{
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfUpdateVar);
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfAutoUpdEnaVar);
			}

			// Pointer to the interface for the curve variable data providers
			sb.AppendLine("      // Pointer to the interfaces of curves/axes data providers");
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_pItfDataProviderCurve, LB__itfDataProviderCurve);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_pItfDataProviderAxes, LB__itfDataProviderAxis);

			// Cursor position variable
			sb.AppendLine("      // Variable of X axis value at cursor position");
			// Without a cursor variable, the generic pointer is 0 but the interface is still
			// assigned below.
			if (_packet.MainCursorPosVariable.Length > 0)
			{
				stPragma = GetPositionPragma(EXYCodeGenPosition.VariableCursorPos, 0, 0);
				sb.AppendFormat("      {0}\r\n", stPragma);
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", _packet.MainCursorPosVariable);
				IsVariableTypeOk(sb, EXYCodeGenPosition.VariableCursorPos, _packet.MainCursorPosVariable, stPragma, Strings.XY_ERR_InvalidCursorPosVariableType, "       ");
				sb.AppendFormat("        {0}.{1} := ADR({2}{3});\r\n", LB__fbCursXPosVar, FB_GENVAR_pVar, stPragma, _packet.MainCursorPosVariable);
				sb.AppendFormat("        {0}.{1} := __TYPEOF({2}{3});\r\n", LB__fbCursXPosVar, FB_GENVAR_varType, stPragma, _packet.MainCursorPosVariable);
				sb.AppendFormat("        {0}.{1} := SIZEOF({2}{3});\r\n", LB__fbCursXPosVar, FB_GENVAR_diSize, stPragma, _packet.MainCursorPosVariable);
				sb.AppendLine("      {ELSE}");
				// error message
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCursorPosVariable, _packet.MainCursorPosVariable, stPragma, "        ");
				sb.AppendFormat("        {0}.{1} := 0;\r\n", LB__fbCursXPosVar, FB_GENVAR_pVar);
				sb.AppendLine("      {END_IF}");
			}
			else
			{
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbCursXPosVar, FB_GENVAR_pVar);
			}
			
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_itfCursXPosVar, LB__fbCursXPosVar);
			
			// Data instantiated in generated code
			sb.AppendLine("      // Data instantiated in generated code");
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paAxisStruWD, LB__aAxisStruWD);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paCurveStruWD, LB__aCurveStruWD);

			// Save the address of the first element after communication with data provider
			sb.AppendLine();
			// The data provider is stored in the call struct so that later calls (1, 2, 3) can
			// reach it.
			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_itfDataProvider, LB__fbDataProvider);
		}

		private void CreateStaticInitializationStatements(StringBuilder sb)
		{
			// take out the data
			if (_packet == null)
			{
				return;
			}

			// Axes, static elaboration
			sb.AppendLine();
			sb.AppendLine("//*******************************************");
			sb.AppendLine("// FB Data Provider feeding for static value");
			// Static initialization uses the packet lengths directly, because _numAxes and
			// _numCurves may not have been set in this call.
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_iNumOfAxes, _packet.Axes.Length);
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_iNumOfCurves, _packet.Curves.Length);
			// Save the address of the first element after communication with data provider
			sb.AppendLine();
			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_itfDataProvider, LB__fbDataProvider);
		}

		private void CreateUpdateStatements(StringBuilder sb)
		{
			// take out the data
			if (_packet == null)
			{
				return;
			}

			sb.AppendLine();
			sb.AppendLine("//*******************************************");
			sb.AppendLine("// FB Data Provider: content for update");
			sb.AppendLine();
			sb.AppendLine("//************************************");
			sb.AppendLine("// Curves, data provider");

			// Only "user entered" data I must compute
			IXYChartPropertiesCurve[] curves = _packet.Curves;
			// The curve count is refreshed here because this branch may run without the
			// initialization statements.
			_numCurves = curves.Length;
			if (_numCurves > 0)
			{
				int ix = 0;
				foreach (IXYChartPropertiesCurve curve in curves)
				{
					IXYChartPropertiesCurve2 curve2 = curve as IXYChartPropertiesCurve2;
					// To reduce messy code reading
					GetArrayLimits(curve);
					CreateCurvesAuxStatementsDataXandY(sb, curve, ix, curve2);			// SP 13
					ix++;
				}
			}
			else
			{
				// An empty curve list emits a compile error instead of an empty branch.
				AppendErrorMessage(sb, Strings.XY_ERR_NoCurves);
			}
		}
		#endregion

		#region Create..PacketStatements
		
		/// <summary>
		/// This method creates the statements that assign the background parameters
		/// </summary>
		/// <param name="sb"> the space for the generated code </param>
		private void CreateBackgroundPacketStatements(StringBuilder sb)
		{
			// local background/custom background
			sb.AppendLine("//************************************");
			sb.AppendLine("// Background");
			string stLit;
			string stPragma;
			

			// Background variable
			if (_packet.VariableElement.Length == 0)
			{
				// Background self instantiated
				sb.AppendFormat("      {0} := ADR({1});\r\n", LB_pVarElement, LB__XYLocVar);
				sb.AppendFormat("      {0} := ADR({1});\r\n", LB_pVarElementUser, LB__XYLocVar);
				sb.AppendFormat("      {0} := TRUE;\r\n", LB_xIsLocal);
			}
			else
			{
				stPragma = GetPositionPragma(EXYCodeGenPosition.VisuElementVariable, 0, 0);

				sb.AppendFormat("      {0}\r\n", stPragma);
				// pVarElement always points at the local struct, so all settings below are written
				// there. The user variable is only referenced through pVarElementUser.
				sb.AppendFormat("      {0} := ADR({1});\r\n", LB_pVarElement, LB__XYLocVar);

				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", _packet.VariableElement);

				// An error if not of the corrid type
				sb.AppendFormat("        {{IF NOT hastype(variable:{0}, {1})}}\r\n", _packet.VariableElement, LIBID_ELEM_STRUCT);
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidVariableType, _packet.VariableElement, stPragma, "          ");
				sb.Append("        {END_IF}\r\n");

				sb.AppendFormat("        {0} := ADR({1}{2});\r\n", LB_pVarElementUser, stPragma, _packet.VariableElement);
				sb.AppendFormat("        {0} := FALSE;\r\n", LB_xIsLocal);
				sb.AppendLine("      {ELSE}");

				// Background self instantiated
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidBgVariable, _packet.VariableElement, stPragma, "        ");
				sb.AppendFormat("        {0} := ADR({1});\r\n", LB_pVarElementUser, LB__XYLocVar);
				sb.AppendFormat("        {0} := TRUE;\r\n", LB_xIsLocal);
				sb.AppendLine("      {END_IF}");
			}
			sb.AppendLine();

			// Colors
			sb.AppendLine("      // Background type, color, alpha, gradient");
			stLit = GetEnumString(s_BgType, (int)_packet.BackgroundType);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarElement, STR_EL_iBackgroundType, LIBID_NAME_SPACE, LIBID_ENUM_BG_TYPE, stLit);
			stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_diColorBg);
			AddStyleColorAssignment(sb, _packet.BackgroundStyleColor, stLit);
			sb.AppendFormat("      {0}^.{1} := 16#{2:X};\r\n", LB_pVarElement, STR_EL_bTranspBg, _packet.BackgroundAlphaColor);
			stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_diColorSecondBg);
			if (_packet.BackgroundStyleSecondColor != null)
			{
				CreateBackgroundPacketStatementsBackgroundStyleColor(sb, stLit);
			}
			else
			{
				// When no second color is set, both colors get the first color, so a gradient from
				// them stays uniform.
				AddStyleColorAssignment(sb, _packet.BackgroundStyleColor, stLit);
			}
			// BgGradient struct gradient
			if (_packet.BackgroundType == EXYBackgroundType.Gradient)
			{
				// Gradient struct in element.
				stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_BgGradient);
				AddGradient(sb, _packet.BackgroundGradient, stLit);
			}
			
			// Background image
			CreateBackgroundPacketStatementsBackgroundImage(sb);

			// Cursors
			sb.AppendLine();
			sb.AppendLine("      // Cursors");
			// Visibility: if 0x0, NO visibility
			if (_packet.MainCursorType == ECursorTypes.None)
			{
				// With no cursor, the visibility is NOVIS and the first type literal is written,
				// so a leftover type cannot show a cursor.
				stPragma = STR_MIX_NOVIS;							// NOVIS: NO must correspond to eCursorType = 0x00 , visibility
				// make sure that the first literal of the table is used because otherwise secondary cursor may be set
				// instead of the MAIN one!
				stLit = s_CursorType[0].literalRT;
			}
			else
			{
				stPragma = STR_MIX_VISMAIN;							// otherwise, visibility on MAIN cursor
				stLit = GetEnumString(s_CursorType, (int)_packet.MainCursorType);	// type
			}
			// The visibility literal is a name in the cursor visibility enum, so it must match a
			// literal of that enum.
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarElement, STR_EL_eCursor, LIBID_NAME_SPACE, LIBID_ENUM_CURSOR_VIS, stPragma);	// but it's better not to use the literal names like STR_MIX_NOVIS
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarElement, STR_EL_eCursorType, LIBID_NAME_SPACE, LIBID_ENUM_CURSOR_TYPE, stLit);
			// Main cursor line style
			stLit = GetEnumString(s_PenStyle, (int)_packet.MainCursorLine);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarElement, STR_EL_eCursorStyleM, LIBID_NAME_SPACE, LIBID_ENUM_PEN_STYLE, stLit);
			stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_diCursorColorM);
			AddStyleColorAssignment(sb, _packet.MainCursorStyleColor, stLit);
			// Second cursor line style
			stLit = GetEnumString(s_PenStyle, (int)_packet.SecondCursorLine);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarElement, STR_EL_eCursorStyleS, LIBID_NAME_SPACE, LIBID_ENUM_PEN_STYLE, stLit);
			stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_diCursorColorS);
			AddStyleColorAssignment(sb, _packet.SecondCursorStyleColor, stLit);

			// Grid
			if (_packet.GridType != EGridTypes.None)
			{
				sb.AppendLine();
				sb.AppendLine("      // Grid");
				stLit = GetEnumString(s_GridType, (int)_packet.GridType);
				sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",  LB_pVarElement, STR_EL_eGrid, LIBID_NAME_SPACE, LIBID_ENUM_GRID_TYPE, stLit);
				stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_eGLineStyle);
				AddLineStyle(sb, _packet.GridLine, stLit);
				stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_diGColor);
				AddStyleColorAssignment(sb, _packet.GridStyleColor, stLit);
				if (_packet2 != null)
				{
					// The grid-behind flag exists only in the extended packet. Without it,
					// xGBehindCurve keeps its default.
					sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarElement, STR_EL_xGBehindCurve, _packet2.GridBack ? "TRUE" : "FALSE");
				}
			}

			// Zero line, the line that is shown if one of the two axis crosses or touches the zero.    
			if (_packet.ZeroType != EZeroLineTypes.None)
			{
				sb.AppendLine();
				sb.AppendLine("      // Zero line");
				stLit = GetEnumString(s_ZeroLineType, (int)_packet.ZeroType);
				sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarElement, STR_EL_eZLine, LIBID_NAME_SPACE, LIBID_ENUM_ZEROL_TYPE, stLit);
				stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_eZLineStyle);
				AddLineStyle(sb, _packet.ZeroLineStyle, stLit);
				stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_iZLineWidth);
				AddLineWidth(sb, _packet.ZeroLineWidth, stLit);
				stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_diZLineColor);
				AddStyleColorAssignment(sb, _packet.ZeroStyleColor, stLit);
			}

			// only if there exists at least one curve
			IXYChartPropertiesCurve[] absCurves = _packet.Curves;
			// Focus is set only when at least one curve exists. Indexing [0] on an empty array
			// would throw.
			if (absCurves.Length > 0)
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarElement, STR_EL_wsFocus, absCurves[0].CurveName);
		}

		/// <summary>
		/// Creates the statements that assign the background images.
		/// </summary>
		/// <param name="sb"></param>
		private void CreateBackgroundPacketStatementsBackgroundImage(StringBuilder sb)
		{
			if (_packet.BackgroundImageID != String.Empty)
			{
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarElement, STR_EL_wsIPImage, _packet.BackgroundImageID);
				string stLit;
				// Styles
				// A bit tricky, as literals for image types are sequential numbers. See Extender header file
				if (_packet.BackgroundImageStyle != EXYBackgroundImageStyle.Anisotropic)
				{
					stLit = GetEnumString(s_ImageType, (int)_packet.BackgroundImageStyle);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarElement, STR_EL_eImgStyle, LIBID_NAME_SPACE, LIBID_ENUM_IMAGE_STYLE, stLit);
				}
				// Transparency colors
				if (_packet.BackgroundUseImageTranspColor)
				{
					
					stLit = String.Format("{0}^.{1}", LB_pVarElement, STR_EL_diImgTranspColor);
					AddStyleColorAssignment(sb, _packet.BackgroundImageTranspColor, stLit);
				}
			}
		}


		/// <summary>
		/// This method creates the statements that assign the background style color - second color 
		/// </summary>
		/// <param name="sb"> string builder of the code </param>
		/// <param name="st">local background/custom background </param>
		private void CreateBackgroundPacketStatementsBackgroundStyleColor(StringBuilder sb, string st)
		{
			// named style color identifier
			string stValue = StylesNamedObjectsHelper.GetNamedObjectIdentifier(_packet.BackgroundStyleSecondColor.CanonicalName, true);

			sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", stValue);
			// The second background color takes the named global if it is defined.
			sb.AppendFormat("        {0} := {1} AND 16#FFFFFF;\r\n", st, stValue);
			sb.AppendLine("      {ELSE}");
			// Otherwise the second color falls back to the first background color, or to black
			// when that is null.
			if (_packet.BackgroundStyleColor != null)
			{
				// Use the full color.
				AddStyleColorAssignment(sb, _packet.BackgroundStyleColor, st);
			}
			else
			{
				// Use black.
				sb.AppendFormat("        {0} := 16#000000;\r\n", st);
			}
			sb.AppendLine("      {END_IF}");
		}

		private void CreateAxesPacketStatements(StringBuilder sb)
		{
			string stLit;
			int limiteDimAxis;
			int i = 0; int i2 = 0;
			int iPos = 0;
			
			bool xNo = false;
			bool xYes = false;

			IXYChartPropertiesAxis[] axes = _packet.Axes;
			// It's virtually always 0..1 axis, but in case of future extensions it may be different
			_numAxes = axes.Length;

			sb.AppendLine("//************************************");
			sb.AppendLine("// Axes");
			if (_numAxes > 0)
			{
				// Syntax errors checks on number of axes
				foreach (IXYChartPropertiesAxis axis in axes)
				{
					if (axis.AxisPosition == EXYAxisPosition.XAxis)
					{
						// The X axis always takes the last slot, _numAxes - 1, and Y axes fill
						// slots from 0 upward in packet order. For example, with packet order Y,
						// X, Y: Y goes to 0, X goes to 2, and the second Y goes to 1.
						limiteDimAxis = _numAxes - 1;				// the X axis is in the highest position
						// The X axis does not advance the Y slot counter, so the Y axes stay
						// contiguous from 0.
						i2 = 0;										// doesn't count in terms of position
						// Every X axis gets the position literal whose packet value is 1.
						// GetEnumString falls back to the first entry, LEFTSIDE, if no entry has
						// that value.
						stLit = GetEnumString(s_AxisPos, 1);	// I force X axis to the space of Diagram param "ePosition"
						xYes = true;								// there is at least one axis X
					}
					else // Y axis
					{
						limiteDimAxis = i;							// I place this axis in the first position available, can't be "_numAxes -1"
						i2 = 1;										// Axes count for total number of axes
						stLit = GetEnumString(s_AxisPos, (int)axis.AxisPosition);
						xNo = true;									// there is at least one axis Y
					}
					// Core of this for, the assignments for the axis
					CreateAxesPacketStatementsSingleAxis(sb, axis, limiteDimAxis, iPos, stLit);
					// move the axes pointer
					i = i + i2;
					// move the position in the packet + 1
					iPos++;
				}

				// syntax errors
				if (!xYes)
				{
					AppendErrorMessage(sb, Strings.XY_ERR_NoAxesX);
				}
				if (!xNo)
				{
					// Error: not all the axes declared
					AppendErrorMessage(sb, Strings.XY_ERR_NoAxesY);
				}
			}
			else
			{
				// Error: no axes declared 
				AppendErrorMessage(sb, Strings.XY_ERR_NoAxes);
			}
		}

		/// <summary>
		/// This method creates the statements that assign the axis parameters
		/// </summary>

		private void CreateAxesPacketStatementsSingleAxis(StringBuilder sb, IXYChartPropertiesAxis axis, int k, int posInPacket, string sAxisPos)
		{
			IXYChartPropertiesAxis2 axis2 = axis as IXYChartPropertiesAxis2;

			sb.AppendLine("      //---------------------------------");
			sb.AppendFormat("      // Axis {0}\r\n", k);
			string str;
			string stPragma;
			if (axis.VariableAxis.Length == 0)
			{
				// Without a user variable, both pointers target the same local slot and the
				// is-local flag is TRUE.
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarAxis, LB__axisLocVar, k);
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarAxisUser, LB__axisLocVar, k);
				sb.AppendFormat("      {0}[{1}] := TRUE;\r\n", LB__axisIsLocVar, k);
			}
			else
			{
				stPragma = GetPositionPragma((EXYCodeGenPosition.VisuAxisVariable), 0, (int)(posInPacket + 1));
				sb.AppendFormat("      {0}\r\n", stPragma);
				// pVarAxis always targets the local slot, even when a user variable exists. Only
				// pVarAxisUser switches to the user variable.
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarAxis, LB__axisLocVar, k);
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", axis.VariableAxis);
				// A defined variable of the wrong type raises a compile error but is still
				// assigned below.
				sb.AppendFormat("        {{IF NOT hastype(variable:{0}, {1})}}\r\n", axis.VariableAxis, LIBID_AXIS_STRUCT);
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidVariableType, axis.VariableAxis, stPragma, "          ");
				sb.Append("        {END_IF}\r\n");
				sb.AppendFormat("        {0} := ADR({1}{2});\r\n", LB_pVarAxisUser, stPragma, axis.VariableAxis);
				sb.AppendFormat("        {0}[{1}] := FALSE;\r\n", LB__axisIsLocVar, k);
				sb.AppendLine("      {ELSE}");
				// Background self instantiated
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidAxVariable, axis.VariableAxis, stPragma, "        ");
				// An undefined user variable raises an error and falls back to the local slot.
				sb.AppendFormat("        {0} := ADR({1}[{2}]);\r\n", LB_pVarAxisUser, LB__axisLocVar, k);
				sb.AppendFormat("        {0}[{1}] := TRUE;\r\n", LB__axisIsLocVar, k);
				sb.AppendLine("      {END_IF}");
			}
			// Linear parameters
			sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarAxis, STR_AX_wsAxName, axis.AxisName);
			sb.AppendLine();

			// position, autoscale, start, stop
			sb.AppendLine("      // Position, autoscale, start, stop");
			
			// new from SP13
			CreateAxesPacketStatementsSingleAxisPositionStartStop(sb, axis, axis2);
			
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarAxis, STR_AX_ePosition, LIBID_NAME_SPACE, LIBID_ENUM_AXIS_POS, sAxisPos);
			str = (axis.Autoscale ? "TRUE" : "FALSE");
			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_xAutoScale, str);
			
			// color, bg type, bg color, alpha, gradient
			sb.AppendLine();
			sb.AppendLine("      // Colors, background");
			str = String.Format("{0}^.{1}", LB_pVarAxis, STR_AX_diColor);
			AddStyleColorAssignment(sb, axis.AxisColor, str);
			
			// Background color with look and feel transparency
			str = GetEnumString(s_AxBgType, (int)axis.BackgroundType);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarAxis, STR_AX_iBackgroundType, LIBID_NAME_SPACE, LIBID_ENUM_AX_TYPE, str);
			str = String.Format("{0}^.{1}", LB_pVarAxis, STR_AX_diColorBg);
			AddStyleColorAssignment(sb, axis.BackgroundStyleColor, str);
			sb.AppendFormat("      {0}^.{1} := 16#{2:X};\r\n", LB_pVarAxis, STR_AX_bTranspBg, axis.BackgroundAlphaColor);
			// gradient
			if (axis.BackgroundType == EXYAxisBackgroundType.Gradient)
			{
				// Point to the struct in element struct.
				str = String.Format("{0}^.{1}", LB_pVarAxis, STR_AX_BgGradient);
				AddGradient(sb, axis.BackgroundGradient, str);
			}
			
			// axis options, new in SP13
			CreateAxesPacketStatementsSingleAxisOption(sb, axis);
			
			// Axis with more params
			IXYChartPropertiesAxis3 axis3 = axis as IXYChartPropertiesAxis3;
			if (axis3 != null)
			{
				// Rotation fields exist only on the third axis interface. Older packets leave them
				// at their defaults.
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rNumRotationAngle, FloatFormat.Free(axis3.RotAngle));
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_xNumRotationAlignToMark, axis3.RotAligned ? "TRUE" : "FALSE");
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarAxis, STR_AX_wsTLNumberReplace, axis3.TLNumRep);
				// A number-replace text list needs the runtime POU named in the IF. When that POU
				// is absent, a compile error is forced instead.
				if (!string.IsNullOrEmpty(axis3.TLNumRep))
				{
					sb.AppendLine("      {IF NOT defined(pou:DynamicTextIterateIndices)}");
					sb.AppendFormat("      {{error '{0}' show_compile}}\r\n", Strings.RequiredRuntimeVersionForFeatureCompareAX_TLRepNum);
					sb.AppendLine("      {END_IF}");
				}
			}
			
			// Background image
			CreateAxesPacketStatementsSingleAxisBackgroundImage(sb, axis);

			// Label
			CreateAxesPacketStatementsSingleAxisLabel(sb, axis);

			// Level lines
			int ix2 = 1;
			// I MUST keep an index to keep trace of the level line # (storage)
			CreateAxesPacketStatementsSingleAxisLeveLines(sb, axis, k, ix2);

			// The user pointer and the local pointer are stored per slot. The data provider
			// receives both arrays together with the is-local flags.
			sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aAxisVar, k, LB_pVarAxisUser);
			sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aAxisVarProper, k, LB_pVarAxis);
			sb.AppendLine();
		}

		private static void CreateAxesPacketStatementsSingleAxisPositionStartStop(StringBuilder sb, IXYChartPropertiesAxis axis, IXYChartPropertiesAxis2 axis2)
		{
			if (axis2 == null)
			{
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rMin, FloatFormat.Free(axis.MinValue));
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rMax, FloatFormat.Free(axis.MaxValue));
			}
			else
			{
				// Min value
				string FbMinValue = FloatFormat.Free(axis.MinValue);
				if (axis2.MinValueVar.Length > 0)
				{
					// A retain/persistent or global variable is written straight into rMin as an
					// expression. Every other variable is read at runtime through the minVar data
					// provider, which CreateAxesAuxStatementsAxis handles with the complementary
					// condition.
					if ((axis2.MinValueVarAttrib & CvTypeOptions.RetainPersistent) != 0 ||
						(axis2.MinValueVarAttrib & CvTypeOptions.Global) != 0)
						FbMinValue = axis2.MinValueVar;
				}
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rMin, FbMinValue);

				// Max value
				string FbMaxValue = FloatFormat.Free(axis.MaxValue);
				if (axis2.MaxValueVar.Length > 0)
				{
					// This is the same split for rMax. Change both conditions together with the
					// ones in CreateAxesAuxStatementsAxis, or a variable will be handled twice or
					// not at all.
					if ((axis2.MaxValueVarAttrib & CvTypeOptions.RetainPersistent) != 0 ||
						(axis2.MaxValueVarAttrib & CvTypeOptions.Global) != 0)
						FbMaxValue = axis2.MaxValueVar;
				}
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rMax, FbMaxValue);
			}
		}

		private void CreateAxesPacketStatementsSingleAxisLabel(StringBuilder sb, IXYChartPropertiesAxis axis)
		{
			if (axis.LabelID != String.Empty)
			{
				sb.AppendLine();
				sb.AppendLine("      // Label");
				string stPosName = String.Format("{0}^", LB_pVarAxis);
				AddLabel(sb, axis.LabelID, axis.LabelRotation, axis.LabelFont, stPosName);
				// Color of this label
				if (axis.LabelUseColor)
				{
					// Added from SP13			
					string st = String.Format("{0}^.{1}.Color", LB_pVarAxis, STR_LAB_font);
					AddStyleColorAssignment(sb, axis.LabelColor, st);
				}
				else
				{
					// When no label color is used, black is written explicitly.
					sb.AppendFormat("      {0}^.{1}.Color := {2};\r\n", LB_pVarAxis, STR_LAB_font, 0);
				}
			}
		}

		private void CreateAxesPacketStatementsSingleAxisOption(StringBuilder sb, IXYChartPropertiesAxis axis)
		{
			string stFlag;
			StringBuilder sb2 = new StringBuilder();

			// Axes options, all listed and then non selected, are eliminated by using the part-of-bitfield separator		
			for (int i = 0; i < s_Option.Length; i++)
			{
				// Selected ??
				if (GetOption((EXYAxisOption)s_Option[i].valuePK, axis))
				{
					// Prepare to merge the flags bits via OR
					if (sb2.Length != 0)
					{
						sb2.Append(" OR ");
					}
					// Complete the symbol address
					sb2.Append(LIBID_NAME_SPACE);
					sb2.Append(".");
					sb2.Append(LIBID_GVL_AXIS);		// That's the global for all the elements
					sb2.Append(".");
					sb2.Append(s_Option[i].literalRT);
				}
			}
			// the whole expression
			stFlag = sb2.ToString();
			// I avoid to set to "0" the flags if axis has no flags: we suppose "diEmpty flags" is the standard
			if (stFlag.Length != 0)
			{
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_dwFlags, stFlag);
			}
		}

		private void CreateAxesPacketStatementsSingleAxisLeveLines(StringBuilder sb, IXYChartPropertiesAxis axis, int k, int ix2)
		{
			string stLit2;
			foreach (IXYChartPropertiesLevelLine line in axis.LevelLines)
			{
				sb.AppendFormat("      // Axis {0}, level line {1}\r\n", k, ix2);
				
				// Line value
				if (line.LineUseValue)
				{
					sb.AppendFormat("      {0}^.{1}[{2}].{3} := TRUE;\r\n", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LL_xEnable);
					// The value and the enable flag are written only when the line uses a value.
					// Otherwise xEnable keeps its default.
					sb.AppendFormat("      {0}^.{1}[{2}].{3} := {4};\r\n", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LL_rValue, FloatFormat.Free(line.LineValue));
				}

				// ******************** line format ********************
				// Line style
				if (line.LineStyle != EPenStyle.SOLID)
				{
					stLit2 = GetEnumString(s_PenStyle, (int)line.LineStyle);
					sb.AppendFormat("      {0}^.{1}[{2}].{3} := {4}.{5}.{6};\r\n", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LL_eLineStyle, LIBID_NAME_SPACE, LIBID_ENUM_PEN_STYLE, stLit2);

				}
				// Line width
				stLit2 = String.Format("{0}^.{1}[{2}].{3}", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LL_iLineWidth);
				AddLineWidth(sb, line.LineWidth, stLit2);
				// Line color
				if (line.LineUseColor)
				{
					stLit2 = String.Format("{0}^.{1}[{2}].{3}", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LL_diColor);
					AddStyleColorAssignment(sb, line.StyleColor, stLit2);
				}

				
				// ******************** line label ********************
				if (line.LabelID != string.Empty)
				{
					string stPosName = String.Format("{0}^.{1}[{2}]", LB_pVarAxis, STR_AX_aLevelLine, ix2);
					AddLabel(sb, line.LabelID, line.LabelRotation, line.LabelFont, stPosName);
					// Label position
					if (line.LabelPosition != EXYLvLLabelPosition.Inline)
					{
						stLit2 = GetEnumString(s_LvLabelPos, (int)line.LabelPosition);
						sb.AppendFormat("      {0}^.{1}[{2}].{3} := {4}.{5}.{6};\r\n", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LL_ePosition, LIBID_NAME_SPACE, LIBID_ENUM_LVLINELABEL_POS, stLit2);
					}
					// Label color
					sb.AppendFormat("      {0}^.{1}[{2}].{3}.Color := {4};\r\n", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LAB_font, 0);
				}
				// Line index for next line
				ix2++;
			}
		}

		private void CreateAxesPacketStatementsSingleAxisBackgroundImage(StringBuilder sb, IXYChartPropertiesAxis axis)
		{
			if (axis.BackgroundImageID != String.Empty)
			{
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarAxis, STR_AX_wsIPImage, axis.BackgroundImageID);
				string stLit;
				// Styles
				// A bit tricky, as literals for image types are sequential numbers. See Extender header file
				if (axis.BackgroundImageStyle != EXYBackgroundImageStyle.Anisotropic)
				{
					stLit = GetEnumString(s_ImageType, (int)axis.BackgroundImageStyle);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarAxis, STR_AX_eImgStyle, LIBID_NAME_SPACE, LIBID_ENUM_IMAGE_STYLE, stLit);
				}
				// Transparency colors
				if (axis.BackgroundUseImageTranspColor)
				{
					
					stLit = String.Format("{0}^.{1}", LB_pVarAxis, STR_AX_diImgTranspColor);
					AddStyleColorAssignment(sb, axis.BackgroundImageTranspColor, stLit);
				}
			}
		}


		private void CreateCurvesPacketStatements(StringBuilder sb)
		{
			IXYChartPropertiesCurve[] curves;
			int ix;
			curves = _packet.Curves;
			_numCurves = curves.Length;
			sb.AppendLine("//************************************");
			sb.AppendLine("// Curves, customer struct data");
			if (_numCurves > 0)
			{
				ix = 0;
				foreach (IXYChartPropertiesCurve curve in curves)
				{
					CreateCurvesPacketStatementsSingleCurve(sb, curve, ix);
					ix++;
				}
			}
			else
			{
				// Error ...
				AppendErrorMessage(sb, Strings.XY_ERR_NoCurves);
			}
		}

		private void CreateCurvesPacketStatementsSingleCurve(StringBuilder sb, IXYChartPropertiesCurve curve, int posInPacket)
		{
			string stLit;
			IXYChartPropertiesCurve2 curve2 = curve as IXYChartPropertiesCurve2;

			sb.AppendLine("      //---------------------------------");
			sb.AppendFormat("      // Curve {0}\r\n", posInPacket);
			
			// Instantiate locally 
			if (curve.CurveVariable.Length == 0)
			{
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarCurve, LB__curveLocVar, posInPacket);
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarCurveUser, LB__curveLocVar, posInPacket);
				sb.AppendFormat("      {0}[{1}] := TRUE;\r\n", LB__curveIsLocVar, posInPacket);
			}
			else					
			{
				string stPos = GetPositionPragma((EXYCodeGenPosition.VisuCurveVariable), posInPacket + 1, 0);
				sb.AppendFormat("      {0}\r\n", stPos);

				// Null instanciation
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarCurve, LB__curveLocVar, posInPacket);

				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", curve.CurveVariable);
				// An error if not of the corrid type
				sb.AppendFormat("        {{IF NOT hastype(variable:{0}, {1})}}\r\n", curve.CurveVariable, LIBID_CURVE_STRUCT);
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidVariableType, curve.CurveVariable, stPos, "          ");
				sb.Append("        {END_IF}\r\n");
				sb.AppendFormat("        {0} := ADR({1}{2});\r\n", LB_pVarCurveUser, stPos, curve.CurveVariable);
				sb.AppendFormat("        {0}[{1}] := FALSE;\r\n", LB__curveIsLocVar, posInPacket);			
				sb.AppendLine("      {ELSE}");

				// Big error
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvVariable, curve.CurveVariable, stPos, "        ");
				// Null instanciation
				sb.AppendFormat("        {0} := ADR({1}[{2}]);\r\n", LB_pVarCurveUser, LB__curveLocVar, posInPacket);
				sb.AppendFormat("        {0}[{1}] := TRUE;\r\n", LB__curveIsLocVar, posInPacket);

				sb.AppendLine("      {END_IF}");
			}
			// linear parameters
			sb.AppendLine();
			sb.AppendLine("      // Name, axis to use");
			sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarCurve, STR_CV_wsCvName, curve.CurveName);
			sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarCurve, STR_CV_wsAxAttach, curve.AxisToUse);
			
			// Chart type and all the parameters belonging to a particular chart type
			sb.AppendLine();
			sb.AppendLine("      // Chart type");
			stLit = GetEnumString(s_CvChartType, (int)curve.ChartType);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarCurve, STR_CV_eCharType, LIBID_NAME_SPACE, LIBID_ENUM_CV_CHART_TYPE, stLit);

			// Each chart-type method checks the type itself, so only the matching block emits
			// code.
			CreateCurvesPacketStatementsLineChart(sb, curve, curve2);
			CreateCurvesPacketStatementsAreaChart(sb, curve2);
			CreateCurvesPacketStatementsBarChart(sb, curve);

			// A priority of 0 is not written.
			if (curve.Priority != 0)
			{
				sb.AppendLine();
				sb.AppendLine("      // Priority");
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarCurve, STR_CV_iPriority, curve.Priority);
			}
			// A heap size of 0 is not written.
			if (curve.HeapSize != 0)
			{
				sb.AppendLine();
				sb.AppendLine("      // Heap");
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarCurve, STR_CV_iCurveHeapSize, curve.HeapSize);
			}

			//*********** Reference curve
			if (curve.ReferenceCurveToUse.Length != 0)
			{
				sb.AppendLine();
				sb.AppendLine("      // Reference curve");
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarCurve, STR_CV_wsRefCurve, curve.ReferenceCurveToUse);
				stLit = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColorRef);
				AddStyleColorAssignment(sb, curve.ReferenceCurveColor, stLit);
			}

			// Data Provider v2: min and max from device, in case array based data
			CreateCurvesPacketStatementsDataXMinMax(sb, curve2);
			
			// Append to the global buffer array
			sb.AppendLine();
			// The curve pointers are stored at the packet position, which is also the CASE label
			// used for data retrieval.
			sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aCurveVar, posInPacket, LB_pVarCurveUser);
			sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aCurveVarProper, posInPacket, LB_pVarCurve);
			sb.AppendLine();
		}

		private static void CreateCurvesPacketStatementsDataXMinMax(StringBuilder sb, IXYChartPropertiesCurve2 curve2)
		{
			if (curve2 == null)
			{
				// leave method
				return;
			}

			// Nothing is emitted when neither index variable is set.
			if (curve2.DataIxMinValue.Length == 0 && curve2.DataIxMaxValue.Length == 0)
			{
				return;
			}

			// Curve v2
			sb.AppendLine();
			sb.AppendLine("      // Array indexes");
			// Only global or retain/persistent index variables are assigned directly into the
			// curve struct. The others go through indexMinVar/indexMaxVar in
			// CreateCurvesAuxStatementsCurve.
			if (curve2.DataIxMinValue.Length != 0 &&
				(((curve2.DataIxMinValueAttrib & CvTypeOptions.RetainPersistent) != 0) ||
				 ((curve2.DataIxMinValueAttrib & CvTypeOptions.Global) != 0)))
			{
				// Min value variable for index
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarCurve, STR_CV_diIndexMin, curve2.DataIxMinValue);
			}

			if (curve2.DataIxMaxValue.Length != 0 &&
				(((curve2.DataIxMaxValueAttrib & CvTypeOptions.RetainPersistent) != 0) ||
				 ((curve2.DataIxMaxValueAttrib & CvTypeOptions.Global) != 0)))
			{
				// Max value variable for index
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarCurve, STR_CV_diIndexMax, curve2.DataIxMaxValue);
			}
		}

		private void CreateCurvesPacketStatementsLineChart(StringBuilder sb, IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2)
		{
			string st;
			// LINE: there are both properties of chart type and properties of 2dary chart
			if (curve.ChartType == EXYCurveChartType.Line ||
				(curve2 != null && curve2.ChartType == EXYCurveChartType.LineArea))
			{
				// 2dary chart,   if false it's always 0x00000, the standard one
				if (curve.ChartUseLineColor)
				{
					st = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColor);
					AddStyleColorAssignment(sb, curve.ChartLineStyleColor, st);
				}
				// Chart type line, this parameter is ignored by both (because there is stInterpol by eLine)
				if (curve.ChartType == EXYCurveChartType.Line)
				{
					if (curve.ChartLineLineType != EXYCurveLineType.Line)
					{
						st = GetEnumString(s_ChartLineType, (int)curve.ChartLineLineType);
						sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarCurve, STR_CV_eLineType, LIBID_NAME_SPACE, LIBID_ENUM_CHART_LINE_TYPE, st);
					}
				}
				// Line width
				st = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_iLineWidth);
				AddLineWidth(sb, curve.ChartLineLineWidth, st);
				// Line style
				st = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_eLineStyle);
				AddLineStyle(sb, curve.ChartLineLineStyle, st);
				// Point style
				if (curve.ChartLinePointType != EXYPointType.None)
				{
					st = GetEnumString(s_PointType, (int)curve.ChartLinePointType);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarCurve, STR_CV_ePointStyle, LIBID_NAME_SPACE, LIBID_ENUM_POINT_STYLE, st);
				}
			}
		}

		private void CreateCurvesPacketStatementsBarChart(StringBuilder sb, IXYChartPropertiesCurve curve)
		{
			string st;
			// BAR
			if (curve.ChartType == EXYCurveChartType.Bar)
			{
				// Fixed is skipped because it is treated as the default bar type.
				if (curve.ChartBarType != EXYChartBarType.Fixed)
				{
					// Bar type: variable is virtually always selected (no fixed value allowed from CT)
					st = GetEnumString(s_ChartBarType, (int)curve.ChartBarType);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarCurve, STR_CV_eBarType, LIBID_NAME_SPACE, LIBID_ENUM_CHART_BAR_TYPE, st);
				}
				// Colors main alternate and border
				st = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColor);
				AddStyleColorAssignment(sb, curve.ChartBarStyleColorMain, st);
				st = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColorAlt);
				AddStyleColorAssignment(sb, curve.ChartBarStyleColorAlt, st);
				st = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColorBorder);
				AddStyleColorAssignment(sb, curve.ChartBarStyleColorBorder, st);
			}
		}

		/// <summary>
		/// This method creates the parameters for the area chart
		/// </summary>
		/// <param name="sb"></param>
		private void CreateCurvesPacketStatementsAreaChart(StringBuilder sb, IXYChartPropertiesCurve2 curve2)
		{
			string st;
			if (curve2 != null && ((IXYChartPropertiesCurve)curve2).ChartType == EXYCurveChartType.LineArea)
			{
				// area Filling type
				if (curve2.ChartAreaFillingType != EXYCurveFillingType.Filled)
				{
					st = GetEnumString(s_ChartAreaFillType, (int)curve2.ChartAreaFillingType);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", LB_pVarCurve, STR_CV_eFillingType, LIBID_NAME_SPACE, LIBID_ENUM_CHART_AREA_FILL_TYPE, st);
				}
				// Style color of the fill color
				if (curve2.ChartAreaUseFillColor)
				{
					st = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColorFill);
					AddStyleColorAssignment(sb, curve2.ChartAreaFillStyleColor, st);
				}
				// Alpha of the style color
				sb.AppendFormat("      {0}^.{1} := 16#{2:X};\r\n", LB_pVarCurve, STR_CV_bTranspFill, curve2.ChartAreaFillAlphaColor);
				// Chart type: gradient
				if (curve2.ChartAreaFillingType == EXYCurveFillingType.Gradient)
				{
					// Gradient as struct in curve struct.
					st = String.Format("{0}^.{1}", LB_pVarCurve, STR_CV_FillGradient);
					AddGradient(sb, curve2.ChartAreaFillGradient, st);
				}
			}
		}
		
		private void CreateAxesAuxStatements(StringBuilder sb)
		{
			int limDimAsse, ix, ix3, iPos;
			IXYChartPropertiesAxis[] axes = _packet.Axes;
			_numAxes = axes.Length;
			sb.AppendLine("//************************************");
			sb.AppendLine("// Axes, data provider");
			if (_numAxes > 0)
			{
				ix = 0; iPos = 0;
				foreach (IXYChartPropertiesAxis axis in axes)
				{
					if (axis.AxisPosition == EXYAxisPosition.XAxis)
					{
						// This slot rule must stay identical to the one in
						// CreateAxesPacketStatements. The data provider entries and the axis
						// struct entries are matched by array index.
						limDimAsse = _numAxes - 1;
						ix3 = 0;
					}
					else
					{
						limDimAsse = ix;
						ix3 = 1;
					}

					IXYChartPropertiesAxis2 axis2 = axis as IXYChartPropertiesAxis2;
					sb.AppendLine("      //---------------------------------");
					sb.AppendFormat("      // Axis {0}\r\n", limDimAsse);
					
					// SP13
					if (axis2 != null)
					{
						CreateAxesAuxStatementsAxis(sb, axis2, iPos, limDimAsse);
					}
					else
					{
						sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderAxis, limDimAsse, FB_VAR_minVar, FB_GENVAR_pVar, 0);
						sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderAxis, limDimAsse, FB_VAR_maxVar, FB_GENVAR_pVar, 0);
					}

					// --- SP13
					// Interfaces for data providers
					sb.AppendLine();
					sb.AppendFormat("      {0}[{1}] := {2}[{1}];\r\n", LB__itfDataProviderAxis, limDimAsse, LB__fbDataProviderAxis);
					// --
					sb.AppendLine();
					// As above, the X axis does not advance the Y slot counter.
					ix = ix + ix3; // to set the array
					iPos++;
				}
			}
			else
			{
				// Error: no axes on this packet!
				AppendErrorMessage(sb, Strings.XY_ERR_NoAxes);
			}
		}

		private void CreateAxesAuxStatementsAxis(StringBuilder sb, IXYChartPropertiesAxis2 axis2, int posInPacket, int k)
		{
			// Min value
			sb.AppendLine();
			sb.AppendLine("      // Minimum value");
			string stPragma;
			// This is the complement of the test in
			// CreateAxesPacketStatementsSingleAxisPositionStartStop: only non-global, non-retain
			// variables are bound by pointer here.
			if (axis2.MinValueVar.Length != 0 &&
				(!((axis2.MinValueVarAttrib & CvTypeOptions.RetainPersistent) != 0) &&
				 !((axis2.MinValueVarAttrib & CvTypeOptions.Global) != 0)))
			{
				stPragma = GetPositionPragma((EXYCodeGenPosition.VisuAxisMin), posInPacket + 1, 0);
				sb.AppendFormat("      {0}\r\n", stPragma);
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", axis2.MinValueVar);
				// Check on the legitimate variable type
				IsVariableTypeOk(sb, EXYCodeGenPosition.VisuAxisMin, axis2.MinValueVar, stPragma, Strings.XY_ERR_InvalidAxMinVariableType, "        ");
				sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_pVar, stPragma, axis2.MinValueVar);
				sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_varType, stPragma, axis2.MinValueVar);
				sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_diSize, stPragma, axis2.MinValueVar);
				sb.AppendLine("      {ELSE}");
				// error message
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidAxMinVariable, axis2.MinValueVar, stPragma, "        ");
				sb.AppendFormat("        {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_pVar, 0);
				sb.AppendLine("      {END_IF}");
			}
			else
			{
				// Without a usable variable, the pointer is 0, which tells the data provider to
				// keep the static rMin.
				sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_pVar, 0);
			}

			// Max value
			sb.AppendLine();
			sb.AppendLine("      // Maximum value");
			// This is the same complementary condition for the maximum value.
			if (axis2.MaxValueVar.Length != 0 &&
				(!((axis2.MaxValueVarAttrib & CvTypeOptions.RetainPersistent) != 0) &&
				 !((axis2.MaxValueVarAttrib & CvTypeOptions.Global) != 0)))
			{
				stPragma = GetPositionPragma((EXYCodeGenPosition.VisuAxisMax), posInPacket + 1, 0);
				sb.AppendFormat("      {0}\r\n", stPragma);

				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", axis2.MaxValueVar);
				// Check on the legitimate variable type
				IsVariableTypeOk(sb, EXYCodeGenPosition.VisuAxisMax, axis2.MaxValueVar, stPragma, Strings.XY_ERR_InvalidAxMaxVariableType, "        ");
				sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_pVar, stPragma, axis2.MaxValueVar);
				sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_varType, stPragma, axis2.MaxValueVar);
				sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_diSize, stPragma, axis2.MaxValueVar);

				sb.AppendLine("      {ELSE}");
				// error message
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidAxMaxVariable, axis2.MaxValueVar, stPragma, "        ");
				sb.AppendFormat("        {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_pVar, 0);
				sb.AppendLine("      {END_IF}");
			}
			else
			{
				sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_pVar, 0);
			}
		}

		private void CreateCurvesAuxStatements(StringBuilder sb)
		{
			IXYChartPropertiesCurve[] curves;
			int ix;
			curves = _packet.Curves;
			_numCurves = curves.Length;
			sb.AppendLine("//************************************");
			sb.AppendLine("// Curves, data provider");
			if (_numCurves > 0)
			{
				ix = 0;
				foreach (IXYChartPropertiesCurve curve in curves)
				{
					CreateCurvesAuxStatementsCurve(sb, curve, ix);
					ix++;
				}
			}
			else
			{
				// Error: no curves
				AppendErrorMessage(sb, Strings.XY_ERR_NoCurves);
			}
		}

		private void CreateCurvesAuxStatementsCurve(StringBuilder sb, IXYChartPropertiesCurve curve, int posInPacket)
		{
			IXYChartPropertiesCurve2 curve2 = curve as IXYChartPropertiesCurve2;
			// To reduce messy code reading
			GetArrayLimits(curve);

			sb.AppendLine("      //---------------------------------");
			sb.AppendFormat("      // Curve {0}\r\n", posInPacket);

			// Matrix limits
			sb.AppendLine("      // Array limits");
			sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diLowerBorderX1, _stLowerBorderX1);
			sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diUpperBorderX1, _stUpperBorderX1);
			sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diLowerBorderX2, _stLowerBorderX2);
			sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diUpperBorderX2, _stUpperBorderX2);
			sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diLowerBorderY1, _stLowerBorderY1);
			sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diUpperBorderY1, _stUpperBorderY1);
			sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diLowerBorderY2, _stLowerBorderY2);
			sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diUpperBorderY2, _stUpperBorderY2);
			sb.AppendLine();

			// Data X, Y: path or variable
			CreateCurvesAuxStatementsDataXandY(sb, curve, posInPacket, curve2);

			// Cursor variable
			sb.AppendLine();
			sb.AppendLine("      // Cursor variable");
			string stPragma;
			if (curve.ValueVariable.Length != 0)
			{
				stPragma = GetPositionPragma((EXYCodeGenPosition.VisuCurveValueVariable), posInPacket + 1, 0);
				sb.AppendFormat("      {0}\r\n", stPragma);
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", curve.ValueVariable);
				// Check on the legitimate variable type
				IsVariableTypeOk(sb, EXYCodeGenPosition.VisuCurveValueVariable, curve.ValueVariable, stPragma, Strings.XY_ERR_InvalidCurveValueVariableType, "        ");
				sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_pVar, stPragma, curve.ValueVariable);
				sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_varType, stPragma, curve.ValueVariable);
				sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_diSize, stPragma, curve.ValueVariable);

				sb.AppendLine("      {ELSE}");
				// error message
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCurveValueVariable, curve.ValueVariable, stPragma, "        ");
				sb.AppendFormat("        {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_pVar, 0);
				sb.AppendLine("      {END_IF}");
			}
			else
			{
				sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_pVar, 0);
			}

			// Data Provider v2: min and max from device, in case array based data
			// Array indexes
			sb.AppendLine();
			sb.AppendLine("      // Array indexes");
			if (curve2 != null)
			{
				// Min value for index
				if (curve2.DataIxMinValue.Length != 0 &&
					(!((curve2.DataIxMinValueAttrib & CvTypeOptions.RetainPersistent) != 0) &&
					 !((curve2.DataIxMinValueAttrib & CvTypeOptions.Global) != 0)))
				{
					// Set pointers
					stPragma = GetPositionPragma((EXYCodeGenPosition.VisuCurveIndexMin), posInPacket + 1, 0);
					sb.AppendFormat("      {0}\r\n", stPragma);
					sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", curve2.DataIxMinValue);
					// Check on the legitimate variable type
					IsVariableTypeOk(sb, EXYCodeGenPosition.VisuCurveIndexMin, curve2.DataIxMinValue, stPragma, Strings.XY_ERR_InvalidCvIXVariableType, "        ");
					sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_pVar, stPragma, curve2.DataIxMinValue);
					sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_varType, stPragma, curve2.DataIxMinValue);
					sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_diSize, stPragma, curve2.DataIxMinValue);

					sb.AppendLine("      {ELSE}");
					// error message
					AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvIXVariable, curve2.DataIxMinValue, stPragma, "        ");
					sb.AppendFormat("        {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_pVar, 0);
					sb.AppendLine("      {END_IF}");
				}
				else
				{
					sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_pVar, 0);
				}
				//********* Data Provider v2: min and max from device, in case array based data
				// max value for index
				if (curve2.DataIxMaxValue.Length != 0 &&
					(!((curve2.DataIxMaxValueAttrib & CvTypeOptions.RetainPersistent) != 0) &&
					 !((curve2.DataIxMaxValueAttrib & CvTypeOptions.Global) != 0)))
				{
					// Set pointers
					stPragma = GetPositionPragma((EXYCodeGenPosition.VisuCurveIndexMax), posInPacket + 1, 0);
					sb.AppendFormat("      {0}\r\n", stPragma);
					sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", curve2.DataIxMaxValue);
					// Check on the legitimate variable type
					IsVariableTypeOk(sb, EXYCodeGenPosition.VisuCurveIndexMax, curve2.DataIxMaxValue, stPragma, Strings.XY_ERR_InvalidCvIXVariableType, "        ");
					sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_pVar, stPragma, curve2.DataIxMaxValue);
					sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_varType, stPragma, curve2.DataIxMaxValue);
					sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_diSize, stPragma, curve2.DataIxMaxValue);
					sb.AppendLine("      {ELSE}");
					// error message
					AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvIXVariable, curve2.DataIxMaxValue, stPragma, "        ");
					sb.AppendFormat("        {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_pVar, 0);
					sb.AppendLine("      {END_IF}");
				}
				else
				{
					sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_pVar, 0);
				}
			}
			else
			{
				// A curve without the extended interface never has index variables, so both
				// pointers are cleared.
				sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_pVar, 0);
				sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_pVar, 0);
			}

			// --- SP13
			// Interfaces for data providers
			sb.AppendLine();
			sb.AppendFormat("      {0}[{1}] := {2}[{1}];\r\n", LB__itfDataProviderCurve, posInPacket, LB__fbDataProviderCurve);
			// --
			sb.AppendLine();
		}

		private void CreateCurvesAuxStatementsDataXandY(StringBuilder sb, IXYChartPropertiesCurve curve, int posInPacket, IXYChartPropertiesCurve2 curve2)
		{
			// X: empty data pointer, waiting for the FB-to-be elaborated element, also a test makes SURE I have a valid data pointer, otherwise the pointer will be NULL (and there'll be errors)
			sb.AppendLine("      // Data X");
			string stPragma = GetPositionPragma((EXYCodeGenPosition.VisuCurveDataX), posInPacket + 1, 0);
			// The pointer is cleared first so that it holds 0 unless the assignment below
			// succeeds.
			sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataX, FB_GENVAR_pVar, 0);
			sb.AppendFormat("      {0}\r\n", stPragma);
			sb.AppendFormat("      {{IF NOT defined (variable:{0})}}\r\n", curve.DataXVariable);
			// If the variable is undefined, a compile error is raised. The assignments below are
			// still emitted, but they are never reached in a successful build.
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataXVariable, curve.DataXVariable, stPragma, "        ");		// this condition presumes that the variable DataXVariable EXISTS !!!!!!!!
			sb.AppendLine("      {END_IF}");
			// curve data v2: always set this because there are two ways of entering data (array based data and old)
			string stLit = CurveDataXVariable(curve, curve2);
			sb.AppendFormat("      {0}\r\n", stPragma);
			// If 
			// 1) array - based approach and user entered wrong datatype, error
			// 2) NON array - based approach and user entered wrong datatype, error
			sb.AppendFormat("      {{IF NOT hastype(variable:{0}, {1})}}\r\n", curve.DataXVariable, stLit);
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataXVariableType, curve.DataXVariable, stPragma, "        ");	// this condition presumes that the variable DataXVariable EXISTS !!!!!!!!
			sb.AppendLine("      {END_IF}");
			// Data X element
			bool structElem;
			stLit = GetDataString(curve.DataXVariable, curve.DataXVariableElement, _stLowerBorderX1, "", out structElem);
			if (structElem)
			{
				sb.AppendFormat("      {0}\r\n", stPragma);
				sb.AppendFormat("      {{IF NOT defined (variable:{0})}}\r\n", stLit);
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataXVariable, stLit, stPragma, "        ");
				sb.AppendLine("      {END_IF}");
			}
			// Once the array type is known to be correct, the type of the single addressed element
			// is checked against the allowed data types.
			IsVariableTypeOk(sb, EXYCodeGenPosition.VisuCurveDataX, stLit, stPragma, Strings.XY_ERR_InvalidCvDataXVariableType, SPACE_2);
			string stPragmaElem = GetPositionPragma(EXYCodeGenPosition.VisuCurveDataX_Element, posInPacket + 1, 0);
			stLit = GetDataString(curve.DataXVariable, curve.DataXVariableElement, _stLowerBorderX1, stPragmaElem, out structElem);

			sb.AppendFormat("      {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataX, FB_GENVAR_pVar, stPragma, stLit);
			sb.AppendFormat("      {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataX, FB_GENVAR_varType, stPragma, stLit);
			stLit = String.Format("      {0}[{1}].{2}.{3}", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataX, FB_GENVAR_diSize);
			// The lower borders are used so that the size is taken from the first element, or the
			// first row for two-dimensional data.
			AddDataSizeCv(sb, stLit, curve.ArrayDimX, _stLowerBorderX1, _stLowerBorderX2, curve.DataXVariable, stPragma);

			// Y: empty data pointer
			sb.AppendLine();
			sb.AppendLine("      // Data Y");
			stPragma = GetPositionPragma((EXYCodeGenPosition.VisuCurveDataY), posInPacket + 1, 0);
			sb.AppendFormat("      {0}[{1}].{2}.{3} := {4};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataY, FB_GENVAR_pVar, 0);
			sb.AppendFormat("      {0}\r\n", stPragma);
			sb.AppendFormat("      {{IF NOT defined (variable:{0})}}\r\n", curve.DataYVariable);
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataYVariable, curve.DataYVariable, stPragma, "        ");
			sb.AppendLine("      {END_IF}");
			// Curve data v2: always set this because there are two ways of entering data (array based data and old)
			stLit = CurveDataYVariable(curve, curve2);
			sb.AppendFormat("      {0}\r\n", stPragma);
			// If 
			// 1) array - based approach and user entered wrong datatype, error
			// 2) NON array - based approach and user entered wrong datatype, error
			sb.AppendFormat("      {{IF NOT hastype(variable:{0}, {1})}}\r\n", curve.DataYVariable, stLit);
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataYVariableType, curve.DataYVariable, stPragma, "        ");
			sb.AppendLine("      {END_IF}");
			// Added from SP13, array elaboration
			stLit = GetDataString(curve.DataYVariable, curve.DataYVariableElement, _stLowerBorderY1, "", out structElem);
			if (structElem)
			{
				sb.AppendFormat("      {0}\r\n", stPragma);
				sb.AppendFormat("      {{IF NOT defined (variable:{0})}}\r\n", stLit);
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataYVariable, stLit, stPragma, "        ");
				sb.AppendLine("      {END_IF}");
			}
			IsVariableTypeOk(sb, EXYCodeGenPosition.VisuCurveDataY, stLit, stPragma, Strings.XY_ERR_InvalidCvDataYVariableType, SPACE_2);
			stPragmaElem = GetPositionPragma((EXYCodeGenPosition.VisuCurveDataY_Element),posInPacket + 1, 0);
			stLit = GetDataString(curve.DataYVariable, curve.DataYVariableElement, _stLowerBorderY1, stPragmaElem, out structElem);

			sb.AppendFormat("      {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataY, FB_GENVAR_pVar, stPragma, stLit);
			sb.AppendFormat("      {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataY, FB_GENVAR_varType, stPragma, stLit);
			stLit = String.Format("      {0}[{1}].{2}.{3}", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataY, FB_GENVAR_diSize);
			// The Y size uses the Y borders. Mixing in the X borders would index outside a Y array
			// with different bounds.
			AddDataSizeCv(sb, stLit, curve.ArrayDimY, _stLowerBorderY1, _stLowerBorderY2, curve.DataYVariable, stPragma);
		}

		private string CurveDataYVariable(IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2)
		{
			string stLit;
			// If 
			// 1) array - based approach and user entered wrong datatype, error
			// 2) NON array - based approach and user entered wrong datatype, error
			if (curve2 == null || curve2.ArrayDescDataYVariable.Length == 0)
			{
				// Without an array description, the type to check is built from the numeric
				// borders. With one, only the base type is compared.
				stLit = GetStringType(curve.DataYVariableElement, curve.DataYVariableBaseType, _stLowerBorderY1,
										_stUpperBorderY1, _stLowerBorderY2, _stUpperBorderY2);
			}
			else
			{
				stLit = curve.DataYVariableBaseType;
			}
			return stLit;
		}

		private string CurveDataXVariable(IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2)
		{
			string stLit;
			// If 
			// 1) array - based approach and user entered wrong datatype, error
			// 2) NON array - based approach and user entered wrong datatype, error
			if (curve2 == null || curve2.ArrayDescDataXVariable.Length == 0)
			{
				// This is the same rule for X. The borders used here come from the last
				// GetArrayLimits call, so it must run for this curve first.
				stLit = GetStringType(curve.DataXVariableElement, curve.DataXVariableBaseType, _stLowerBorderX1,
										_stUpperBorderX1, _stLowerBorderX2, _stUpperBorderX2);
			}
			else
			{
				stLit = curve.DataXVariableBaseType;
			}
			return stLit;
		}

		/// <summary>
		/// Creates the call element statements, based on single curve elaborations.
		/// </summary>
		private void CreateCurvesDataStatements(StringBuilder sb)
		{
			string stLit, stLit2;
			int ix;
			// I define the two generic variable to load data in (but all the elaborations are inside each curve)

			IXYChartPropertiesCurve[] curves = _packet.Curves;
			_numCurves = curves.Length;
			
			// SP 13
			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_itfXData, LB__fbGenericDataX);
			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_itfYData, LB__fbGenericDataY);
			// ix is loaded before the CASE so that every curve branch indexes the same requested
			// position.
			sb.AppendFormat("      {0} := {1}^.{2};\r\n", LB_ix, LB_pElementCallParam, STR_CALL_diArrayPos);
			// SelectCase
			if (_numCurves > 0)
			{
				// The CASE label is the curve's packet position, matching the index used for the
				// data provider array.
				sb.AppendFormat("      CASE {0}^.{1} OF\r\n", LB_pElementCallParam, STR_CALL_iCurve);
				ix = 0;
				// Cycle of all the curves, building the array
				foreach (IXYChartPropertiesCurve curve in curves)
				{
					// To reduce messy code reading
					GetArrayLimits(curve);

					sb.AppendFormat("         {0}:\r\n", ix);
					// First: X
					sb.AppendLine("            // Data X (all the tests of \"data type\" have been done in other section");
					// Curve data v2: Always access data by means of the IEC variable (may be an array)
					bool structElem;
					// Here the index is the runtime variable ix, which holds diArrayPos, instead
					// of a lower border. Each call therefore addresses the requested data point.
					stLit2 = GetDataString(curve.DataXVariable, curve.DataXVariableElement, LB_ix, "", out structElem);
					stLit = String.Format("            {0}.{1}", LB__fbGenericDataX, FB_GENVAR_diSize);
					sb.AppendFormat("            {0}.{1} := ADR({2});\r\n", LB__fbGenericDataX, FB_GENVAR_pVar, stLit2);
					sb.AppendFormat("            {0}.{1} := __TYPEOF({2});\r\n", LB__fbGenericDataX, FB_GENVAR_varType, stLit2);
					AddDataSizeCv(sb, stLit, curve.ArrayDimX, _stLowerBorderX1, _stLowerBorderX2, curve.DataXVariable, "");

					// Second: Y
					sb.AppendLine("            // Data Y (all the tests of \"data type\" have been done in other section");
					// Curve data v2: Always access data by means of the IEC variable (may be an array)
					stLit2 = GetDataString(curve.DataYVariable, curve.DataYVariableElement, LB_ix, "", out structElem);
					stLit = String.Format("            {0}.{1}", LB__fbGenericDataY, FB_GENVAR_diSize);
					sb.AppendFormat("            {0}.{1} := ADR({2});\r\n", LB__fbGenericDataY, FB_GENVAR_pVar, stLit2);
					sb.AppendFormat("            {0}.{1} := __TYPEOF({2});\r\n", LB__fbGenericDataY, FB_GENVAR_varType, stLit2);
					AddDataSizeCv(sb, stLit, curve.ArrayDimY, _stLowerBorderY1, _stLowerBorderY2, curve.DataYVariable, "");

					ix++;
				}
				sb.AppendLine("      ELSE");
				// Error
				sb.AppendFormat("            {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_iError, 2);
				sb.AppendLine("      END_CASE\r\n");
			}
		}
		#endregion

		#region GetDataString, AddDataSizeCv, GetStringType
		// This function returns the string that has to be added to the variable name, something like [].xxx or [,]
		// Output: boolean: belongs to a struct
		private string GetDataString(string variable, string variableElement, string index, string pos, out bool structElem)
		{
			// There are three output shapes. With variable "aX" and index "i": an empty element
			// gives "aX[i]", "[2]" gives "aX[i,2]", and "rVal" gives "aX[i].rVal". Only the struct
			// case sets structElem.
			structElem = false;
			string stValue;
			// curve data v2
			if (variableElement.Length == 0)
			{
				// Array instead of struct .- name [x]			"xVar[x1]"
				stValue = String.Format("{0}[{1}]", variable, index);
			}
			else if (variableElement.Contains("["))
			{
				// xplicit array definition:					"xVar[a,b]"		
				// already in the form "[i1,i2]:" -- cut the brakets :   variableElement[x1] --> x1, such as A[B,C]
				
				string stValues = variableElement.Trim(new char[] { '[', ']' });
				stValue = String.Format("{0}[{1},{2}]", variable, index, stValues);
				
			}
			else
			{
				// its a struct: name[x.y]			"xVar[x1].xxx"
				stValue = String.Format("{0}[{1}].{2}{3}", variable, index, pos, variableElement);

				structElem = true;
			}
			return stValue;
		}

		// this adds the stuff to calculate the data size on the right line
		private void AddDataSizeCv(StringBuilder sb, string where, int numDim, string lb1, string lb2, string variable, string positionPragma)
		{
			// The lb1 and lb2 arguments are inserted as text, so they can be numbers or IEC
			// constant names. They must be the current curve's borders, which GetArrayLimits fills
			// in beforehand.
			if (numDim == 2)
			{
				// For a two-dimensional array the size is taken as the address distance between
				// row [lb1+1, lb2] and row [lb1, lb2], which is one whole row stride. For example,
				// ARRAY[0..9,0..1] OF REAL gives ADR(v[1,0]) - ADR(v[0,0]) = 2 * 4 = 8 bytes.
				// SIZEOF of one element would give only 4 here.
				sb.AppendFormat("{0} := DWORD_TO_DINT(ADR({4}{1}[{2}+1,{3}]) - ADR({4}{1}[{2},{3}]));\r\n",
								where, variable, lb1, lb2, positionPragma);
			}
			else if (numDim == 1)
			{
				// For a one-dimensional array the size is that of a single element at the lower
				// border. Any numDim other than 1 or 2 emits no size line at all, so diSize keeps
				// whatever value it had before.
				sb.AppendFormat("{0} := SIZEOF({3}{1}[{2}]);\r\n", where, variable, lb1, positionPragma);
			}
		}

		private string GetStringType(string variableElement, string variableType, string lowerBorder1, string upperBorder1, string lowerBorder2, string upperBorder2)
		{
			string stLit;
			// The expected type is rebuilt from the borders. For example, borders 0, 9 and base
			// REAL give "ARRAY[0..9] OF REAL". A bracketed element gives the two-dimensional form
			// "ARRAY[0..9,0..1] OF REAL".
			if (variableElement.Contains("["))
			{
				// explicit array variable def
				stLit = String.Format("ARRAY[{0}..{1},{2}..{3}] OF {4}", lowerBorder1, upperBorder1, lowerBorder2, upperBorder2, variableType);
			}
			else
			{
				stLit = String.Format("ARRAY[{0}..{1}] OF {2}", lowerBorder1, upperBorder1, variableType);
			}
			return stLit;
		}

		#region AddLineStyle, AddLineWidth, AddLabel, AddGradient, AddStyleColorAssignment x 2

		private void AddLineStyle(StringBuilder sb, EPenStyle lineStyle, string stIecMemberName)
		{
			if (lineStyle != EPenStyle.SOLID)
			{
				string stLit2 = GetEnumString(s_PenStyle, (int)lineStyle);
				sb.AppendFormat("      {0} := {1}.{2}.{3};\r\n", stIecMemberName, LIBID_NAME_SPACE, LIBID_ENUM_PEN_STYLE, stLit2);
			}
		}

		private void AddLineWidth(StringBuilder sb, int width, string stIecMemberName)
		{
			// width ---> width + 1
			// 0-->1
			// 1-->2
			// 2-->3
			// 3-->4
			if (width != 0)
			{
				// A width of 0 writes nothing. Other widths are stored plus one, so 2 becomes 3.
				sb.AppendFormat("      {0} := {1};\r\n", stIecMemberName, width + 1);
			}
		}

		private void AddLabel(StringBuilder sb, string labelID, int labelRotation, IXYNamedFontDescription labelFont, string stIecMemberName)
		{
			sb.AppendFormat("      {0}.{1} := \"{2}\";\r\n", stIecMemberName, STR_LAB_wsTLLabel, labelID);
			// A rotation of 0 is not written.
			if (labelRotation != 0)
			{
				sb.AppendFormat("      {0}.{1} := {2};\r\n", stIecMemberName, STR_LAB_iRotationLb, labelRotation);
			}
			if (labelFont != null)
			{
				sb.AppendFormat("      {0}.{1}.Name := '{2}';\r\n", stIecMemberName, STR_LAB_font, labelFont.Name);
				sb.AppendFormat("      {0}.{1}.Height := {2};\r\n", stIecMemberName, STR_LAB_font, labelFont.Size);
				// Flags
				List<string> lst = new List<string>();
				// The font style bits map to flag values: bold 16#2, italic 16#1, underline 16#4,
				// strikeout 16#8. Bold with italic gives "16#2 OR 16#1", and no style gives "0".
				if ((labelFont.Style & FontStyle.Bold) != 0)
				{
					lst.Add("16#2");
				}
				if ((labelFont.Style & FontStyle.Italic) != 0)
				{
					lst.Add("16#1");
				}
				if ((labelFont.Style & FontStyle.Underline) != 0)
				{
					lst.Add("16#4");
				}
				if ((labelFont.Style & FontStyle.Strikeout) != 0)
				{
					lst.Add("16#8");
				}
				string stFlags = "0";
				if (lst.Count > 0)
				{
					stFlags = String.Join(" OR ", lst);
				}
				sb.AppendFormat("      {0}.{1}.Flags := {2};\r\n", stIecMemberName, STR_LAB_font, stFlags);
			}
			else
			{
				// With no font given, an empty name is written.
				sb.AppendFormat("      {0}.{1}.Name := '';\r\n", stIecMemberName, STR_LAB_font);
			}
		}

		/// <summary>
		/// Add the declaration of a VAR struct containing gradient information.
		/// </summary>
		private void AddGradient(StringBuilder sb, IXYGradientViewEx gratientView, string stStructName)
		{
			// Name and format struct as required
			string st = String.Format("{0}.{1}", stStructName, STR_GRAD_diColor1);
			AddStyleColorAssignment(sb, (object[])gratientView.NamedColor1, gratientView.Color1, st);
			// The alpha byte is the top byte of the 32-bit ARGB value, shifted down. For example,
			// 0x80FF0000 gives 16#80. The low 24 bits go into diColor1 separately.
			sb.AppendFormat("      {0}.{1} := 16#{2:X};\r\n", stStructName, STR_GRAD_bTranspColor1, (UInt32)(gratientView.Color1 & 0xFF000000) >> 24);

			st = String.Format("{0}.{1}", stStructName, STR_GRAD_diColor2);
			AddStyleColorAssignment(sb, (object[])gratientView.NamedColor2, gratientView.Color2, st);
			// The same top-byte alpha extraction is used for the second gradient color.
			sb.AppendFormat("      {0}.{1} := 16#{2:X};\r\n", stStructName, STR_GRAD_bTranspColor2, (UInt32)(gratientView.Color2 & 0xFF000000) >> 24);

			sb.AppendFormat("      {0}.{1} := {2};\r\n", stStructName, STR_GRAD_iAngle, gratientView.Angle);// attention: angle 180 compiler messages
			sb.AppendFormat("      {0}.{1} := {2};\r\n", stStructName, STR_GRAD_iCenterX, gratientView.CenterX);
			sb.AppendFormat("      {0}.{1} := {2};\r\n", stStructName, STR_GRAD_iCenterY, gratientView.CenterY);
			string stLit = GetEnumString(s_GradientType, gratientView.GradientType);
			sb.AppendFormat("      {0}.{1} := {2}.{3}.{4};\r\n", stStructName, STR_GRAD_eGradientType, LIBID_NAME_SPACE, LIBID_ENUM_GRADIENT_TYPE, stLit);
			
			// This maps UseTwoColors == 0 to TRUE and any other value to FALSE. Keep this mapping
			// in step with how the packet encodes the flag.
			stLit = (gratientView.UseTwoColors == 0) ? "TRUE" : "FALSE";			// use 2 colors 
			sb.AppendFormat("      {0}.{1} := {2};\r\n", stStructName, STR_GRAD_xUseTwoColors, stLit);
			// color brightness
			st = String.Format("{0}.{1}", stStructName, STR_GRAD_dwColorBrightness);
			AddStyleColorAssignment(sb, (object[])gratientView.NamedColorBrightness, gratientView.ColorBrightness, st);
		}

		// named style color object AND hex value
		private void AddStyleColorAssignment(StringBuilder sb, INamedStyleColor namedStyleColor, string stIecMemberName)
		{
			if (namedStyleColor != null)
			{
				// named style color identifier
				string value = StylesNamedObjectsHelper.GetNamedObjectIdentifier(namedStyleColor.CanonicalName, true);
				// The named color global is referenced only under IF defined, so the code still
				// compiles when that global is not in the project.
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", value);			// I CAN'T SIMPLY USE THE VARIABLE! ACCIDENTAL VISUSTRUCTGLOBAL can reside in other units of the project!!!!
				// Only the low 24 bits are kept. For example, 16#80FF8000 becomes 16#FF8000. Alpha
				// is stored in separate fields.
				sb.AppendFormat("        {0} := {1} AND 16#FFFFFF;\r\n", stIecMemberName, value);
				sb.AppendLine("      {ELSE}");
				// The fallback RGB is used when the named color global does not exist.
				sb.AppendFormat("        {0} := 16#{1:X};\r\n", stIecMemberName, (uint)namedStyleColor.FallbackValue & 0x00FFFFFF);	// Fallback value
				sb.AppendLine("      {END_IF}");
			}
			else
			{
				// Transparent
				sb.AppendFormat("        {0} := 16#000000;\r\n", stIecMemberName);
			}
		}

		// named style color object AND hex value
		private void AddStyleColorAssignment(StringBuilder sb, object[] namedColor, int color, string stIecMemberName)
		{
			if (namedColor != null)
			{
				// named style color identifier
				string value = StylesNamedObjectsHelper.GetNamedObjectIdentifier((string)namedColor[1], true);
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", value);
				sb.AppendFormat("        {0} := {1} AND 16#FFFFFF;\r\n", stIecMemberName, value);
				sb.AppendLine("      {ELSE}");
				sb.AppendFormat("        {0} := 16#{1:X};\r\n", stIecMemberName, color & 0x00FFFFFF);
				sb.AppendLine("      {END_IF}");
			}
			else
			{
				// Without a named color, the raw ARGB value is reduced to RGB. For example,
				// 0xFF102030 becomes 16#102030.
				sb.AppendFormat("      {0} := 16#{1:X};\r\n", stIecMemberName, color & 0x00FFFFFF);
			}
		}
		#endregion

		#region Error handling and localization

		private void AppendVariableErrorMessage(StringBuilder sb, string stErrMsg, string stVariable, string pragmaPos, string extraSpace)
		{
			// Messages are format strings: {0} is the element instance name and {1} is the
			// variable.
			string stMsg = string.Format(stErrMsg, _elem.InstanceName, stVariable);
			if (pragmaPos.Length != 0)
				sb.AppendFormat("{2}{0}{{error '{1}' show_compile}}\r\n", pragmaPos, stMsg, extraSpace);
			else
				sb.AppendFormat("{1}{{error '{0}' show_compile}}\r\n", stMsg, extraSpace);
		}

		private void AppendErrorMessage(StringBuilder sb, string stErrMsg)
		{
			string stMsg = string.Format(stErrMsg, _elem.InstanceName);
			sb.AppendFormat("        {{error '{0}' show_compile}}\r\n", stMsg);
		}

		private string GetPositionPragma(EXYCodeGenPosition editorPosition, int curve, int axis)
		{
			// The element-specific part is set on a copy built from the stored element position,
			// which is only meaningful after SetSourcePosition has been called.
			VisualSourcePosition vsp = new VisualSourcePosition(_lPosition);

			ushort usPosition;
			IXYChartConfigurator iCfg = APEnvironment.XYChartConfigurator;

			// A curve index greater than 0 wins over the axis index, and when both are 0 the
			// general position is used. This is why callers pass index + 1: 0 here means "not a
			// curve" or "not an axis".
			if (curve > 0)
			{
				usPosition = iCfg.CalculatePositionForCurve(editorPosition, curve);
			}
			else
			{
				if (axis > 0)
				{
					usPosition = iCfg.CalculatePositionForAxis(editorPosition, axis);
				}
				else
				{
					usPosition = iCfg.CalculatePosition(editorPosition, 0);
				}
			}
			vsp.SetElementSpecificPosition(usPosition);
			return string.Format("{{p {0}}}", vsp.Position);
		}

		/// <summary>
		/// Appends a check that the variable has one of the valid types for the specified position.
		/// </summary>
		/// <param name="position">value of enum EXYCodeGenPosition</param>		
		private void IsVariableTypeOk(StringBuilder sb, EXYCodeGenPosition position, string variableName, string pragmaPos, string errMsg, string extraSpace)
		{
			ArrayList al = new ArrayList();
			// If the configurator has no type list for this position, nothing is emitted and the
			// variable is accepted without a type check.
			if (!APEnvironment.XYChartConfigurator.GetVariableTypes(position, al))
				return;

			if (al.Count <= 0)
				return;

			// In the default mode each type is negated and the checks are joined with AND, so the
			// error fires only when the variable matches none of them. For example, [INT, REAL]
			// gives {IF NOT (hastype(v,INT)) AND NOT (hastype(v,REAL)) }.
			string operation = "AND";
			string not = "NOT";
			string variableType;
			// The substitution only applies when the configurator returns exactly two entries and
			// the first one is Userdef. Any other list is checked as given.
			if (al.Count == 2)
			{
				variableType = al[0] as string;
				if (variableType == TypeClass.Userdef.ToString())
				{
					// replace with all types
					operation = "OR";
					not = "";

					al.Clear();
					foreach (TypeClass typeClass in s_AllTypes)
					{
						al.Add(typeClass.ToString());
					}
				}
			}

			for (int i = 0; i < al.Count; i++)
			{
				if(i == 0)
					sb.AppendFormat("{0}{{IF ", extraSpace); 
				else
					sb.AppendFormat(" {0} ", operation);
				variableType = al[i] as string;
				// hastype expects the type keyword in upper case, while the configurator returns
				// TypeClass names. For example, "Real" becomes "REAL".
				variableType = variableType.ToUpper();

				sb.AppendFormat("{0} (hastype(variable:{1},{2}))", not, variableName, variableType);
			}
			sb.Append(" }\r\n");
			// The message is indented two more spaces so that it sits inside the {IF} block opened
			// above.
			AppendVariableErrorMessage(sb, errMsg, variableName, pragmaPos, extraSpace + "  ");
			sb.AppendFormat("{0}{{END_IF}}\r\n", extraSpace);
		}
		
		private void AppendErrors(StringBuilder sb)
		{
			// All errors are emitted as compile error pragmas.
			foreach (string stError in _lstCompileErrors)
			{
				sb.AppendFormat("{{error '{0}' show_compile}}\r\n", stError);
			}
		}
		#endregion
		#endregion

		#region Support methods and various accesors
		/// <summary>
		/// Rows map packet enum values (valuePK) to IEC literals and runtime values. The first row
		/// is the default for unmatched values.
		/// </summary>
		private readonly S_TABENUM[] s_BgType = 
		{new S_TABENUM { valuePK = (int)EXYBackgroundType.None,		literalRT = "NO",			valueRT = 0},
		 new S_TABENUM { valuePK = (int)EXYBackgroundType.Plain,	literalRT = "PLAIN",		valueRT = 1}, 
		 new S_TABENUM { valuePK = (int)EXYBackgroundType.Gradient, literalRT = "GRADIENT",		valueRT = 2}, 
		 new S_TABENUM { valuePK = (int)EXYBackgroundType.Image,	literalRT = "IMAGE",		valueRT = 3}, 
		 new S_TABENUM { valuePK = (int)EXYBackgroundType.FromStyle,literalRT = "FROM_STYLE",	valueRT = 4}};

		private readonly S_TABENUM[] s_AxBgType = 
		{new S_TABENUM { valuePK = (int)EXYAxisBackgroundType.None,		literalRT = "NO",		valueRT = 0},
		 new S_TABENUM { valuePK = (int)EXYAxisBackgroundType.Plain,	literalRT = "PLAIN",	valueRT = 1},
		 new S_TABENUM { valuePK = (int)EXYAxisBackgroundType.Gradient, literalRT = "GRADIENT",	valueRT = 2},
		 new S_TABENUM { valuePK = (int)EXYAxisBackgroundType.Image,	literalRT = "IMAGE",	valueRT = 3}};

		private readonly S_TABENUM[] s_GradientType = 
		{new S_TABENUM{valuePK = (int)EXYBackgroundGradientType.Linear, literalRT = "LINEAR",	valueRT = 0},
		 new S_TABENUM{ valuePK = (int)EXYBackgroundGradientType.Radial, literalRT = "RADIAL",	valueRT = 1},
		 new S_TABENUM{ valuePK = (int)EXYBackgroundGradientType.Axial,	 literalRT = "AXIAL",	valueRT = 2}};

		/// <summary>
		/// Image styles are matched by packet value, so the order of the rows does not matter
		/// except for the default.
		/// </summary>
		private readonly S_TABENUM[] s_ImageType = 
		{new S_TABENUM { valuePK = (int)EXYBackgroundImageStyle.Isotropic,		literalRT = "ISOTROPIC",		valueRT = 0},
		 new S_TABENUM { valuePK = (int)EXYBackgroundImageStyle.Anisotropic,	literalRT = "ANISOTROPIC",		valueRT = 1},
		 new S_TABENUM { valuePK = (int)EXYBackgroundImageStyle.Fixed,			literalRT = "FIXED",			valueRT = 2}};

		// No crush on this enum, checked
		private readonly S_TABENUM[] s_CursorType = 
		{new S_TABENUM { valuePK = (int)ECursorTypes.Vertical,		literalRT = "VERTICAL",		valueRT = 0},
		 new S_TABENUM { valuePK = (int)ECursorTypes.BigCross,		literalRT = "CROSS_BIG",	valueRT = 1},
		 new S_TABENUM { valuePK = (int)ECursorTypes.SmallCross,	literalRT = "CROSS_SMALL",	valueRT = 2},
		 new S_TABENUM { valuePK = (int)ECursorTypes.Interceptor,	literalRT = "INTERCEPTOR",	valueRT = 3}};

		// no vis in the Reference, still no element in GVL_DIAGRAM found
		// WARNING!: ITs liable to mix styles, but all the old styles can hold also the new ones
		// No crash on this selection, checked
		private readonly S_TABENUM[] s_PenStyle = 
		{new S_TABENUM { valuePK = (int)EPenStyle.SOLID,		literalRT = "PS_SOLID",		valueRT = 0},
		 new S_TABENUM { valuePK = (int)EPenStyle.DASH,			literalRT = "PS_DASH",		valueRT = 1},
		 new S_TABENUM { valuePK = (int)EPenStyle.DOT,			literalRT = "PS_DOT",		valueRT = 2},
		 new S_TABENUM { valuePK = (int)EPenStyle.DASHDOT,		literalRT = "PS_DASHDOT",	valueRT = 3},
		 new S_TABENUM { valuePK = (int)EPenStyle.DASHDOTDOT,	literalRT = "PS_DASHDOTDOT",valueRT = 4},
		 new S_TABENUM { valuePK = (int)EPenStyle.HOLLOW,		literalRT = "PS_HOLLOW",	valueRT = 5}};

		// NO vis in the Reference, there is an element GVL_DIAGRAM with grid_type
		//we checked taht crash does not occur
		private readonly S_TABENUM[] s_GridType = 
		{new S_TABENUM	{valuePK = (int)EGridTypes.None,			literalRT = "NO",			valueRT = 0}, 
		 new S_TABENUM	{valuePK = (int)EGridTypes.Large,			literalRT = "LARGE",		valueRT = 1},
		 new S_TABENUM	{valuePK = (int)EGridTypes.Narrow,			literalRT = "NARROW",		valueRT = 2},
		 new S_TABENUM	{valuePK = (int)EGridTypes.DotLarge,		literalRT = "DOT_LARGE",	valueRT = 3},
		 new S_TABENUM	{valuePK = (int)EGridTypes.DotNarrow,		literalRT = "DOT_NARROW",	valueRT = 4},
		 new S_TABENUM	{valuePK = (int)EGridTypes.HLineLarge,		literalRT = "HLINE_LARGE",	valueRT = 5},
		 new S_TABENUM	{valuePK = (int)EGridTypes.HLineNarrow,		literalRT = "HLINE_NARROW",	valueRT = 6},
		 new S_TABENUM	{valuePK = (int)EGridTypes.VLineLarge,		literalRT = "VLINE_LARGE",	valueRT = 7}, 
		 new S_TABENUM	{valuePK = (int)EGridTypes.VLineNarrow,		literalRT = "VLINE_NARROW",	valueRT = 8}};

		private readonly S_TABENUM[] s_ZeroLineType =
		{new S_TABENUM	{ valuePK = (int)EZeroLineTypes.None,		literalRT = "NO",			valueRT = 0},
		 new S_TABENUM	{ valuePK = (int)EZeroLineTypes.YAxis,		literalRT = "YAXIS",		valueRT = 1},
		 new S_TABENUM	{ valuePK = (int)EZeroLineTypes.XAxis,		literalRT = "XAXIS",		valueRT = 2},
		 new S_TABENUM	{ valuePK = (int)EZeroLineTypes.Both,		literalRT = "BOTH",			valueRT = 3}};

		private readonly S_TABENUM[] s_UpdateType =
		{new S_TABENUM	{ valuePK = (int)EXYUpdateType.Variable,			literalRT = "UPD_VARIABLE"},
		 new S_TABENUM	{ valuePK = (int)EXYUpdateType.Automatic,			literalRT = "UPD_AUTOMATIC"}};

		// position to force user entered X axis on axesST.
		private readonly S_TABENUM[] s_AxisPos =
		{new S_TABENUM{ valuePK = (int)EXYAxisPosition.LeftSide,		literalRT = "LEFTSIDE",		valueRT = 1},
		 new S_TABENUM{ valuePK = (int)EXYAxisPosition.RightSide,		literalRT = "RIGHTSIDE",	valueRT = 2}};

		/// <summary>
		/// The runtime values are bit masks matching the option flags. Order only affects the order
		/// of the emitted OR terms.
		/// </summary>
		private readonly S_TABENUM[] s_Option =
		{new S_TABENUM{ valuePK = (int)EXYAxisOption.VisibilityNumbers,literalRT = "VIS_NUM_DISABLE",		valueRT = 1},
		 new S_TABENUM{ valuePK = (int)EXYAxisOption.VisibilityMin,		literalRT = "VIS_MINNUM_DISABLE",	valueRT = 2},
		 new S_TABENUM{ valuePK = (int)EXYAxisOption.VisibilityMax,		literalRT = "VIS_MAXNUM_DISABLE",	valueRT = 4},
		 new S_TABENUM{ valuePK = (int)EXYAxisOption.VisibilityMiddle,  literalRT = "VIS_MIDDLENUM_DISABLE",valueRT = 8},
		 new S_TABENUM{ valuePK = (int)EXYAxisOption.NumOverNumber,		literalRT = "VIS_OVERNUMBER_ENABLE",valueRT = 16},
		 new S_TABENUM{ valuePK = (int)EXYAxisOption.VisibilityComplete,literalRT = "VIS_AXIS_DISABLE",		valueRT = 256},
		 new S_TABENUM{ valuePK = (int)EXYAxisOption.XAxisSpaceExtra,	literalRT = "VIS_X_AXIS_EXTRASP_DISABLE",valueRT = 512},
		 new S_TABENUM{ valuePK = (int)EXYAxisOption.AxesOrigin,		literalRT = "VIS_ORIG_AXES_OVERLAP_DISABLE",valueRT = 4096}};

		private readonly S_TABENUM[] s_LvLabelPos =
		{new S_TABENUM{ valuePK = (int)EXYLvLLabelPosition.Inline,	literalRT = "INLINE",	valueRT = 0},
		 new S_TABENUM{ valuePK = (int)EXYLvLLabelPosition.Above,	literalRT = "ABOVE",	valueRT = 1},
		 new S_TABENUM{ valuePK = (int)EXYLvLLabelPosition.Below,	literalRT = "BELOW",	valueRT = 2},
		 new S_TABENUM{ valuePK = (int)EXYLvLLabelPosition.Left,	literalRT = "LEFT",		valueRT = 3},
		 new S_TABENUM{ valuePK = (int)EXYLvLLabelPosition.Right,	literalRT = "RIGHT",	valueRT = 4}};

		// Curve type
		private readonly S_TABENUM[] s_CvChartType =
		{new S_TABENUM{ valuePK = (int)EXYCurveChartType.Line,		literalRT = "LINE"},
		 new S_TABENUM{ valuePK = (int)EXYCurveChartType.Bar,		literalRT = "BAR"},
		 new S_TABENUM{ valuePK = (int)EXYCurveChartType.LineArea,	literalRT = "AREA"}};

		// Chart line type
		private readonly S_TABENUM[] s_ChartLineType =
		{new S_TABENUM{ valuePK = (int)EXYCurveLineType.Line,		literalRT = "LINE"},
		 new S_TABENUM{ valuePK = (int)EXYCurveLineType.LineLow,	literalRT = "STEP_LOW"},
		 new S_TABENUM{ valuePK = (int)EXYCurveLineType.LineHigh,	literalRT = "STEP_HIGH"},
		 new S_TABENUM{ valuePK = (int)EXYCurveLineType.OnlyPoints,	literalRT = "ONLY_POINTS"}};

		// Chart point type (for OnlyPoints and in general)
		private readonly S_TABENUM[] s_PointType =
		{new S_TABENUM{ valuePK = (int)EXYPointType.Dot,			literalRT = "DOT"},
		 new S_TABENUM{ valuePK = (int)EXYPointType.Cross,			literalRT = "CROSS"},
		 new S_TABENUM{ valuePK = (int)EXYPointType.SmallCircle,	literalRT = "SMALL_CIRCLE"},
		 new S_TABENUM{ valuePK = (int)EXYPointType.BigCircle,		literalRT = "BIG_CIRCLE"},
		 new S_TABENUM{ valuePK = (int)EXYPointType.None,			literalRT = "NONE"}};

		// Chart bar type
		private readonly S_TABENUM[] s_ChartBarType =
		{new S_TABENUM{ valuePK = (int)EXYChartBarType.Fixed,		literalRT = "FIXED"},
		 new S_TABENUM{ valuePK = (int)EXYChartBarType.Variable,	literalRT = "VARIABLE"}};
		// Chart area type (filling)
		private readonly S_TABENUM[] s_ChartAreaFillType =
		{new S_TABENUM{ valuePK = (int)EXYCurveFillingType.NoFilled,literalRT = "NO",				valueRT = 0},
		 new S_TABENUM{ valuePK = (int)EXYCurveFillingType.Filled,	literalRT = "PLAIN",			valueRT = 1},
		 new S_TABENUM{ valuePK = (int)EXYCurveFillingType.Gradient,literalRT = "GRADIENT",		valueRT = 2}};


		/// <summary>
		/// valueRT stays 0 in rows that do not set it.
		/// </summary>
		private struct S_TABENUM
		{
			public int valuePK;
			public string literalRT;
			public int valueRT;
		};

		#region Accessors

		private string GetEnumString(S_TABENUM[] tabEnum, int value)
		{
			// An unknown value falls back to the first entry of the table and never throws. The
			// first entry is therefore the default literal.
			string str = tabEnum[0].literalRT;									// default
			for (int i = 0; i < tabEnum.Length; i++)
			{
				if (tabEnum[i].valuePK == value)
				{
					str = tabEnum[i].literalRT;
					break;
				}
			}
			return str;
		}

		private int GetEnumValueRT(S_TABENUM[] tabEnum, int value)
		{
			// Tables without valueRT entries, such as s_UpdateType and s_CvChartType, always yield
			// 0.
			int val = tabEnum[0].valueRT;										// default
			for (int i = 0; i < tabEnum.Length; i++)
			{
				if (tabEnum[i].valuePK == value)
				{
					val = tabEnum[i].valueRT;
					break;
				}
			}
			return val;
		}

		/// <summary>
		/// This method returns the status of the option bit in the passed axis (instance of diagram param)
		/// </summary>
		/// <param name="option"></param>
		/// <param name="axis"></param>
		/// <returns>value of the selected bit</returns>
		private bool GetOption(EXYAxisOption option, IXYChartPropertiesAxis axis)
		{
			bool b = false;
			// This is a bit test on the axis option mask, so several options can be set at the
			// same time.
			if ((axis.Options & (int)option) != 0)
			{
				b = true;
			}
			return b;
		}

		/// <summary>
		/// This methods reads the limits of the data array
		/// </summary>
		private void GetArrayLimits(IXYChartPropertiesCurve curve)
		{
			IXYChartPropertiesCurve2 curve2 = curve as IXYChartPropertiesCurve2;

			GetArrayLimitsX(curve, curve2);
			GetArrayLimitsY(curve, curve2);
		}

		private void GetArrayLimitsY(IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2)
		{
			// The array description is read at [0] and [1], so a non-empty description must have
			// at least two entries. A blank literal becomes "0".
			if (curve2 != null && curve2.ArrayDescDataYVariable.Length != 0)
			{
				IXYChartPropertiesArrayDesc[] arrayDesc = curve2.ArrayDescDataYVariable;
				_stLowerBorderY1 = !String.IsNullOrWhiteSpace(arrayDesc[0].LowerBorderLit) ?
					arrayDesc[0].LowerBorderLit : "0";
				_stUpperBorderY1 = !String.IsNullOrWhiteSpace(arrayDesc[0].UpperBorderLit) ?
					arrayDesc[0].UpperBorderLit : "0";
				_stLowerBorderY2 = !String.IsNullOrWhiteSpace(arrayDesc[1].LowerBorderLit) ?
					arrayDesc[1].LowerBorderLit : "0";
				_stUpperBorderY2 = !String.IsNullOrWhiteSpace(arrayDesc[1].UpperBorderLit) ?
					arrayDesc[1].UpperBorderLit : "0";
			}
			else
			{
				// Integer borders are turned into text so that both sources can be inserted into
				// the code the same way.
				_stLowerBorderY1 = curve.LowerBorderY1.ToString();
				_stUpperBorderY1 = curve.UpperBorderY1.ToString();
				_stLowerBorderY2 = curve.LowerBorderY2.ToString();
				_stUpperBorderY2 = curve.UpperBorderY2.ToString();
			}
		}

		private void GetArrayLimitsX(IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2)
		{
			if (curve2 != null && curve2.ArrayDescDataXVariable.Length != 0)
			{
				IXYChartPropertiesArrayDesc[] arrayDesc = curve2.ArrayDescDataXVariable;
				_stLowerBorderX1 = !String.IsNullOrWhiteSpace(arrayDesc[0].LowerBorderLit) ?
					arrayDesc[0].LowerBorderLit : "0";
				_stUpperBorderX1 = !String.IsNullOrWhiteSpace(arrayDesc[0].UpperBorderLit) ?
					arrayDesc[0].UpperBorderLit : "0";
				_stLowerBorderX2 = !String.IsNullOrWhiteSpace(arrayDesc[1].LowerBorderLit) ?
					arrayDesc[1].LowerBorderLit : "0";
				_stUpperBorderX2 = !String.IsNullOrWhiteSpace(arrayDesc[1].UpperBorderLit) ?
					arrayDesc[1].UpperBorderLit : "0";
			}
			else
			{
				_stLowerBorderX1 = curve.LowerBorderX1.ToString();
				_stUpperBorderX1 = curve.UpperBorderX1.ToString();
				_stLowerBorderX2 = curve.LowerBorderX2.ToString();
				_stUpperBorderX2 = curve.UpperBorderX2.ToString();
			}
		}
		#endregion
		#endregion

		#region IXYChartElementInitialization Members

		public string ElemName
		{
			get { return LIBID_ELEM_NAME; }
		}

		public string ElemStructName
		{
			get { return LIBID_ELEM_STRUCT; }
		}

		public string AxisStructName
		{
			get { return LIBID_AXIS_STRUCT; }
		}

		public string CurveStructName
		{
			get { return LIBID_CURVE_STRUCT; }
		}

		/// <summary>
		/// This must return the RT value of a valid input
		/// </summary>
		public int GetEnumValueRT(EXYEnumForConversion useEnum, int value)
		{
			// Enum kinds not listed in the switch return 0.
			S_TABENUM[] tabEnum = null;
			int val = 0;

			switch (useEnum)
			{
				case EXYEnumForConversion.Background:
					tabEnum = s_BgType;
					break;

				case EXYEnumForConversion.Gradient:
					tabEnum = s_GradientType;
					break;

				case EXYEnumForConversion.Image:
					tabEnum = s_ImageType;
					break;

				case EXYEnumForConversion.ZeroLineType:
					tabEnum = s_ZeroLineType;
					break;

				case EXYEnumForConversion.PenStyle:
					tabEnum = s_PenStyle;
					break;

				case EXYEnumForConversion.GridType:
					tabEnum = s_GridType;
					break;

				case EXYEnumForConversion.AxisPosition:
					tabEnum = s_AxisPos;
					break;

				case EXYEnumForConversion.BgAxis:
					tabEnum = s_AxBgType;
					break;

				case EXYEnumForConversion.Option:
					tabEnum = s_Option;
					break;

				case EXYEnumForConversion.LbLevLineLinPos:
					tabEnum = s_LvLabelPos;
					break;

				case EXYEnumForConversion.CursorType:
					tabEnum = s_CursorType;
					break;
			}

			if (tabEnum != null)
			{
				// This calls the private table overload; the public method only selects the table.
				val = GetEnumValueRT(tabEnum, value);
			}
			return val;
		}

		public int GetNumAxisOption()
		{
			// The count matches the number of axis option bits handled in
			// CreateAxesPacketStatementsSingleAxisOption.
			return s_Option.Length;
		}

		#endregion
	}
}
