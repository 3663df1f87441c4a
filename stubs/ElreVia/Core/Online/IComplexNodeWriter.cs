// Stand-in for the host platform: a tag of a service request that holds other tags.

namespace _3S.ElreVia.Core.Online
{
    public interface IComplexNodeWriter
    {
        IComplexNodeWriter AddComplexTag(int nTagId);

        IDataNodeWriter AddDataTag(int nTagId, ContentAlignment alignment);
        /// <summary>Checks that the tags written still fit the service request (throws when not).</summary>
        void CheckAvailableBytesForId();

        IComplexNodeWriter AddComplexTag(uint uiTagId);

        IDataNodeWriter AddDataTag(uint uiTagId, ContentAlignment alignment);
    }
}
