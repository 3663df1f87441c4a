// Stand-in for the host platform: one file of a web visualization, its content read as a task of a stream.
using System.IO;
using System.Threading.Tasks;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public class WebvisuFile : IWebvisuFile
    {
        private readonly byte[] _content;

        public WebvisuFile(string stFileName, byte[] content)
        {
            FileName = stFileName;
            _content = content;
        }

        public string FileName { get; }

        public object GetContent() => Task.FromResult<Stream>(new MemoryStream(_content));
    }
}
