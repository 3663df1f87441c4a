/*
 * Describes how the motion manager object is offered and built in a project. It gives a fixed
 * display name and base name, and it has no icons, wizard page, name control or embedded types. It
 * accepts only device parents whose DeviceIdentification.Type is 45000 or 45003. Unlike the
 * object's own AcceptsParentObject, this check does not look for a motion manager that already
 * exists below the parent. Create returns a new object that the constructor has already filled
 * with default values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.MotionManagerObjects
{
    [TypeGuid("{ACF53AAB-5D84-4D06-8798-215341388F61}")]
    [StorageVersion("1.11.0.8")]
    class MotionManagerObjectFactory : IObjectFactory
    {
        public Guid Namespace
        {
            get { return Guid.Empty; }
        }
        public string Name
        {
            get { return "PLCopen Axis Motion Manager"; }
        }
        public string Description
        {
            get { return string.Empty; }
        }


        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }
        public Control WizardPage
        {
            get { return null; }
        }
        public Control ObjectNameControl
        {
            get { return null; }
        }
        public string ObjectBaseName
        {
            get { return "MotionManagerObject"; }
        }
        public Type ObjectType
        {
            get { return typeof(MotionManagerObjects.MotionManagerObject); }
        }
        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }
        public bool AcceptsParentObject(IObject parentObject)
        {
            // The pattern match fails for null and for parents that are not devices, and both fall
            // through to false.
            if (parentObject is IDeviceObject parentDeviceObject)
            {
                // Wrapped in if to account for null value.
                return parentDeviceObject.DeviceIdentification.Type == 45000
                    || parentDeviceObject.DeviceIdentification.Type == 45003;
            }
            return false;
        }
        public IObject Create()
        {
            // The MotionManagerObject constructor clears and fills its value table from the
            // default set, so the new object is ready to use.
            return new MotionManagerObjects.MotionManagerObject();
        }
        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored, so batch creation gives the same object as interactive
            // creation.
            return Create();
        }
        /// <summary>
        /// Nothing needs to run after the object is added to the project.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }
    }
}
