/*
 * Root project object for the network: it may only sit at the top of the project tree, accepts
 * sections as children and cannot be renamed. It carries its own unique id generator and a
 * Description that raises property change notification. LinkNetworkFactory creates it.
 */
using System;
using Microsoft.Win32;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using FenveZa.OfflineCyclicData.Sections;
using FenveZa.ElreVia.Plugins.Common.Generic;

namespace FenveZa.OfflineCyclicData.Networks
{
    [TypeGuid("{B9E6CFE2-B74F-4408-A243-EAD2F5A6DFBD}")]
	[StorageVersion("1.3.90.4")]
    public class LinkNetwork : CTGenericObject2, ILinkNetwork
    {
        string _description;
        public LinkNetwork() : base()
        {
        }

        /// <summary>
        /// Any type implementing ISection is accepted as a child.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return typeof(ISection).IsAssignableFrom(childObjectType);
        }
        public bool AcceptsParentObject(IObject parentObject)
        {
            // A null parent is required, so a network can only be placed at top level.
            return parentObject == null;
        }
        public bool CanRename { get { return false; } }
        public bool CheckName(string stName)
        {
            return true;
        }

        /// <summary>
        /// Returns -1 when the parent is rejected and 0 otherwise; the child objects are not
        /// examined.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (AcceptsParentObject(parentObject) == false)
                return -1;
            
            return 0;
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        public void HandleRenamed()
        {

        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Each explicit IUniqueIdGenerator member forwards to the same-named
        /// DefaultUniqueIdGenerator member.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            void IUniqueIdGenerator.Reset()
            {
                this.Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return this.GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                this.Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return this.IsUsed(nId);
            }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                this.RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return this.StoreToString();
            }
        }

        [DefaultDuplication(DuplicationMethod.Clone)]
		[StorageVersion("1.3.90.4")]
        private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("Description")]
        public string Description {
            get
            {
                return _description;
            }
            set
            {
                // Assigning the current value returns early, so PropertyChanged fires only on a
                // real change.
                if (value == _description)
                    return;
                _description = value;
                OnPropertyChanged("Description");
            }
        }


    }
}
