using System;
using System.Collections;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
    /// <summary>
    /// The names of the text lists of the primary project, which a dynamic text chooses from.
    /// </summary>
    static class DynamicTextListProvider
    {
        public static ArrayList GetDynamicTextLists() => ObjectNames.OfType(typeof(ITextListObject));
    }

    /// <summary>
    /// The names of the image pools of the primary project, which a dynamic image chooses from.
    /// </summary>
    static class DynamicImagePoolListProvider
    {
        public static ArrayList GetDynamicImagePools() => ObjectNames.OfType(typeof(IImagePoolObject));
    }

    static class ObjectNames
    {
        /// <summary>The names of the primary project's objects of the type, none without a project.</summary>
        internal static ArrayList OfType(Type type)
        {
            ArrayList names = new ArrayList();
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return names;
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (type.IsAssignableFrom(mos.ObjectType))
                    names.Add(mos.Name);
            }
            return names;
        }
    }
}
