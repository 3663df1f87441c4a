/*
 * Wraps a standard POU object, created through the component manager, and forwards almost every
 * member to it. This lets the POU be placed only under an auto-code folder and carry a serialized
 * hidden flag that the folder adorner reads. Unlike the GVL wrapper, it returns the wrapped
 * object's language model unchanged.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.POUObject;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
    [StorageVersion("1.7.94.0")]
    [TypeGuid("{B0196354-29A4-4DCA-9E6E-BB0A2294B770}")]

    public class AutoCodePOUObject : GenericObject2, IPOUObject, IAutoCodeObject
    {
        /// <summary>
        /// The wrapped POU is serialized and deep-copied with the wrapper, so its declaration and
        /// implementation are saved alongside IsHidden.
        /// </summary>
        [DefaultSerialization("BasePOUObject")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.7.94.10")]
        IPOUObject _pouObject;

        public AutoCodePOUObject()
        {
            _pouObject = ComponentManager.Singleton.CreateInstance<IPOUObject>(ObjectGuids.Elrevia.POUObject);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the wrapped POU exists before the
        /// hidden flag is set.
        /// </summary>
        public AutoCodePOUObject(bool isHidden)
            : this()
        {
            IsHidden = isHidden;
        }

        #region IPOUObject Members

        public bool CanRename
        {
            get { return _pouObject.CanRename; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return _pouObject.EmbeddedObjects; }
        }

        /// <summary>
        /// Reads and writes go straight to the wrapped POU. This wrapper keeps no copy of the
        /// implementation.
        /// </summary>
        public _3S.ElreVia.ImplementationObject.IImplementationObject Implementation
        {
            get
            {
                return _pouObject.Implementation;
            }
            set
            {
                _pouObject.Implementation = value;
            }
        }

        public _3S.ElreVia.VarDeclObject.IVarDeclObject Interface
        {
            get { return _pouObject.Interface; }
        }

        /// <summary>
        /// Stored under its own serialization key on the wrapper, separate from the wrapped POU's
        /// data.
        /// </summary>
        [DefaultSerialization("IsHidden")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.8.0.3")]
        public bool IsHidden { get; set; }

        public POULevel Level
        {
            get
            {
                return _pouObject.Level;
            }
            set
            {
                _pouObject.Level = value;
            }
        }

        /// <summary>
        /// The setter passes the meta object to the wrapped POU, which keeps the only copy.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _pouObject.MetaObject; }
            set { _pouObject.MetaObject = value; }
        }

        public System.Guid Namespace
        {
            get { return _pouObject.Namespace; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _pouObject.UniqueIdGenerator; }
        }

        #endregion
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
            return _pouObject.CheckName(name);
        }

        /// <summary>
        /// Only the parent is validated. The result is -1 when the parent is not an auto-code
        /// folder and 0 otherwise, with childObjects ignored.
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
            return _pouObject.GetContentString(ref nPosition, ref nLength, bWord);
        }

        /// <summary>
        /// Unlike AutoCodeGVLObject, this adds no PLC logic or application ID to the model.
        /// </summary>
        public string GetLanguageModel()
        {
            return _pouObject.GetLanguageModel();
        }

        public string GetPositionText(long nPosition)
        {
            return _pouObject.GetPositionText(nPosition);
        }

        public void HandleRenamed()
        {
            _pouObject.HandleRenamed();
        }

        #endregion IGenericObject2
        #region ISupportRefactoring Members

        /// <summary>
        /// Refactoring is delegated to the wrapped POU through its ISupportRefactoring interface.
        /// </summary>
        public bool Perform(_3S.ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, _3S.ElreVia.Refactoring.ICrossRefCollection crossReferences)
        {
            return (_pouObject as _3S.ElreVia.Refactoring.ISupportRefactoring).Perform(refactoringEvent, crossReferences);
        }

        public bool Supports(Type operation)
        {
            return (_pouObject as _3S.ElreVia.Refactoring.ISupportRefactoring).Supports(operation);
        }

        #endregion ISupportRefactoring Members
    }
}
