/*
 * Creates PerformanceCacheManager objects for the project tree and decides where one may be
 * inserted. AcceptsParentObject repeats the manager's own device check and also allows at most one
 * manager below each application, found by searching beneath the application's meta object. The
 * remaining members supply fixed names and icons and empty wizard controls.
 */
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using System;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;
// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Device; (no type of it is in the repository; nothing of it is used)
using SystemInstance = _3S.ElreVia.Core.SystemInstances;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    [TypeGuid("{2B2D9EF1-3A8D-4EF9-A7F2-7FD1B5D869CC}"),
    StorageVersion("1.3.91.8")]
    class PerformanceCacheManagerFactory : IObjectFactory
    {

        #region IObjectFactory Member
        public IObject Create()
        {
            return new PerformanceCacheManager();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        /// <summary>
        /// Batch arguments are ignored, so the result is the same as from the parameterless Create.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return (Create());
        }
        
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Parents that are not an ICTApplication are refused at once, before any device
            // lookup.
            ICTApplication cTApplication = parentObject as ICTApplication;

            if (cTApplication != null)
            {
                IDeviceObject dev = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObject);

                if ((dev != null) && (DeviceHelper.IsMciGreaterThan1Point6(dev) || DeviceHelper.IsCTDevelopmentDevice(dev.DeviceIdentification)))
                {
                    //only one PerformanceCacheManager can be inserted in an application
                    IPerformanceCacheManager lp = ProjectHelper.FindObjectBelow<IPerformanceCacheManager>(parentObject.MetaObject);
                    // A second insert into the same application is refused because FindObjectBelow
                    // then finds the existing manager.
                    return (lp == null);
                }
            }
            return false;
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return "Performance Cache Manager"; }
        }

        public string Description
        {
            get { return "Performance Cache Manager"; }
        }

        public Icon SmallIcon
        {
            get { return Resources.PerformanceCache16.ToIcon(); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public System.Windows.Forms.Control WizardPage
        {
            // Each access builds a new empty control.
            get { return new Control(); }
        }

        public System.Windows.Forms.Control ObjectNameControl
        {
            // A new control whose text is the factory name, built on each access.
            get { return new Control(this.Name); }
        }

        public string ObjectBaseName
        {
            get { return "PerformanceCacheManager"; }
        }

        public Type ObjectType
        {
            // Matches the type that both Create overloads return.
            get { return typeof(global::FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache.PerformanceCacheManager); }
        }

        public System.Type[] EmbeddedObjectTypes
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
