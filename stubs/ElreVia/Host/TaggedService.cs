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

        IServiceTagEnumerator IServiceReader.GetEnumerator() => new TagEnumerator(GetEnumerator());

        /// <summary>The tags of the answer, one after the other.</summary>
        private sealed class TagEnumerator : IServiceTagEnumerator
        {
            private readonly System.Collections.Generic.IEnumerator<IServiceTagReader> _tags;

            public TagEnumerator(System.Collections.Generic.IEnumerator<IServiceTagReader> tags) => _tags = tags;

            public IServiceTagReader Current => _tags.Current;

            object System.Collections.IEnumerator.Current => _tags.Current;

            public bool MoveNext() => _tags.MoveNext();

            public void Reset() => _tags.Reset();

            public void Dispose() => _tags.Dispose();
        }
    }
}
