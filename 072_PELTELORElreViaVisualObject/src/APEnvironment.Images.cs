using System;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The host's services of the download's images and fonts.</summary>
    internal static partial class APEnvironment
    {
        /// <summary>The host's knowledge of the image pools' SVG files.</summary>
        public static ISVGFileInfoCache SVGFileInfoCache => s_bag.Value.SVGFileInfoCacheProvider.Value;

        /// <summary>The type guid of the property of an image pool object that holds its download options.</summary>
        public static readonly Guid ImagePoolObjectPropertyTypeGuid = new Guid("{E6C4A8B2-3D51-4F97-A02C-8B7D5E1F9C36}");

        /// <summary>A new font creator of the type (a plug-in the target's settings name); null where none is installed.</summary>
        public static IFontDownloadCreator CreateFontDownloadCreator(Guid typeGuid) =>
            ComponentManager.Singleton.TryCreateInstance<IFontDownloadCreator>(typeGuid);
    }

    internal partial class DependencyBag
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISVGFileInfoCache> SVGFileInfoCacheProvider { get; private set; }
    }
}
