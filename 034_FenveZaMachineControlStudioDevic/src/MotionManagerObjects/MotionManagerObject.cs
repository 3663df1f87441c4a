using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.MotionManagerObjects
{
    /// <summary>
    /// Hidden object under a device that stores the motion-manager name to int settings. The
    /// dictionary and id generator are deep-copied when the object is duplicated.
    /// </summary>
    [TypeGuid("{82499123-1F2C-46D2-BD6D-A41A622C7CCB}")]
    [StorageVersion("1.11.0.8")]
    public class MotionManagerObject : GenericObject2, IMotionManagerObject, IObject, IHiddenObject
    {
        [DefaultSerialization("MotionManagerValues")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.11.0.8")]
        private Dictionary<string, int> _motionManagerValues;
        public Dictionary<string, int> MotionManagerValues
        {
            get { return _motionManagerValues; }
        }
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("1.11.0.8")]
        IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// The dictionary has to exist before InitialiseDefaultValues, because initialisation skips
        /// silently when it is null.
        /// </summary>
        public MotionManagerObject()
            : base()
        {
            _motionManagerValues = new Dictionary<string, int>();

            InitialiseDefaultValues();
        }

        /// <summary>
        /// Initialise all Motion Manager objects to static default values.
        /// </summary>
        public void InitialiseDefaultValues()
        {
            InitialiseDefinedValues(MotionManagerHelper.DefaultValues);
        }



        /// <summary>
        /// Initialise all Motion Manager objects to provided values.
        /// </summary>
        /// <param name="definedMMValues">Mapping of Motion Manager objects NAMES to their provied value for initialising.</param>
        public void InitialiseDefinedValues(Dictionary<string, int> definedMMValues)
        {
            // Initialise MM object values from provided Name, Value pairs.
            if (MotionManagerValues != null)
            {
                // Clear the existing values.
                MotionManagerValues.Clear();

                // Add throws on a duplicate key. Keys are unique here because the source is itself
                // a dictionary and the target was just cleared. Passing a null map throws after
                // the clear, which leaves the settings empty.
                foreach (var mmValueInitPair in definedMMValues)
                {
                    _motionManagerValues.Add(mmValueInitPair.Key, mmValueInitPair.Value);
                }
            }
        }



        /// <summary>
        /// Set/update a persisted global value of the Motion Manager assocaited with the passed SEConfig parameter name.
        /// </summary>
        /// <param name="key">Key string.</param>
        /// <param name="value">Value to set Motion Manager Key to.</param>
        /// <param name="createNew">Create a new Key if it doesn't already exist. Defaults to False, so unless specified the Key must already exist to update it's value.</param>
        public void SetMotionManagerValue(string key, int value, bool createNew = false)
        {
            // Unknown keys are ignored unless createNew is true, so a mistyped key fails silently.
            // Equal values are not rewritten.
            if (MotionManagerValues != null)
            {
                if (MotionManagerValues.ContainsKey(key))
                {
                    var oldValue = MotionManagerValues[key];

                    if (Convert.ToInt32(value) != Convert.ToInt32(oldValue))
                        MotionManagerValues[key] = value;
                }
                else if (createNew)
                {
                    MotionManagerValues.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Retrieve persisted SEConfigs value of parameter given parameter name.
        /// </summary>
        public int? GetMotionManagerValue(string key)
        {
            // Returns null rather than throwing for a missing key or when there is no dictionary.
            if (MotionManagerValues?.ContainsKey(key) == true)
                return MotionManagerValues[key];
            else
                return null;
        }

        /// <summary>
        /// For example, "Max_Vel_Sys" becomes "MaxVelSys".
        /// </summary>
        private string GetMMObjNameFromMMParam(string motionManagerParamName)
        {
            // e.g. Remove underscores from name so we can get the SEConfig parameter name.
            return motionManagerParamName.Replace("_", "");
        }

        public IMetaObject MetaObject
        { get; set; }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public bool CanRename
        {
            get { return false; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Accepts only device types 45000 and 45003, and only while no motion-manager object
        /// already sits below that device, which keeps it to one per device.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject is IDeviceObject parentDeviceObject)
            {
                if (parentDeviceObject.DeviceIdentification.Type == 45000
                    || parentDeviceObject.DeviceIdentification.Type == 45003)
                {
                    // Only one Motion Manager object is allowed below a device.
                    if (ProjectHelper.FindObjectBelow<IMotionManagerObject>(parentObject.MetaObject.ObjectGuid) == null)
                        return true;
                }
            }
            return false;
        }

        public bool CheckName(string stName)
        {
            return true;
        }

        /// <summary>
        /// -1 rejects the parent and 0 accepts it. Child objects are never checked because none are
        /// accepted.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!AcceptsParentObject(parentObject) && !IsSelfBelow(parentObject))
                return -1;
            return 0;
        }

        private bool IsSelfBelow(IObject parentObject)
        {
            if (MetaObject == null || !(parentObject is IDeviceObject parentDeviceObject)
                || (parentDeviceObject.DeviceIdentification.Type != 45000
                    && parentDeviceObject.DeviceIdentification.Type != 45003))
                return false;
            var existing = ProjectHelper.FindObjectBelow<IMotionManagerObject>(parentObject.MetaObject.ObjectGuid) as IObject;
            return existing?.MetaObject != null && existing.MetaObject.ObjectGuid == MetaObject.ObjectGuid;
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

        /// <summary>
        /// Exposes the default generator explicitly through the interface and adds no behaviour of
        /// its own.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            void IUniqueIdGenerator.Reset()
            {
                base.Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return base.GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                base.Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return base.IsUsed(nId);
            }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                base.RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }
        }
    }
}
