/*
 * Wraps a framework object created for every new instance and stored in BaseGvlObject, and
 * forwards nearly all object, text, search, language-model and extension members to it. Each
 * forwarding member casts BaseGvlObject to the interface it needs at the moment of the call, so
 * replacing that property later redirects every one of them. The wrapper itself stores only the
 * alias List, OwnerCrc and OwnerGuid. A direct cast fails with InvalidCastException at call time
 * if the held object lacks the interface a member asks for.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.GVLObject;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.ProjectSupport.LegacyObjects.ParameterAliasService
{
    [TypeGuid("{2AA00164-3573-4E6C-8040-56AD07CD8C29}")]
    [StorageVersion("1.0.18.0")]
    public class ParameterAliasCollection : GenericObject2, IParameterAliasCollection
    {
        /// <summary>
        /// The initializer asks the ComponentManager singleton for a new instance on every
        /// construction; since the property is also serialized with a public setter, a stored value
        /// can replace that instance after creation.
        /// </summary>
        [DefaultSerialization("BaseGvlObject")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.2.92.0")]
        public IGVLObject3 BaseGvlObject { get; set; } = ComponentManager.Singleton.CreateInstance<IGVLObject3>(ObjectGuids.Elrevia.GVLObject);

        /// <summary>
        /// These read-only forwards re-read the base object on every access and cache nothing.
        /// </summary>
        public bool CanRename => ((IObject)this.BaseGvlObject).CanRename;

        public IEmbeddedObject[] EmbeddedObjects => ((IObject)this.BaseGvlObject).EmbeddedObjects;

        /// <summary>
        /// FindAndReplace and GenericInterfaceExtensionProvider are plain casts of the base object;
        /// the search, replace, event and function methods below call through them instead of
        /// casting again.
        /// </summary>
        public IFindReplace2 FindAndReplace => (IFindReplace2)this.BaseGvlObject;

        public IGenericInterfaceExtensionProvider GenericInterfaceExtensionProvider => (IGenericInterfaceExtensionProvider)this.BaseGvlObject;

        public _3S.ElreVia.VarDeclObject.IVarDeclObject Interface => ((IGVLObject)this.BaseGvlObject).Interface;

        /// <summary>
        /// List has no initializer, so it stays null until something assigns it, and none of the
        /// forwarding members read it.
        /// </summary>
        [DefaultSerialization("List")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.2.92.0")]
        public List<IParameterAlias> List { get; set; }

        /// <summary>
        /// Both the getter and setter pass through, so the meta object lives on the base object and
        /// nothing is kept in the wrapper.
        /// </summary>
        public IMetaObject MetaObject { get => ((IObject)this.BaseGvlObject).MetaObject; set => ((IObject)this.BaseGvlObject).MetaObject = value; }

        public Guid Namespace => ((IObject)this.BaseGvlObject).Namespace;

        public INetVarProperties NetVarProperties { get => ((IGVLObject2)this.BaseGvlObject).NetVarProperties; set => ((IGVLObject2)this.BaseGvlObject).NetVarProperties = value; }

        public Guid[] ObjectsToUpdate => ((_3S.ElreVia.Core.LanguageModel.ILanguageModelProviderWithDependencies)this.BaseGvlObject).ObjectsToUpdate;

        /// <summary>
        /// OwnerCrc and OwnerGuid are kept on the wrapper itself, unlike the forwarded members, and
        /// are persisted with version 1.0.18.0.
        /// </summary>
        [DefaultSerialization("OwnerCrc")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public long OwnerCrc { get; set; }

        [DefaultSerialization("OwnerGuid")]
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.0.18.0")]
        public Guid OwnerGuid { get; set; }

        /// <summary>
        /// ParameterList reads and writes the flag through the IGVLObject3 cast, matching the
        /// declared type of BaseGvlObject.
        /// </summary>
        public bool ParameterList { get => ((IGVLObject3)this.BaseGvlObject).ParameterList; set => ((IGVLObject3)this.BaseGvlObject).ParameterList = value; }

        public IUniqueIdGenerator UniqueIdGenerator => ((IObject)this.BaseGvlObject).UniqueIdGenerator;

        public bool AcceptsChildObject(Type childObjectType)
        {
            return ((IObject)this.BaseGvlObject).AcceptsChildObject(childObjectType);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return ((IObject)this.BaseGvlObject).AcceptsParentObject(parentObject);
        }

        public void AddRange(IEnumerable<IParameterAlias> alias)
        {
        }

        /// <summary>
        /// Attach and detach go to the same extension provider, so a callback must be detached with
        /// the same event name it was attached under.
        /// </summary>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            this.GenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
        }

        public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
        {
            return this.GenericInterfaceExtensionProvider.CallFunction(stFunction, functionData);
        }

        public bool CheckName(string stName)
        {
            return ((IObject)this.BaseGvlObject).CheckName(stName);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return ((IObject)this.BaseGvlObject).CheckRelationships(parentObject, childObjects);
        }

        public bool ContainsOwner(Guid ownerGuid)
        {
            return false;
        }

        public INetVarProperties CreateNetVarProperties()
        {
            return ((IGVLObject2)this.BaseGvlObject).CreateNetVarProperties();
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            this.GenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
        }

        public IEnumerable<IParameterAlias> GetByOwner(Guid ownerGuid)
        {
            return null;
        }

        /// <summary>
        /// Position and length are passed by ref, so any values the base object writes into them
        /// return to the caller unchanged by this wrapper.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return ((IGVLObject)this.BaseGvlObject).GetContentString(ref nPosition, ref nLength, bWord);
        }

        public string GetLanguageModel()
        {
            return ((_3S.ElreVia.Core.LanguageModel.ILanguageModelProvider)this.BaseGvlObject).GetLanguageModel();
        }

        public string GetPositionText(long nPosition)
        {
            return ((IObject)this.BaseGvlObject).GetPositionText(nPosition);
        }

        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            return this.FindAndReplace.GetSearchableTextBlocks();
        }

        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            return this.FindAndReplace.GetSearchableTextBlocks(nPosition, nLength);
        }

        public void HandleRenamed()
        {
            ((IGVLObject)this.BaseGvlObject).HandleRenamed();
        }

        public bool IsFunctionAvailable(string stFunction)
        {
            return this.GenericInterfaceExtensionProvider.IsFunctionAvailable(stFunction);
        }

        public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
        {
            this.GenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
        }

        /// <summary>
        /// Replacement edits the base object's text through FindAndReplace and leaves List and the
        /// owner fields untouched.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            this.FindAndReplace.Replace(nPosition, nLength, stReplacement);
        }

        public bool RemoveByOwner(Guid ownerId)
        {
            return true;
        }

        /// <summary>
        /// This call goes straight through the IGVLObject3-typed property without a cast, so it
        /// works with whatever instance BaseGvlObject holds when called.
        /// </summary>
        public void UpdateFileLink()
        {
            BaseGvlObject.UpdateFileLink();
        }
    }
}
