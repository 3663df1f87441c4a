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

        /// <summary>A header of the command group, command, session and content lengths: 16 bytes.</summary>
        public ushort HeaderTag => 0;

        /// <summary>The header's length after its tag and this length.</summary>
        public ushort Length => 12;

        public uint DeviceSessionId => 0;

        public uint ContentLength => (uint)GetContent().Length;

        /// <summary>The tags one after the other: id, size and data (a complex tag's data: its tags).</summary>
        public byte[] GetContent()
        {
            var stream = new System.IO.MemoryStream();
            foreach (ServiceTag tag in Children)
                WriteTag(stream, tag);
            return stream.ToArray();
        }

        private static void WriteTag(System.IO.Stream stream, ServiceTag tag)
        {
            var content = new System.IO.MemoryStream();
            if (tag.IsDataTag)
                content.Write(tag.Data, 0, tag.Data.Length);
            else
                foreach (ServiceTag child in tag.Children)
                    WriteTag(content, child);
            stream.Write(System.BitConverter.GetBytes((uint)tag.TagId), 0, 4);
            stream.Write(System.BitConverter.GetBytes((uint)content.Length), 0, 4);
            content.WriteTo(stream);
        }

        /// <summary>The header (tag, its length after these four bytes, command group, command, session, content length, zeros to its end), then the tags.</summary>
        public void WriteTo(System.IO.BinaryWriter writer)
        {
            byte[] content = GetContent();
            writer.Write(HeaderTag);
            writer.Write(Length);
            writer.Write(CommandGroup);
            writer.Write(Command);
            writer.Write(DeviceSessionId);
            writer.Write((uint)content.Length);
            writer.Write(new byte[Length - 12]);
            writer.Write(content);
        }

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
