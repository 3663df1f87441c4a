/*
 * Wraps a GVL object created by the host and forwards nearly every interface member to it, so the
 * project sees an ordinary global variable list that this class can fill with menu parameters. The
 * constructor creates the GVL and seeds it with an empty VAR_GLOBAL block. AddParameter builds one
 * attributed declaration per call and inserts it before END_VAR in the as-to-modify copy, then
 * hands that copy back to the object manager. That copy is found through the project handle
 * captured at construction and ObjectGuid, so SetObjectGuid must run before AddParameter or
 * ClearGVL can reach the stored object. ClearGVL restores the seed text.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.VarDeclObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using System;
using System.Xml;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    [StorageVersion("1.0.0.0")]
    [TypeGuid("{B959E2CF-773B-4CAF-85D0-42343C72008B}")]
    public class CustomMenuGVLObject2 : GenericObject2, IGVLObject3, ILanguageModelProvider, IFindReplace2, ILanguageModelProviderWithDependencies, IGenericInterfaceExtensionProvider, IHiddenObject
    {
        /// <summary>
        /// This object will be 'hiding' a GVL object and forwarding the calls to it
        /// </summary>
        [StorageVersion("1.0.0.0")]
        [DefaultSerialization("BaseGVLObject")]
        [DefaultDuplication(DuplicationMethod.Child)]
        private IObject _gvl;
        /// <summary>
        /// Declaration object of the GVL being edited; the constructor, AddParameter and ClearGVL
        /// each reassign it to the Interface of the GVL they are working on.
        /// </summary>
        private ITextVarDeclObject _decl;
        /// <summary>
        /// Cached as-to-modify meta object filled by GetObjectToModify; AddParameter and ClearGVL
        /// pass this same instance to SetObject after editing the text.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// Access the member of the same type, so that we get around the issue of not being
        /// able to case a generic IObject as an instance of ILanguageModelProvider for example.
        /// </summary>
        private ILanguageModelProvider LanguageModelProvider => (ILanguageModelProvider)_gvl;
        /// <summary>
        /// Like the property above, each of these casts _gvl again on every access, so a wrapped
        /// object lacking that interface throws InvalidCastException only when the matching member
        /// is used.
        /// </summary>
        private IGVLObject2 GvlObject2 => (IGVLObject2)_gvl;
        private IGVLObject3 GvlObject3 => (IGVLObject3)_gvl;
        private IFindReplace2 FindAndReplace => (IFindReplace2)_gvl;
        private IGenericInterfaceExtensionProvider GenericInterfaceExtensionProvider => (IGenericInterfaceExtensionProvider)_gvl;

        /// <summary>
        /// Key used with _projectHandle to look up the stored object; it is only changed through
        /// SetObjectGuid.
        /// </summary>
        public Guid ObjectGuid { get; private set; }
        internal int MenuNumber { get; set; }
        /// <summary>
        /// Captured once, so later lookups keep using the project that was primary when this
        /// instance was built.
        /// </summary>
        private readonly int _projectHandle;

        /// <summary>
        /// Chains to the parameterless constructor first, so the wrapped GVL already exists when
        /// MenuNumber is assigned.
        /// </summary>
        public CustomMenuGVLObject2(int menuNumber) : this()
        {
            MenuNumber = menuNumber;
        }

        public CustomMenuGVLObject2()
        {
            // Requires an open primary project at construction time.
            _projectHandle =
                SystemInstances.Engine.Projects.PrimaryProject.Handle;

            this._gvl = ComponentManager.Singleton
                .CreateInstance<IObject>(
                    ObjectGuids.Elrevia.GVLObject);
            // The GVL is reached through IGVLObject3 because its Interface property exposes the
            // text declaration that the code edits.
            IGVLObject3 gvlObject3 = (IGVLObject3)_gvl;
            _decl = (ITextVarDeclObject)gvlObject3.Interface;
            // AddParameter depends on this text containing END_VAR; the same seed is written again
            // by ClearGVL.
            _decl.TextDocument.Text = "{attribute 'qualified_only'}\nVAR_GLOBAL\nEND_VAR";
            this._gvl = gvlObject3;

            if (_gvl == null)
                throw new InvalidOperationException("Failed to create a GVL object to encapsulate");
        }

        /// <summary>
        /// Appends one declaration for the parameter; bLreal forces the LREAL type and suppresses
        /// the raw-value naming and precision comment.
        /// </summary>
        internal void AddParameter(CustomParameter parameter, CustomMenu menu, int slotNumber, bool bLreal, CTProgramImageType programImageType)
        {
            int menuNumberToUse = 0;
            int slotNumberToUse = 0;

            // Slot menus always address their own menu number; other menus use it too unless the
            // image type is DurApp, which substitutes a fixed value.
            if (menu.MenuType == CustomMenuType.Slot)
            {
                menuNumberToUse = menu.MenuNumber;
            }
            else
            {
                if (programImageType == CTProgramImageType.DurApp)
                {
                    menuNumberToUse = 0x04000000;
                }
                else
                {
                    menuNumberToUse = menu.MenuNumber;
                }
            }

            // Only ControlWord images address slot 0; every other image type uses 255.
            if (programImageType == CTProgramImageType.ControlWord)
            {
                slotNumberToUse = 0;
            }
            else
            {
                slotNumberToUse = 255;
            }

            // Precondition: the stored object must be obtainable as to-modify via ObjectGuid; a
            // null result here ends in an exception on the next line.
            IGVLObject3 gvlObject3 = (IGVLObject3)GetGVLObjectToModify();
            _decl = (ITextVarDeclObject)gvlObject3.Interface;
            string gvlContent = _decl.TextDocument.Text;

            // Get the index of the end of the GVL
            int index = gvlContent.IndexOf("END_VAR");
            // Without END_VAR nothing is inserted and nothing is saved.
            if (index > -1)
            {
                // Build the declaration text
                string declarationText = "\n";
                // Header comment listing the drive modes flagged on the menu, followed by the
                // tooltip.
                declarationText += "// Parameter Number " + parameter.ParameterNumber + ". Mode(s) ";

                if (menu.OpenLoop)
                {
                    declarationText += " OpenLoop ";
                }

                if (menu.RFC_A)
                {
                    declarationText += " RFC-A ";
                }

                if (menu.RFC_S)
                {
                    declarationText += " RFC-S ";
                }

                if (menu.Regen)
                {
                    declarationText += " Regen ";
                }

                declarationText += ".\n// " + parameter.Tooltip + " \n";

                if (parameter.DecimalPlaces > 0 && !bLreal)
                {
                    declarationText += "// Precision is " + parameter.DecimalPlaces + " decimal place(s).\n";
                }

                // With decimal places and no LREAL, the variable keeps the parameter's integer
                // type and is named with a _Raw suffix to show it holds the unscaled value.
                string rawName = parameter.ParameterName;

                // If the number needs decimal places then the variable holds the raw value
                if (parameter.DecimalPlaces > 0 && !bLreal)
                {
                    rawName += "_Raw";
                }

                // DataTypeStrings is indexed by the numeric value of the DataType enum, so the
                // string order must match the enum order.
                string[] stEnumNames = CustomParameter.DataTypeStrings as string[];
                // Add the read access attribute
                declarationText += "{attribute 'get_access' := 'ReadUserParameter";
                string dataType = bLreal ? "LREAL" : stEnumNames[(int)parameter.DataType];
                declarationText += dataType + "(" + slotNumberToUse.ToString() + ",";
                // Menu numbers are padded to two digits and parameter numbers to three; e.g. slot
                // 255, menu 5, parameter 7 gives "(255,05,007)", and menu 18, parameter 42 gives
                // "(255,18,042)".
                if (menuNumberToUse < 10)
                {
                    declarationText += "0";
                }
                declarationText += menuNumberToUse + ",";
                if (parameter.ParameterNumber < 10)
                {
                    declarationText += "00";
                }
                else if (parameter.ParameterNumber < 100)
                {
                    declarationText += "0";
                }
                declarationText += parameter.ParameterNumber + ")'}\n";

                // Add the write access attribute
                declarationText += "{attribute 'set_access' := 'WriteUserParameter";
                // Recomputed to the same value as above; the monitoring attribute and the
                // declaration both reuse this result.
                dataType = bLreal ? "LREAL" : stEnumNames[(int)parameter.DataType];
                declarationText += dataType + "(" + slotNumberToUse.ToString() + ",";
                if (menuNumberToUse < 10)
                {
                    declarationText += "0";
                }
                declarationText += menuNumberToUse + ",";
                if (parameter.ParameterNumber < 10)
                {
                    declarationText += "00";
                }
                else if (parameter.ParameterNumber < 100)
                {
                    declarationText += "0";
                }
                // The write accessor receives the same address plus the variable name as its last
                // argument.
                declarationText += parameter.ParameterNumber + "," + rawName + ")'}\n";

                // Add the instead of attribute
                declarationText += "{attribute 'monitoring_instead' := 'ReadUserParameter";
                // Monitoring reads through the same typed read function as get_access.
                declarationText += dataType + "(" + slotNumberToUse.ToString() + ",";
                if (menuNumberToUse < 10)
                {
                    declarationText += "0";
                }
                declarationText += menuNumberToUse + ",";
                if (parameter.ParameterNumber < 10)
                {
                    declarationText += "00";
                }
                else if (parameter.ParameterNumber < 100)
                {
                    declarationText += "0";
                }
                declarationText += parameter.ParameterNumber + ")'}\n";

                // Get bit access
                declarationText += "{attribute 'get_bitaccess' := 'ReadUserParameterBit";
                // Bit accessors carry no type suffix; BITNR is written literally as an argument
                // name.
                declarationText += "(" + slotNumberToUse + ",";
                if (menuNumberToUse < 10)
                {
                    declarationText += "0";
                }
                declarationText += menuNumberToUse + ",";
                if (parameter.ParameterNumber < 10)
                {
                    declarationText += "00";
                }
                else if (parameter.ParameterNumber < 100)
                {
                    declarationText += "0";
                }
                declarationText += parameter.ParameterNumber + ",BITNR)'}\n";

                // Set bit access
                declarationText += "{attribute 'set_bitaccess' := 'WriteUserParameterBit";
                declarationText += "(" + slotNumberToUse + ",";
                if (menuNumberToUse < 10)
                {
                    declarationText += "0";
                }
                declarationText += menuNumberToUse + ",";
                if (parameter.ParameterNumber < 10)
                {
                    declarationText += "00";
                }
                else if (parameter.ParameterNumber < 100)
                {
                    declarationText += "0";
                }
                declarationText += parameter.ParameterNumber + ",BITNR," + rawName + ")'}\n";

                // Add the declaration
                declarationText += rawName + " : ";
                declarationText += dataType;
                declarationText += ";\n";

                // Add the text into the document
                gvlContent = gvlContent.Insert(index, declarationText);

                _decl.TextDocument.Text = gvlContent;
                // Passes back the cached meta object that GetGVLObjectToModify filled, so the
                // edited text is written to the stored object.
                SystemInstances.ObjectMgr.SetObject(_metaObject, true, null);
            }
        }

        /// <summary>
        /// Must be called before any edit so GetObjectToModify can locate the stored object.
        /// </summary>
        internal void SetObjectGuid(Guid objectGuid)
        {
            this.ObjectGuid = objectGuid;
        }

        /// <summary>
        /// Get the underlying GVL object as to modify
        /// </summary>
        /// <returns>The as-to-modify version of the underlying GVL</returns>
        internal IGVLObject GetGVLObjectToModify()
        {
            // Returns null unless the meta object is currently open for modification.
            IMetaObject metaObject = GetObjectToModify();
            if (metaObject != null && metaObject.IsToModify)
            {
                return (IGVLObject)metaObject.Object;
            }
            return null;
        }

        internal IMetaObject GetObjectToModify()
        {
            try
            {
                // Reuses the cached meta object while it is still to-modify, avoiding a repeated
                // lookup.
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    return _metaObject;
                }
                else
                {
                    _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(_projectHandle, this.ObjectGuid);
                }
            }
            catch
            {
                // Any failure of the lookup is swallowed and reported as null, which callers treat
                // as nothing to edit.
                _metaObject = null;
            }
            return _metaObject;
        }

        internal void ClearGVL()
        {
            // Does nothing when no to-modify copy is available.
            IGVLObject3 gvlObject3 = (IGVLObject3)GetGVLObjectToModify();
            if (gvlObject3 != null)
            {
                _decl = (ITextVarDeclObject)gvlObject3.Interface;
                // Same seed text as the constructor, which drops every parameter declaration added
                // so far.
                _decl.TextDocument.Text = "{attribute 'qualified_only'}\nVAR_GLOBAL\nEND_VAR";
                this._gvl = gvlObject3;
                SystemInstances.ObjectMgr.SetObject(_metaObject, true, null);
            }
        }

        #region IGVLObject Members

        /// <summary>
        /// Each IObject member below forwards unchanged to the wrapped GVL, so naming, renaming and
        /// parent or child rules are those of the host GVL type.
        /// </summary>
        public bool CheckName(string stName)
        {
            return _gvl.CheckName(stName);
        }

        public void HandleRenamed()
        {
            _gvl.HandleRenamed();
        }

        public string GetPositionText(long nPosition)
        {
            return _gvl.GetPositionText(nPosition);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return _gvl.GetContentString(ref nPosition, ref nLength, bWord);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return _gvl.AcceptsParentObject(parentObject);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return _gvl.AcceptsChildObject(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return _gvl.CheckRelationships(parentObject, childObjects);
        }

        /// <summary>
        /// Reads and writes the wrapped GVL's meta object, which is separate from the _metaObject
        /// field used for editing.
        /// </summary>
        public IMetaObject MetaObject
        {
            get
            {
                return _gvl.MetaObject;
            }
            set
            {
                _gvl.MetaObject = value;
            }
        }

        public Guid Namespace
        {
            get
            {
                return _gvl.Namespace;
            }
        }

        public bool CanRename
        {
            get
            {
                return _gvl.CanRename;
            }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return _gvl.EmbeddedObjects; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return _gvl.UniqueIdGenerator;
            }
        }

        #endregion

        #region ILanguageModelProvider Members

        /// <summary>
        /// The language model is the wrapped GVL's own, so it reflects whatever declarations
        /// AddParameter has written.
        /// </summary>
        public string GetLanguageModel()
        {
            return LanguageModelProvider.GetLanguageModel();
        }

        #endregion

        #region IGVLObject2 Members

        public IVarDeclObject Interface
        {
            get
            {
                // Cast on every access, so this returns the current wrapped GVL's declaration
                // object.
                return ((IGVLObject)_gvl).Interface;
            }
        }

        public INetVarProperties CreateNetVarProperties()
        {
            return GvlObject2.CreateNetVarProperties();
        }

        public INetVarProperties NetVarProperties
        {
            get
            {
                return GvlObject2.NetVarProperties;
            }
            set
            {
                GvlObject2.NetVarProperties = value;
            }
        }

        #endregion

        #region IGVLObject3 Members

        public void UpdateFileLink()
        {
            GvlObject3.UpdateFileLink();
        }

        public bool ParameterList
        {
            get
            {
                return GvlObject3.ParameterList;
            }
            set
            {
                GvlObject3.ParameterList = value;
            }
        }

        #endregion

        #region IFindReplace2 Members

        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // Casting to IFindReplace selects the parameterless overloads, while the ranged
            // overload below uses IFindReplace2 directly.
            return ((IFindReplace)FindAndReplace).GetSearchableTextBlocks();
        }

        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            ((IFindReplace)FindAndReplace).Replace(nPosition, nLength, stReplacement);
        }

        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            return FindAndReplace.GetSearchableTextBlocks(nPosition, nLength);
        }

        #endregion

        #region ILanguageModelProviderWithDependencies Members

        public Guid[] ObjectsToUpdate
        {
            // Dependencies reported are those of the wrapped GVL.
            get { return ((ILanguageModelProviderWithDependencies)_gvl).ObjectsToUpdate; }
        }

        #endregion

        #region IGenericInterfaceExtensionProvider Members

        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            // Events and extension functions are all routed to the wrapped GVL, so callbacks
            // attach to it rather than to this wrapper.
            GenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            GenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            GenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
        }

        public bool IsFunctionAvailable(string stFunction)
        {
            return GenericInterfaceExtensionProvider.IsFunctionAvailable(stFunction);
        }

        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            return GenericInterfaceExtensionProvider.CallFunction(stFunction, functionData);
        }

        #endregion
    }
}
