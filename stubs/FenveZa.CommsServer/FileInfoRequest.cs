// Stand-in for the maker's comms server library: asks a device for information on one file.
namespace FenveZa.CommsServer
{
    public class FileInfoRequest
    {
        public FileInfoRequest(string fileName, T_FILE_ATTRIBUTE_TYPE attributeType)
        {
            FileName = fileName;
            AttributeType = attributeType;
        }

        public string FileName { get; }

        public T_FILE_ATTRIBUTE_TYPE AttributeType { get; }
    }
}
