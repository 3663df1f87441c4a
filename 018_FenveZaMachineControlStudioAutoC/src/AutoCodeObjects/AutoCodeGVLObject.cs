/*
 * Wraps a standard GVL object, created through the component manager, so that it can sit only
 * inside an auto-code folder and carry its own hidden flag. Almost every member forwards to the
 * wrapped instance. The exceptions are the parent and child rules, which admit only an
 * IAutoCodeFolderObject as parent and no children at all. GetLanguageModel also differs: it stamps
 * the enclosing PLC logic and application IDs onto the wrapped object's language model when that
 * model lacks them. The folder adorner reads IsHidden to decide whether the containing folder is
 * shown.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.PlcLogicObject;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
    [StorageVersion("1.7.94.10")]
    [TypeGuid("{E78386CF-AF0A-46B3-A90D-90F5563E3228}")]
    public class AutoCodeGVLObject : GenericObject2, IGVLObject, IAutoCodeObject
    {
        /// <summary>
        /// The wrapped GVL is serialized and deep-copied as part of this object, so the
        /// declarations it holds are saved and duplicated with the wrapper.
        /// </summary>
        [DefaultSerialization("BaseGVLObject")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.7.94.10")]
        IGVLObject _gvlObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCodeGVLObject"/> class.
        /// The 'necessary' constructor for serialization and de-serialization.
        /// </summary>
        public AutoCodeGVLObject()
        {
            // Both constructors pass through here, so neither leaves _gvlObject unset.
            _gvlObject = ComponentManager.Singleton.CreateInstance<IGVLObject>(
                ObjectGuids.Elrevia.GVLObject);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the wrapped GVL exists before the
        /// hidden flag is set.
        /// </summary>
        public AutoCodeGVLObject(bool isHidden)
            : this()
        {
            IsHidden = isHidden;
        }

        #region IGVLObject Members

        public bool CanRename
        {
            get { return _gvlObject.CanRename; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return _gvlObject.EmbeddedObjects; }
        }

        public _3S.ElreVia.VarDeclObject.IVarDeclObject Interface
        {
            get { return _gvlObject.Interface; }
        }

        /// <summary>
        /// Serialized under its own key on the wrapper rather than inside the wrapped GVL, so the
        /// flag is saved and loaded with this object.
        /// </summary>
        [DefaultSerialization("IsHidden")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.8.0.3")]
        public bool IsHidden { get; set; }

        /// <summary>
        /// The setter hands the meta object to the wrapped GVL. GetLanguageModel then searches for
        /// the enclosing PLC logic and application objects starting from that meta object.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _gvlObject.MetaObject; }
            set { _gvlObject.MetaObject = value; }
        }

        public System.Guid Namespace
        {
            get { return _gvlObject.Namespace; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _gvlObject.UniqueIdGenerator; }
        }

        #endregion IGVLObject Members

        #region IGenericObject2 Members

        /// <summary>
        /// Nothing may be placed beneath this object.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is IAutoCodeFolderObject;
        }

        public bool CheckName(string name)
        {
            return _gvlObject.CheckName(name);
        }

        /// <summary>
        /// Only the parent is checked. The result is -1 when the parent is not an auto-code folder
        /// and 0 otherwise, whatever childObjects holds.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!AcceptsParentObject(parentObject))
            {
                return -1;
            }

            return 0;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return _gvlObject.GetContentString(ref nPosition, ref nLength, bWord);
        }

        public string GetLanguageModel()
        {
            string origLangModel = _gvlObject.GetLanguageModel();

            // Check if the language model already contains the PLC LOGIC ID
            if (!origLangModel.Contains("plclogic-id="))
            {
                // Add the PLC LOGIC ID
                Guid? plcLogicId = ProjectHelper.FindObjectAbove<IPlcLogicObject>(MetaObject)?.MetaObject.ObjectGuid;

                // The attribute is inserted only when a PLC logic object is found above this one
                // and its GUID is not empty. Otherwise the model keeps no plclogic-id.
                if (plcLogicId.HasValue && plcLogicId != Guid.Empty)
                {
                    // Replace rewrites every occurrence of the opening tag. For example,
                    // "<language-model name=..." becomes "<language-model
                    // plclogic-id=\"<hyphenated GUID>\" name=...".
                    origLangModel = origLangModel.Replace("<language-model",
                        $"<language-model plclogic-id=\"{plcLogicId.Value:D}\"");
                }
            }

            // Check if the language model already contains the APPLICATION ID
            if (!origLangModel.Contains("application-id="))
            {
                // Add the APPLICATION ID
                Guid? applicationId = ProjectHelper.FindObjectAbove<_3S.ElreVia.ApplicationObject.IApplicationObject>(MetaObject)?.ApplicationGuid;

                if (applicationId.HasValue && applicationId != Guid.Empty)
                {
                    // Each attribute is inserted directly after the tag name. When both are added,
                    // application-id therefore ends up before plclogic-id.
                    origLangModel = origLangModel.Replace("<language-model",
                        $"<language-model application-id=\"{applicationId.Value:D}\"");
                }
            }

            return origLangModel;
        }

        public string GetPositionText(long nPosition)
        {
            return _gvlObject.GetPositionText(nPosition);
        }

        public void HandleRenamed()
        {
            _gvlObject.HandleRenamed();
        }

        #endregion IGenericObject2 Members
        #region ISupportRefactoring Members

        public bool Perform(_3S.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, _3S.ElreVia.Refactoring.ICrossRefCollection crossReferences)
        {
            // Refactoring requests are handed to the wrapped GVL through its ISupportRefactoring
            // interface, as is the Supports query below.
            return (_gvlObject as _3S.ElreVia.Refactoring.ISupportRefactoring).Perform(refactoringEvent, crossReferences);
        }

        public bool Supports(Type operation)
        {
            return (_gvlObject as _3S.ElreVia.Refactoring.ISupportRefactoring).Supports(operation);
        }

        #endregion ISupportRefactoring Members
    }
}
