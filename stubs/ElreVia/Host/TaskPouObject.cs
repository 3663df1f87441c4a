// Stand-in for the host platform: one POU call of a task: the POU's name, the call's id and a comment.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{F194D1EF-7376-42CE-A729-4A5485A97A46}")]
    public class TaskPouObject : IPouObject
    {
        public string Name { get; set; }

        public long Id { get; set; }

        public string Comment { get; set; }

        public override string ToString() => Name;
    }
}
