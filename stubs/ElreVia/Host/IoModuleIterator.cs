// Stand-in for the host platform: walks the IO tree from a module (see IoModuleReference).
using System;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class IoModuleIterator : IIoModuleIterator
    {
        private IoModuleReference _current;

        public IoModuleIterator(IoModuleReference start)
        {
            _current = start;
        }

        public IIoModuleReference Current => _current;

        public bool MoveToFirstChild() => Move(_current.Children.Length > 0 ? _current.Children[0] : null);

        public bool MoveToNextSibling()
        {
            IoModuleReference[] siblings = _current.Parent?.Children ?? new IoModuleReference[0];
            int i = Array.IndexOf(siblings, _current);
            return Move(i >= 0 && i + 1 < siblings.Length ? siblings[i + 1] : null);
        }

        public bool MoveToParent() => Move(_current.Parent);

        private bool Move(IoModuleReference to)
        {
            if (to == null)
                return false;
            _current = to;
            return true;
        }
    }
}
