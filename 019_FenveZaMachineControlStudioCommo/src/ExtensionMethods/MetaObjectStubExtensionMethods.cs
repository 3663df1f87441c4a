using _3S.ElreVia.Core.Objects;
using System;

namespace FenveZa.MachineControlStudio.Common.ExtensionMethods
{
    /// <summary>
    /// Extension methods for the <see cref="IMetaObjectStub"/> interface to add standard functions that you'd 
    /// expect to find on this interface / class
    /// </summary>
    public static class MetaObjectStubExtensionMethods
    {
        /// <summary>
        /// Indicates whether a meta object has a particular property.
        /// This is just a convenience method to remove the need to call
        /// ".GetProperty(...) != null" throughout the code base.
        /// </summary>
        public static bool HasProperty(this IMetaObjectStub metaObject, Guid propertyGuid)
        {
            // A null metaObject throws here, because an extension method call does not check its
            // receiver.
            return metaObject.GetProperty(propertyGuid) != null;
        }
    }
}
