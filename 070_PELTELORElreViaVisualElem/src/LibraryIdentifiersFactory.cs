using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;
using System;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A factory to let you create the library identifiers in your code
    /// depending on the given compiler version in the system.
    /// </summary>
    public static class LibraryIdentifiersFactory
    {
        private static ILibraryIdentifiers s_lastIdentifiers;

        /// <summary>
        /// Creates a <see cref="ILibraryIdentifiers"/> object that contains a set of constants
        /// that can be used in generated code, without hard-coding them.
        /// </summary>
        /// <returns>a <see cref="ILibraryIdentifiers"/> object</returns>
        public static ILibraryIdentifiers CreateLibraryIdentifiers()
        {
            ILibraryIdentifiers identifiers;

            bool needsPrefix = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20);
            
            if (needsPrefix)
            {
                // With this prefix, for example, IDialogManager becomes
                // "VisuElems.IDialogManager".
                identifiers = new NamespacePrefixedLibraryIdentifiers("VisuElems.");
            }
            else
            {
                identifiers = new PublishSymbolsLibraryIdentifiers();
            }

            // The event fires only when a previous set exists and the new set differs. The first
            // call never raises it, and neither does a repeated call with an unchanged compiler
            // version.
            if (s_lastIdentifiers != null && !identifiers.Equals(s_lastIdentifiers))
            {
                // The new set is stored before handlers run. A handler that calls
                // CreateLibraryIdentifiers again finds an equal set and does not raise the event a
                // second time.
                s_lastIdentifiers = identifiers;
                RaiseLibraryIdentifersChanged();
            }

            // Remembered for the next call, so a compiler version change between calls can be
            // detected.
            s_lastIdentifiers = identifiers;

            // A new instance is returned on every call. Compare instances with Equals, not by
            // reference.
            return identifiers;
        }

        /// <summary>
        /// Handlers are held in a weak multicast delegate. Subscribers to this static event are not
        /// kept alive by the subscription alone.
        /// </summary>
        private static WeakMulticastDelegate _ehLibraryIdentifiersChanged;

        /// <summary>
        /// Raised to notify clients that the set of library identifiers
        /// has changed, i.e. there are exchanged using a new prefix.
        /// </summary>
        public static event EventHandler LibraryIdentifersChanged
        {
            add
            {
                // CombineUnique keeps a handler from being added twice, so it runs only once per
                // change.
                _ehLibraryIdentifiersChanged =
                    WeakMulticastDelegate.CombineUnique(_ehLibraryIdentifiersChanged, value);
            }
            remove
            {
                _ehLibraryIdentifiersChanged =
                    WeakMulticastDelegate.Remove(_ehLibraryIdentifiersChanged, value);
            }
        }

        /// <summary>
        /// Calls all registered event handlers s.t. they are notified about changes
        /// in this component.
        /// </summary>
        private static void RaiseLibraryIdentifersChanged()
        {
            if (_ehLibraryIdentifiersChanged != null)
            {
                // The sender is null, because the event belongs to a static class.
                _ehLibraryIdentifiersChanged.Invoke(new object[] { null, EventArgs.Empty });
            }
        }

        /// <summary>
        /// The identifiers for code generated for the object (a visualization): those of the compiler version that
        /// the object's project is compiled with.
        /// </summary>
        public static ILibraryIdentifiers CreateLibraryIdentifiers(_3S.ElreVia.Core.Objects.IMetaObject mo)
        {
            return CreateLibraryIdentifiers();
        }
    }

    /// <summary>
    /// The original, 'flat' identifiers
    /// </summary>
    class PublishSymbolsLibraryIdentifiers : ILibraryIdentifiers
    {
        /// <summary>
        /// These nested sets give the unprefixed names. NamespacePrefixedLibraryIdentifiers wraps
        /// these same names with its prefix.
        /// </summary>
        private ILibraryInputTagIdentifiers _inputTagIdentifiers = new InputTagIdentifiersImpl();
        private ILibraryVersionVariables _versionIdents = new VersionIdentifiersImpl();

        /// <summary>
        /// C'tor
        /// </summary>
        public PublishSymbolsLibraryIdentifiers()
        { }

        /// <summary>
        /// Return input tag identifers like <see cref="VISU_ITC_TAG_EXECUTEAPPLICATION_CLIENT"/>
        /// </summary>
        public ILibraryInputTagIdentifiers InputTagIdentifiers
        {
            get { return _inputTagIdentifiers; }
        }

        /// <summary>
        /// Return constants like <see cref="ElreViaConstants.Identifiers.VisuVersionVarStruct"/>
        /// </summary>
        public ILibraryVersionVariables VersionIdentifiers
        {
            get { return _versionIdents; }
        }

        public string Visu_FctGetMaximalElementsInList
        {
            get { return "Visu_FctGetMaximalElementsInList"; }
        }

        public string Visu_FctCallFrameSetPathElementInfo
        {
            get { return "Visu_FctCallFrameSetPathElementInfo"; }
        }

        public string Visu_FctForwardElementInfoCall
        {
            get { return "Visu_FctForwardElementInfoCall"; }
        }

        public string AddtionalClientDataManagerInst
        {
            get { return "AddtionalClientDataManagerInst"; }
        }

        public string Visu_Vf_SetFullRepaint
        {
            get { return "Visu_Vf_SetFullRepaint"; }
        }

        public string Visu_StructElementInfo
        {
            get { return "Visu_StructElementInfo"; }
        }

        public string Visu_PRG_bFirstCall
        {
            get { return "Visu_PRG_bFirstCall"; }
        }

        public string Visu_HandleOnlineChangeForClients
        {
            get { return "Visu_HandleOnlineChangeForClients"; }
        }

        public string Visu_FctResourcesExitHelp
        {
            get { return "Visu_FctResourcesExitHelp"; }
        }

        public string Visu_FctDrawBackgroundAndStaticElements
        {
            get { return "Visu_FctDrawBackgroundAndStaticElements"; }
        }

        public string Visu_FctDrawBackgroundAndStaticElements2
        {
            get { return "Visu_FctDrawBackgroundAndStaticElements2"; }
        }

        public string Visu_FctAssignElemNumbers
        {
            get { return "Visu_FctAssignElemNumbers"; }
        }

        public string Visu_Dbf_NoBgColor
        {
            get { return "Visu_Dbf_NoBgColor"; }
        }

        public string Visu_Dbf_Fixed
        {
            get { return "Visu_Dbf_Fixed"; }
        }

        public string VisuStructPoint
        {
            get { return "VisuStructPoint"; }
        }

        public string VisuStructBackgroundAndStaticElementDrawing
        {
            get { return "VisuStructBackgroundAndStaticElementDrawing"; }
        }

        public string VisuFctCalculateSurroundingSimpleRectOfElemArray
        {
            get { return "VisuFctCalculateSurroundingSimpleRectOfElemArray"; }
        }

        public string DynamicTextTranslatorInstRef
        {
            get { return "DynamicTextTranslatorInstRef"; }
        }

        /// <summary>The standard function (an IEC standard function, the same in every version)</summary>
        public string StandardLen
        {
            get { return "LEN"; }
        }

        /// <summary>The empty pointer or interface reference: the number 0</summary>
        public string Null
        {
            get { return "0"; }
        }

        private readonly ILibraryVisuClientObjectIdentifiers _visuClientObjectIdents = new VisuClientObjectIdentifiersImpl(string.Empty);

        public ILibraryVisuClientObjectIdentifiers VisuClientObjectIdentifiers
        {
            get { return _visuClientObjectIdents; }
        }

        /// <summary>
        /// The client object types, with the prefix given (none here, the namespace's in NamespacePrefixedLibraryIdentifiers)
        /// </summary>
        internal class VisuClientObjectIdentifiersImpl : ILibraryVisuClientObjectIdentifiers
        {
            private readonly string _stPrefix;

            public VisuClientObjectIdentifiersImpl(string stPrefix)
            {
                _stPrefix = stPrefix;
            }

            public string VisuClientObject
            {
                get { return _stPrefix + "VisuClientObject"; }
            }

            public string VisuClientObjectMgr
            {
                get { return _stPrefix + "VisuClientObjectMgr"; }
            }
        }

        /// <summary>
        /// Return constants like <see cref="ElreViaConstants.Identifiers.VisuVersionVarStruct"/>
        /// </summary>
        public string VisuStructClientData
        {
            get { return "VisuStructClientData"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVisualisationDialog"/>
        /// </summary>
        public string IVisualisationDialog
        {
            get { return "IVisualisationDialog"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IDialogManager"/>
        /// </summary>
        public string IDialogManager
        {
            get { return "IDialogManager"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IDialogManagerSupportsCallingElement"/>
        /// </summary>
        public string IDialogManagerSupportsCallingElement
        {
            get { return "IDialogManagerSupportsCallingElement"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IFrameManager"/>
        /// </summary>
        public string IFrameManager
        {
            get { return "IFrameManager"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_InternCommandParameters"/>
        /// </summary>
        public string Visu_InternCommandParameters
        {
            get { return "Visu_InternCommandParameters"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctInvalidateAll"/>
        /// </summary>
        public string Visu_FctInvalidateAll
        {
            get { return "Visu_FctInvalidateAll"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctSetByteFlag"/>
        /// </summary>
        public string Visu_FctSetByteFlag
        {
            get { return "Visu_FctSetByteFlag"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_InputFlags"/>
        /// </summary>
        public string Visu_InputFlags
        {
            get { return "Visu_InputFlags"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_InternCommandManager"/>
        /// </summary>
        public string InternCommandManagerInst
        {
            get { return "g_InternCommandManager"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.GlobalVisuManagerInstanceItf"/>
        /// </summary>
        public string VisuManagerItf
        {
            get { return "g_VisuManager"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_StateFlags"/>
        /// </summary>
        public string Visu_StateFlags
        {
            get { return "Visu_StateFlags"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_DialogResult"/>
        /// </summary>
        public string Visu_DialogResult
        {
            get { return "Visu_DialogResult"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.EditBoxSuccess"/>
        /// </summary>
        public string EditBoxSuccess
        {
            // This is the one entry that already holds a qualified member name. With a prefix it
            // becomes, for example, "VisuElems.Visu_Constants.EDITBOX_SUCCESS".
            get { return "Visu_Constants.EDITBOX_SUCCESS"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctSetLrealEditBoxInputMax"/>
        /// </summary>
        public string Visu_FctSetLrealEditBoxInputMax
        {
            get { return "Visu_FctSetLrealEditBoxInputMax"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctSetLrealEditBoxInputMin"/>
        /// </summary>
        public string Visu_FctSetLrealEditBoxInputMin
        {
            get { return "Visu_FctSetLrealEditBoxInputMin"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctLogoutUser"/>
        /// </summary>
        public string Visu_FctLogoutUser
        {
            get { return "Visu_FctLogoutUser"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VisuStructSimpleRectangle"/>
        /// </summary>
        public string VisuStructSimpleRectangle
        {
            get { return "VisuStructSimpleRectangle"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VisuHandleInputEditboxOrDialog1"/>
        /// </summary>
        public string VisuHandleInputEditboxOrDialog1
        {
            get { return "VisuHandleInputEditboxOrDialog1"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VisuHandleInputEditboxOrDialog2"/>
        /// </summary>
        public string VisuHandleInputEditboxOrDialog2
        {
            get { return "VisuHandleInputEditboxOrDialog2"; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VisuHandleInputEditboxOrDialog4"/>
        /// </summary>
        public string VisuHandleInputEditboxOrDialog4
        {
            get { return "VisuHandleInputEditboxOrDialog4"; }
        }

        /// <summary>
        /// Compare this instance with another one
        /// </summary>
        /// <param name="obj">the object to compare with</param>
        /// <returns>true if the objects are equal</returns>
        public override bool Equals(object obj)
        {
            // Equality depends only on the type. Any two instances of this class count as the same
            // set, which is what the change check in CreateLibraryIdentifiers compares.
            if (!(obj is PublishSymbolsLibraryIdentifiers))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>a hash code value</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Input tag idents
        /// <summary>
        /// An implementation of the <see cref="ILibraryInputTagIdentifiers"/> interface
        /// </summary>
        class InputTagIdentifiersImpl : ILibraryInputTagIdentifiers
        {
            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_EXECUTEAPPLICATION_CLIENT"/>
            /// </summary>
            public string ExecuteApplicationOnClient
            {
                get { return "VISU_ITC_TAG_EXECUTEAPPLICATION_CLIENT"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_EXECUTEAPPLICATION_PLC"/>
            /// </summary>
            public string ExecuteApplicationOnPlc
            {
                get { return "VISU_ITC_TAG_EXECUTEAPPLICATION_PLC"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_SELECT_RECIPE_DEFINITION"/>
            /// </summary>
            public string SelectRecipeDefinition
            {
                get { return "VISU_ITC_TAG_SELECT_RECIPE_DEFINITION"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_SELECT_RECIPE"/>
            /// </summary>
            public string SelectRecipe
            {
                get { return "VISU_ITC_TAG_SELECT_RECIPE"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_READ_RECIPE"/>
            /// </summary>
            public string ReadRecipe
            {
                get { return "VISU_ITC_TAG_READ_RECIPE"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_WRITE_RECIPE"/>
            /// </summary>
            public string WriteRecipe
            {
                get { return "VISU_ITC_TAG_WRITE_RECIPE"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_LOAD_RECIPE"/>
            /// </summary>
            public string LoadRecipe
            {
                get { return "VISU_ITC_TAG_LOAD_RECIPE"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_SAVE_RECIPE"/>
            /// </summary>
            public string SaveRecipe
            {
                get { return "VISU_ITC_TAG_SAVE_RECIPE"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_CREATE_RECIPE"/>
            /// </summary>
            public string CreateRecipe
            {
                get { return "VISU_ITC_TAG_CREATE_RECIPE"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_DELETE_RECIPE"/>
            /// </summary>
            public string DeleteRecipe
            {
                get { return "VISU_ITC_TAG_DELETE_RECIPE"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="VISU_ITC_TAG_RECIPESAVEAS"/>
            /// </summary>
            public string SaveRecipeAs
            {
                get { return "VISU_ITC_TAG_RECIPESAVEAS"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="VISU_ITC_TAG_RECIPELOADFROM"/>
            /// </summary>
            public string LoadRecipeFrom
            {
                get { return "VISU_ITC_TAG_RECIPELOADFROM"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="VISU_ITC_TAG_PRINTCOMMAND"/>
            /// </summary>
            public string Print
            {
                get { return "VISU_ITC_TAG_PRINTCOMMAND"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="VISU_ITC_TAG_NAVIGATEURL"/>
            /// </summary>
            public string NavigateURL
            {
                get { return "VISU_ITC_TAG_NAVIGATEURL"; }
            }
        }
        #endregion

        #region Version idents
        /// <summary>
        /// An implementation of the <see cref="ILibraryVersionVariables"/> interface
        /// </summary>
        class VersionIdentifiersImpl : ILibraryVersionVariables
        {
            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemBase_3_1_2_0"/>
            /// </summary>
            public string VisuElemBase_3_1_2_0
            {
                // Only the constant names are given here. The version in each name is fixed text,
                // not computed from the compiler version.
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_1_2_0_"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemBase_3_1_3_0"/>
            /// </summary>
            public string VisuElemBase_3_1_3_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_1_3_0_"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemBase_3_2_0_0"/>
            /// </summary>
            public string VisuElemBase_3_2_0_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_2_0_0_"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemFct_3_0_2_1"/>
            /// </summary>
            public string VisuElemFct_3_0_2_1
            {
                get { return "_VISUELEMFCT_VERSION_LARGEROREQUAL_3_0_2_1_"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemBase_3_3_0_20"/>
            /// </summary>
            public string VisuElemBase_3_3_0_20
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_3_0_20_"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVERS_VisuElemBase_3_5_4_0"/>
            /// </summary>
            public string VisuElemBase_3_5_4_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_4_0_"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVERS_VisuElemBase_3_5_6_0"/>
            /// </summary>
            public string VisuElemBase_3_5_6_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_6_0_"; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVERS_VisuElemBase_3_5_8_0"/>
            /// </summary>
            public string VisuElemBase_3_5_8_0
            {
                get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_8_0_"; }
            }

            public string VisuInputs_3_3_2_0
            {
                get { return "_VISUINPUTS_VERSION_LARGEROREQUAL_3_3_2_0_"; }
            }
        }
        #endregion

        public string Visu_FbComplexElementCallBase
        {
            get { return "Visu_FbComplexElementCallBase"; }
        }

        private ILibraryInterfaceIdentifiers _interfaceIdents = new InterfaceIdentifiersImpl();

        /// <summary>
        /// Return the names of the library's interfaces, like IVisualization
        /// </summary>
        public ILibraryInterfaceIdentifiers Interfaces
        {
            get { return _interfaceIdents; }
        }

        public string Visu_FctGetVisuType
        {
            get { return "Visu_FctGetVisuType"; }
        }

        /// <summary>
        /// The standard function that concatenates two strings (an IEC standard function, the same in every version)
        /// </summary>
        public string StandardConcat
        {
            get { return "CONCAT"; }
        }

        public string Visu_FctActivateDataSourcesVar
        {
            get { return "Visu_FctActivateDataSourcesVar"; }
        }

        public string Visu_FctActivateDataServerVar
        {
            get { return "Visu_FctActivateDataServerVar"; }
        }

        public string Visu_FctGetMaximalElements
        {
            get { return "Visu_FctGetMaximalElements"; }
        }

        class InterfaceIdentifiersImpl : ILibraryInterfaceIdentifiers
        {
            public string IComplexElementCall
            {
                get { return "IComplexElementCall"; }
            }

            public string IVisualization
            {
                get { return "IVisualisation"; }
            }

            public string IVisualElement
            {
                get { return "IVisualElement"; }
            }

            public string IVisualizationDialog
            {
                get { return "IVisualisationDialog"; }
            }
        }

        private ILibraryAlarmTableIdentifiers _alarmTableIdents = new AlarmTableIdentifiersImpl();

        /// <summary>
        /// Return the names of the alarm library's identifiers, like VisuFbElemAlarmTabularElement
        /// </summary>
        public ILibraryAlarmTableIdentifiers AlarmTableIdentifiers
        {
            get { return _alarmTableIdents; }
        }

        class AlarmTableIdentifiersImpl : ILibraryAlarmTableIdentifiers
        {
            public string Alarm
            {
                get { return "Alarm"; }
            }

            public string IAlarmClass
            {
                get { return "IAlarmClass"; }
            }

            public string IAlarmMetaObjectStub3
            {
                get { return "IAlarmMetaObjectStub3"; }
            }

            public string IAlarmMetaObjectStub5
            {
                get { return "IAlarmMetaObjectStub5"; }
            }

            public string IGeneratedCodeCallback
            {
                get { return "IGeneratedCodeCallback"; }
            }

            public string ValueTypeBundle
            {
                get { return "ValueTypeBundle"; }
            }

            public string VisuFbAlarmMetaObjectStub
            {
                get { return "VisuFbAlarmMetaObjectStub"; }
            }

            public string VisuFbElemAlarmTabularElement
            {
                get { return "VisuFbElemAlarmTabularElement"; }
            }

            public string VisuFctGetAlarmStorageErrorCode
            {
                get { return "VisuFctGetAlarmStorageErrorCode"; }
            }

            public string VisuFctGetStringApproxMeasurer
            {
                get { return "VisuFctGetStringApproxMeasurer"; }
            }

            public string VisuFctSetFontInformation
            {
                get { return "VisuFctSetFontInformation"; }
            }

            public string VisuStructAlarmTableElementCallParam3
            {
                get { return "VisuStructAlarmTableElementCallParam3"; }
            }

            public string _ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_
            {
                get { return "_ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_"; }
            }
        }

        private ILibraryElementInfoIdentifiers _elementInfoIdents = new ElementInfoIdentifiersImpl();

        /// <summary>
        /// Return the names of the library's element info constants, like VISU_ELEMINFO_RESULT_OK
        /// </summary>
        public ILibraryElementInfoIdentifiers ElementInfoIdentifiers
        {
            get { return _elementInfoIdents; }
        }

        class ElementInfoIdentifiersImpl : ILibraryElementInfoIdentifiers
        {
            public string ResultOk
            {
                get { return "VISU_ELEMINFO_RESULT_OK"; }
            }

            public string ResultServiceUnknown
            {
                get { return "VISU_ELEMINFO_RESULT_SERVICE_UNKNOWN"; }
            }

            public string ResultServiceParam
            {
                get { return "VISU_ELEMINFO_RESULT_SERVICE_PARAM"; }
            }

            public string MaxSubElemCount
            {
                get { return "VISU_ELEMINFO_MAX_SUBELEM_COUNT"; }
            }

            public string SetFramePath
            {
                get { return "VISU_ELEMINFO_SET_FRAME_PATH"; }
            }

            public string NestedEditElement
            {
                get { return "VISU_ELEMINFO_NESTED_EDIT_ELEMENT"; }
            }

            public string SetDialogFlags
            {
                get { return "VISU_ELEMINFO_SET_DIALOG_FLAGS"; }
            }

            public string SetDialogInterfaceValues
            {
                get { return "VISU_ELEMINFO_SET_DIALOG_INTERFACE_VALUES"; }
            }

            public string IsDialogOpaque
            {
                get { return "VISU_ELEMINFO_IS_DIALOG_OPAQUE"; }
            }

            public string DialogStructDefaultInit
            {
                get { return "VISU_ELEMINFO_DIALOG_STRUCT_DEFAULT_INIT"; }
            }

            public string GetDialogMemorySize
            {
                get { return "VISU_ELEMINFO_GET_DIALOG_MEMORY_SIZE"; }
            }

            public string MouseDownHandlingInfo
            {
                get { return "VISU_ELEMINFO_MOUSEDOWN_HANDLING_INFO"; }
            }

            public string DataSourcesConfiguration
            {
                get { return "VISU_ELEMINFO_DATASOURCES_CONFIGURATION"; }
            }

            public string DataServerConfiguration
            {
                get { return "VISU_ELEMINFO_DATASERVER_CONFIGURATION"; }
            }

            public string VisuVisibility
            {
                get { return "VISU_ELEMINFO_VISU_VISIBILITY"; }
            }
        }

        public string VisuFbAnalyzeTextVars
        {
            get { return "VisuFbAnalyzeTextVars"; }
        }

        private ILibraryTableIdentifiers _tableIdents = new TableIdentifiersImpl();

        /// <summary>
        /// Return the names of the table's identifiers, like VisuFbElemTable
        /// </summary>
        public ILibraryTableIdentifiers TableIdentifiers
        {
            get { return _tableIdents; }
        }

        class TableIdentifiersImpl : ILibraryTableIdentifiers
        {
            public string VisuFbElemTable
            {
                get { return "VisuFbElemTable"; }
            }

            public string VisuStructElementCallParam
            {
                get { return "VisuStructElementCallParam"; }
            }
        }
    }

    /// <summary>
    /// Identifiers that are prefixed with a namespace (namespace == library)
    /// </summary>
    class NamespacePrefixedLibraryIdentifiers : ILibraryIdentifiers
    {
        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="stPrefix">the prefix created using the fully-qualified namespace,
        /// must end with a dot ('.')</param>
        public NamespacePrefixedLibraryIdentifiers(string stPrefix)
        {
            // Null is rejected at once. Trim and the Substring below would fail on it anyway.
            if (stPrefix == null)
            {
                throw new ArgumentNullException("stPrefix");
            }

            // The prefix is trimmed and then always ends with a dot. For example, " VisuElems "
            // becomes "VisuElems." and its namespace becomes "VisuElems".
            stPrefix = stPrefix.Trim();

            if (stPrefix.Length != 0 && !stPrefix.EndsWith("."))
            {
                stPrefix += ".";
            }

            _stPrefix = stPrefix;
            // The namespace is the prefix without its trailing dot.
            _stNamespace = stPrefix.Substring(0, stPrefix.Length - 1);

            // _base is set by its field initializer, which runs before this constructor body. The
            // nested wrappers can therefore use its sets here.
            _inputTagIdents = new InputTagIdentifiersImpl(stPrefix, _base.InputTagIdentifiers);
            _versionIdents = new VersionIdentifiersImpl(stPrefix, _base.VersionIdentifiers);
        }


        /// <summary>
        /// Return constants like <see cref="ElreViaConstants.Identifiers.VisuVersionVarStruct"/>
        /// </summary>
        public string VisuStructClientData
        {
            // Every member is the prefix plus the flat name from _base. The plain names live in
            // PublishSymbolsLibraryIdentifiers only.
            get { return _stPrefix + _base.VisuStructClientData; }
        }

        ILibraryVersionVariables _versionIdents;
        /// <summary>
        /// Return constants like <see cref="ElreViaConstants.Identifiers.VisuVersionVarStruct"/>
        /// </summary>
        public ILibraryVersionVariables VersionIdentifiers
        {
            get { return _versionIdents; }
        }

        public string Visu_FctGetMaximalElementsInList
        {
            get { return _stPrefix + _base.Visu_FctGetMaximalElementsInList; }
        }

        public string Visu_FctCallFrameSetPathElementInfo
        {
            get { return _stPrefix + _base.Visu_FctCallFrameSetPathElementInfo; }
        }

        public string Visu_FctForwardElementInfoCall
        {
            get { return _stPrefix + _base.Visu_FctForwardElementInfoCall; }
        }

        public string AddtionalClientDataManagerInst
        {
            get { return _stPrefix + _base.AddtionalClientDataManagerInst; }
        }

        public string Visu_Vf_SetFullRepaint
        {
            get { return _stPrefix + _base.Visu_Vf_SetFullRepaint; }
        }

        public string Visu_StructElementInfo
        {
            get { return _stPrefix + _base.Visu_StructElementInfo; }
        }

        public string Visu_PRG_bFirstCall
        {
            get { return _stPrefix + _base.Visu_PRG_bFirstCall; }
        }

        public string Visu_HandleOnlineChangeForClients
        {
            get { return _stPrefix + _base.Visu_HandleOnlineChangeForClients; }
        }

        public string Visu_FctResourcesExitHelp
        {
            get { return _stPrefix + _base.Visu_FctResourcesExitHelp; }
        }

        public string Visu_FctDrawBackgroundAndStaticElements
        {
            get { return _stPrefix + _base.Visu_FctDrawBackgroundAndStaticElements; }
        }

        public string Visu_FctDrawBackgroundAndStaticElements2
        {
            get { return _stPrefix + _base.Visu_FctDrawBackgroundAndStaticElements2; }
        }

        public string Visu_FctAssignElemNumbers
        {
            get { return _stPrefix + _base.Visu_FctAssignElemNumbers; }
        }

        public string Visu_Dbf_NoBgColor
        {
            get { return _stPrefix + _base.Visu_Dbf_NoBgColor; }
        }

        public string Visu_Dbf_Fixed
        {
            get { return _stPrefix + _base.Visu_Dbf_Fixed; }
        }

        public string VisuStructPoint
        {
            get { return _stPrefix + _base.VisuStructPoint; }
        }

        public string VisuStructBackgroundAndStaticElementDrawing
        {
            get { return _stPrefix + _base.VisuStructBackgroundAndStaticElementDrawing; }
        }

        public string VisuFctCalculateSurroundingSimpleRectOfElemArray
        {
            get { return _stPrefix + _base.VisuFctCalculateSurroundingSimpleRectOfElemArray; }
        }

        public string DynamicTextTranslatorInstRef
        {
            get { return _stPrefix + _base.DynamicTextTranslatorInstRef; }
        }

        /// <summary>The standard function lives in no visualization library: no prefix</summary>
        public string StandardLen
        {
            get { return _base.StandardLen; }
        }

        /// <summary>A number: no prefix</summary>
        public string Null
        {
            get { return _base.Null; }
        }

        private ILibraryVisuClientObjectIdentifiers _visuClientObjectIdents;

        public ILibraryVisuClientObjectIdentifiers VisuClientObjectIdentifiers
        {
            get { return _visuClientObjectIdents ?? (_visuClientObjectIdents = new PublishSymbolsLibraryIdentifiers.VisuClientObjectIdentifiersImpl(_stPrefix)); }
        }

        ILibraryInputTagIdentifiers _inputTagIdents;
        /// <summary>
        /// Return input tag identifers like <see cref="VISU_ITC_TAG_EXECUTEAPPLICATION_CLIENT"/>
        /// </summary>
        public ILibraryInputTagIdentifiers InputTagIdentifiers
        {
            get { return _inputTagIdents; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVisualisationDialog"/>
        /// </summary>
        public string IVisualisationDialog
        {
            get { return _stPrefix + _base.IVisualisationDialog; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IDialogManager"/>
        /// </summary>
        public string IDialogManager
        {
            get { return _stPrefix + _base.IDialogManager; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IDialogManagerSupportsCallingElement"/>
        /// </summary>
        public string IDialogManagerSupportsCallingElement
        {
            get { return _stPrefix + _base.IDialogManagerSupportsCallingElement; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IFrameManager"/>
        /// </summary>
        public string IFrameManager
        {
            get { return _stPrefix + _base.IFrameManager; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_InternCommandParameters"/>
        /// </summary>
        public string Visu_InternCommandParameters
        {
            get { return _stPrefix + _base.Visu_InternCommandParameters; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctInvalidateAll"/>
        /// </summary>
        public string Visu_FctInvalidateAll
        {
            get { return _stPrefix + _base.Visu_FctInvalidateAll; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctSetByteFlag"/>
        /// </summary>
        public string Visu_FctSetByteFlag
        {
            get { return _stPrefix + _base.Visu_FctSetByteFlag; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_InputFlags"/>
        /// </summary>
        public string Visu_InputFlags
        {
            get { return _stPrefix + _base.Visu_InputFlags; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_InternCommandManager"/>
        /// </summary>
        public string InternCommandManagerInst
        {
            get { return _stPrefix + _base.InternCommandManagerInst; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.GlobalVisuManagerInstanceItf"/>
        /// </summary>
        public string VisuManagerItf
        {
            get { return _stPrefix + _base.VisuManagerItf; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_StateFlags"/>
        /// </summary>
        public string Visu_StateFlags
        {
            get { return _stPrefix + _base.Visu_StateFlags; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_DialogResult"/>
        /// </summary>
        public string Visu_DialogResult
        {
            get { return _stPrefix + _base.Visu_DialogResult; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.EditBoxSuccess"/>
        /// </summary>
        public string EditBoxSuccess
        {
            get { return _stPrefix + _base.EditBoxSuccess; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctSetLrealEditBoxInputMax"/>
        /// </summary>
        public string Visu_FctSetLrealEditBoxInputMax
        {
            get { return _stPrefix + _base.Visu_FctSetLrealEditBoxInputMax; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctSetLrealEditBoxInputMin"/>
        /// </summary>
        public string Visu_FctSetLrealEditBoxInputMin
        {
            get { return _stPrefix + _base.Visu_FctSetLrealEditBoxInputMin; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.Visu_FctLogoutUser"/>
        /// </summary>
        public string Visu_FctLogoutUser
        {
            get { return _stPrefix + _base.Visu_FctLogoutUser; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VisuStructSimpleRectangle"/>
        /// </summary>
        public string VisuStructSimpleRectangle
        {
            get { return _stPrefix + _base.VisuStructSimpleRectangle; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VisuHandleInputEditboxOrDialog1"/>
        /// </summary>
        public string VisuHandleInputEditboxOrDialog1
        {
            get { return _stPrefix + _base.VisuHandleInputEditboxOrDialog1; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VisuHandleInputEditboxOrDialog2"/>
        /// </summary>
        public string VisuHandleInputEditboxOrDialog2
        {
            get { return _stPrefix + _base.VisuHandleInputEditboxOrDialog2; }
        }

        /// <summary>
        /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VisuHandleInputEditboxOrDialog4"/>
        /// </summary>
        public string VisuHandleInputEditboxOrDialog4
        {
            get { return _stPrefix + _base.VisuHandleInputEditboxOrDialog4; }
        }

        /// <summary>
        /// Compare the this instance to another object
        /// </summary>
        /// <param name="obj">the other object</param>
        /// <returns>true if the instances are equal</returns>
        public override bool Equals(object obj)
        {
            NamespacePrefixedLibraryIdentifiers other = obj as NamespacePrefixedLibraryIdentifiers;
            if (other == null)
            {
                return false;
            }

            // Prefixes are compared ordinally and ignore case. "VisuElems." and "visuelems." count
            // as the same set and do not trigger the change event.
            return String.Compare(_stPrefix, other._stPrefix, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>a hash code value</returns>
        public override int GetHashCode()
        {
            // Upper-casing keeps the hash consistent with the case-insensitive Equals, so equal
            // prefixes give equal hashes.
            return _stPrefix.ToUpperInvariant().GetHashCode();
        }

        // cache the base object that returns identifies without prefix
        private string _stPrefix, _stNamespace;
        /// <summary>
        /// This is the one source of the unprefixed names. The wrappers built in the constructor
        /// take their nested sets from it.
        /// </summary>
        private ILibraryIdentifiers _base = new PublishSymbolsLibraryIdentifiers();

        #region Input tag idents
        class InputTagIdentifiersImpl : ILibraryInputTagIdentifiers
        {
            private string _stPrefix;
            private ILibraryInputTagIdentifiers _base;

            /// <summary>
            /// Both arguments come from the outer constructor, which has already checked the
            /// prefix. Null is only asserted in debug builds.
            /// </summary>
            public InputTagIdentifiersImpl(string stPrefix, ILibraryInputTagIdentifiers baseImpl)
            {
                System.Diagnostics.Debug.Assert(stPrefix != null);
                System.Diagnostics.Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_EXECUTEAPPLICATION_CLIENT"/>
            /// </summary>
            public string ExecuteApplicationOnClient
            {
                get { return _stPrefix + _base.ExecuteApplicationOnClient; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_EXECUTEAPPLICATION_PLC"/>
            /// </summary>
            public string ExecuteApplicationOnPlc
            {
                get { return _stPrefix + _base.ExecuteApplicationOnPlc; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_SELECT_RECIPE_DEFINITION"/>
            /// </summary>
            public string SelectRecipeDefinition
            {
                get { return _stPrefix + _base.SelectRecipeDefinition; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_SELECT_RECIPE"/>
            /// </summary>
            public string SelectRecipe
            {
                get { return _stPrefix + _base.SelectRecipe; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_READ_RECIPE"/>
            /// </summary>
            public string ReadRecipe
            {
                get { return _stPrefix + _base.ReadRecipe; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_WRITE_RECIPE"/>
            /// </summary>
            public string WriteRecipe
            {
                get { return _stPrefix + _base.WriteRecipe; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_LOAD_RECIPE"/>
            /// </summary>
            public string LoadRecipe
            {
                get { return _stPrefix + _base.LoadRecipe; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_SAVE_RECIPE"/>
            /// </summary>
            public string SaveRecipe
            {
                get { return _stPrefix + _base.SaveRecipe; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_CREATE_RECIPE"/>
            /// </summary>
            public string CreateRecipe
            {
                get { return _stPrefix + _base.CreateRecipe; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.VISU_ITC_TAG_DELETE_RECIPE"/>
            /// </summary>
            public string DeleteRecipe
            {
                get { return _stPrefix + _base.DeleteRecipe; }
            }

            /// <summary>
            /// Return identifiers like <see cref="VISU_ITC_TAG_RECIPESAVEAS"/>
            /// </summary>
            public string SaveRecipeAs
            {
                get { return _stPrefix + _base.SaveRecipeAs; }
            }

            /// <summary>
            /// Return identifiers like <see cref="VISU_ITC_TAG_RECIPELOADFROM"/>
            /// </summary>
            public string LoadRecipeFrom
            {
                get { return _stPrefix + _base.LoadRecipeFrom; }
            }

            /// <summary>
            /// Return identifiers like <see cref="VISU_ITC_TAG_PRINTCOMMAND"/>
            /// </summary>
            public string Print
            {
                get { return _stPrefix + _base.Print; }
            }

            /// <summary>
            /// Return identifiers like <see cref="VISU_ITC_TAG_NAVIGATEURL"/>
            /// </summary>
            public string NavigateURL
            {
                get { return _stPrefix + _base.NavigateURL; }
            }
        }
        #endregion

        #region Version identifiers
        class VersionIdentifiersImpl : ILibraryVersionVariables
        {
            private string _stPrefix;
            private ILibraryVersionVariables _base;

            /// <summary>
            /// Same contract as the input tag wrapper. The prefix goes in front of every version
            /// constant name.
            /// </summary>
            public VersionIdentifiersImpl(string stPrefix, ILibraryVersionVariables baseImpl)
            {
                System.Diagnostics.Debug.Assert(stPrefix != null);
                System.Diagnostics.Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemBase_3_1_2_0"/>
            /// </summary>
            public string VisuElemBase_3_1_2_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_1_2_0; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemBase_3_1_3_0"/>
            /// </summary>
            public string VisuElemBase_3_1_3_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_1_3_0; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemBase_3_2_0_0"/>
            /// </summary>
            public string VisuElemBase_3_2_0_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_2_0_0; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemFct_3_0_2_1"/>
            /// </summary>
            public string VisuElemFct_3_0_2_1
            {
                get { return _stPrefix + _base.VisuElemFct_3_0_2_1; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVersVisuElemBase_3_3_0_20"/>
            /// </summary>
            public string VisuElemBase_3_3_0_20
            {
                get { return _stPrefix + _base.VisuElemBase_3_3_0_20; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVERS_VisuElemBase_3_5_4_0"/>
            /// </summary>
            public string VisuElemBase_3_5_4_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_5_4_0; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVERS_VisuElemBase_3_5_6_0"/>
            /// </summary>
            public string VisuElemBase_3_5_6_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_5_6_0; }
            }

            /// <summary>
            /// Return identifiers like <see cref="ElreViaConstants.Identifiers.IVERS_VisuElemBase_3_5_8_0"/>
            /// </summary>
            public string VisuElemBase_3_5_8_0
            {
                get { return _stPrefix + _base.VisuElemBase_3_5_8_0; }
            }

            public string VisuInputs_3_3_2_0
            {
                get { return _stPrefix + _base.VisuInputs_3_3_2_0; }
            }
        }
        #endregion

        public string Visu_FbComplexElementCallBase
        {
            get { return _stPrefix + _base.Visu_FbComplexElementCallBase; }
        }

        private ILibraryInterfaceIdentifiers _interfaceIdents;

        /// <summary>
        /// Return the names of the library's interfaces, prefixed
        /// </summary>
        public ILibraryInterfaceIdentifiers Interfaces
        {
            get { return _interfaceIdents ?? (_interfaceIdents = new InterfaceIdentifiersImpl(_stPrefix, _base.Interfaces)); }
        }

        public string Visu_FctGetVisuType
        {
            get { return _stPrefix + _base.Visu_FctGetVisuType; }
        }

        /// <summary>
        /// The standard function lives in no visualization library: no prefix
        /// </summary>
        public string StandardConcat
        {
            get { return _base.StandardConcat; }
        }

        public string Visu_FctActivateDataSourcesVar
        {
            get { return _stPrefix + _base.Visu_FctActivateDataSourcesVar; }
        }

        public string Visu_FctActivateDataServerVar
        {
            get { return _stPrefix + _base.Visu_FctActivateDataServerVar; }
        }

        public string Visu_FctGetMaximalElements
        {
            get { return _stPrefix + _base.Visu_FctGetMaximalElements; }
        }

        class InterfaceIdentifiersImpl : ILibraryInterfaceIdentifiers
        {
            private string _stPrefix;
            private ILibraryInterfaceIdentifiers _base;

            public InterfaceIdentifiersImpl(string stPrefix, ILibraryInterfaceIdentifiers baseImpl)
            {
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            public string IComplexElementCall
            {
                get { return _stPrefix + _base.IComplexElementCall; }
            }

            public string IVisualization
            {
                get { return _stPrefix + _base.IVisualization; }
            }

            public string IVisualElement
            {
                get { return _stPrefix + _base.IVisualElement; }
            }

            public string IVisualizationDialog
            {
                get { return _stPrefix + _base.IVisualizationDialog; }
            }
        }

        private ILibraryAlarmTableIdentifiers _alarmTableIdents;

        /// <summary>
        /// Return the names of the alarm library's identifiers, prefixed with the alarm library's namespace
        /// (the one the alarm table's generated code names its other alarm types with)
        /// </summary>
        public ILibraryAlarmTableIdentifiers AlarmTableIdentifiers
        {
            get { return _alarmTableIdents ?? (_alarmTableIdents = new AlarmTableIdentifiersImpl("VisuElemsAlarm.", _base.AlarmTableIdentifiers)); }
        }

        class AlarmTableIdentifiersImpl : ILibraryAlarmTableIdentifiers
        {
            private string _stPrefix;
            private ILibraryAlarmTableIdentifiers _base;

            public AlarmTableIdentifiersImpl(string stPrefix, ILibraryAlarmTableIdentifiers baseImpl)
            {
                _stPrefix = stPrefix;
                _base = baseImpl;
            }
            /// <summary>Not prefixed: the generated code names it with the alarm library's namespace itself</summary>
            public string Alarm
            {
                get { return _base.Alarm; }
            }

            public string IAlarmClass
            {
                get { return _stPrefix + _base.IAlarmClass; }
            }

            /// <summary>Not prefixed: the generated code names it with the alarm library's namespace itself</summary>
            public string IAlarmMetaObjectStub3
            {
                get { return _base.IAlarmMetaObjectStub3; }
            }

            public string IAlarmMetaObjectStub5
            {
                get { return _stPrefix + _base.IAlarmMetaObjectStub5; }
            }

            public string IGeneratedCodeCallback
            {
                get { return _stPrefix + _base.IGeneratedCodeCallback; }
            }

            public string ValueTypeBundle
            {
                get { return _stPrefix + _base.ValueTypeBundle; }
            }

            public string VisuFbAlarmMetaObjectStub
            {
                get { return _stPrefix + _base.VisuFbAlarmMetaObjectStub; }
            }

            public string VisuFbElemAlarmTabularElement
            {
                get { return _stPrefix + _base.VisuFbElemAlarmTabularElement; }
            }

            public string VisuFctGetAlarmStorageErrorCode
            {
                get { return _stPrefix + _base.VisuFctGetAlarmStorageErrorCode; }
            }

            public string VisuFctGetStringApproxMeasurer
            {
                get { return _stPrefix + _base.VisuFctGetStringApproxMeasurer; }
            }

            public string VisuFctSetFontInformation
            {
                get { return _stPrefix + _base.VisuFctSetFontInformation; }
            }

            public string VisuStructAlarmTableElementCallParam3
            {
                get { return _stPrefix + _base.VisuStructAlarmTableElementCallParam3; }
            }

            public string _ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_
            {
                get { return _stPrefix + _base._ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_; }
            }
        }

        private ILibraryElementInfoIdentifiers _elementInfoIdents;

        /// <summary>
        /// Return the names of the library's element info constants, prefixed
        /// </summary>
        public ILibraryElementInfoIdentifiers ElementInfoIdentifiers
        {
            get { return _elementInfoIdents ?? (_elementInfoIdents = new ElementInfoIdentifiersImpl(_stPrefix, _base.ElementInfoIdentifiers)); }
        }

        class ElementInfoIdentifiersImpl : ILibraryElementInfoIdentifiers
        {
            private string _stPrefix;
            private ILibraryElementInfoIdentifiers _base;

            public ElementInfoIdentifiersImpl(string stPrefix, ILibraryElementInfoIdentifiers baseImpl)
            {
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            public string ResultOk
            {
                get { return _stPrefix + _base.ResultOk; }
            }

            public string ResultServiceUnknown
            {
                get { return _stPrefix + _base.ResultServiceUnknown; }
            }

            public string ResultServiceParam
            {
                get { return _stPrefix + _base.ResultServiceParam; }
            }

            public string MaxSubElemCount
            {
                get { return _stPrefix + _base.MaxSubElemCount; }
            }

            public string SetFramePath
            {
                get { return _stPrefix + _base.SetFramePath; }
            }

            public string NestedEditElement
            {
                get { return _stPrefix + _base.NestedEditElement; }
            }

            public string SetDialogFlags
            {
                get { return _stPrefix + _base.SetDialogFlags; }
            }

            public string SetDialogInterfaceValues
            {
                get { return _stPrefix + _base.SetDialogInterfaceValues; }
            }

            public string IsDialogOpaque
            {
                get { return _stPrefix + _base.IsDialogOpaque; }
            }

            public string DialogStructDefaultInit
            {
                get { return _stPrefix + _base.DialogStructDefaultInit; }
            }

            public string GetDialogMemorySize
            {
                get { return _stPrefix + _base.GetDialogMemorySize; }
            }

            public string MouseDownHandlingInfo
            {
                get { return _stPrefix + _base.MouseDownHandlingInfo; }
            }

            public string DataSourcesConfiguration
            {
                get { return _stPrefix + _base.DataSourcesConfiguration; }
            }

            public string DataServerConfiguration
            {
                get { return _stPrefix + _base.DataServerConfiguration; }
            }

            public string VisuVisibility
            {
                get { return _stPrefix + _base.VisuVisibility; }
            }
        }

        public string VisuFbAnalyzeTextVars
        {
            get { return _stPrefix + _base.VisuFbAnalyzeTextVars; }
        }

        private ILibraryTableIdentifiers _tableIdents;

        /// <summary>
        /// Return the names of the table's identifiers, prefixed
        /// </summary>
        public ILibraryTableIdentifiers TableIdentifiers
        {
            get { return _tableIdents ?? (_tableIdents = new TableIdentifiersImpl(_stPrefix, _base.TableIdentifiers)); }
        }

        class TableIdentifiersImpl : ILibraryTableIdentifiers
        {
            private string _stPrefix;
            private ILibraryTableIdentifiers _base;

            public TableIdentifiersImpl(string stPrefix, ILibraryTableIdentifiers baseImpl)
            {
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            public string VisuFbElemTable
            {
                get { return _stPrefix + _base.VisuFbElemTable; }
            }

            public string VisuStructElementCallParam
            {
                get { return _stPrefix + _base.VisuStructElementCallParam; }
            }
        }
    }
}
