/*
 * Base for device categories that supplies defaults: category -1, no description, no parent
 * category (empty GUID), and a large icon that is the same as the small one.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories
{
    using System;
    using System.Drawing;
    using _3S.ElreVia.DeviceObject;

    public abstract class DeviceCategoryBase : IDeviceCategory
    {
        public abstract string Name { get; }

        public virtual int Category => -1;

        public virtual string Description => null;

        public virtual Icon LargeIcon => SmallIcon;

        public abstract Icon SmallIcon { get; }

        public virtual Guid ParentDeviceCategory => Guid.Empty;
    }
}
