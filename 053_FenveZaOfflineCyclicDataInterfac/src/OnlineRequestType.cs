/*
 * Lists three kinds of online request: identification, links and link mappings.
 */
namespace FenveZa.OfflineCyclicDataInterfaces.Python
{
    public enum OnlineRequestType
    {
        Identify,

        GetLinks,

        GetLinkMappings
    }
}
