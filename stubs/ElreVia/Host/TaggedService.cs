// Stand-in for the host platform: a service request to a device or its answer: the command group
// and command of its header and its tags (see ServiceTag).
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class TaggedService : ServiceTag, ITaggedServiceWriter, IServiceReader, IServiceHeader
    {
        public TaggedService(ushort usCommandGroup, ushort usCommand)
            : base(0, false)
        {
            CommandGroup = usCommandGroup;
            Command = usCommand;
        }

        public ushort CommandGroup { get; }

        public ushort Command { get; }

        public IServiceHeader Header => this;
    }
}
