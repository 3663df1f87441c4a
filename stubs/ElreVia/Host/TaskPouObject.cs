// Stand-in for the host platform: one POU call of a task: the POU's name, the call's id and a comment.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{F194D1EF-7376-42CE-A729-4A5485A97A46}")]
    public class TaskPouObject : IPouObject
    {
        [DefaultSerialization("Name")]
        public string Name { get; set; }

        [DefaultSerialization("Id")]
        public long Id { get; set; }

        [DefaultSerialization("Comment")]
        public string Comment { get; set; }

        public override string ToString() => Name;
    }
}
