// Stand-in for the host platform: a path of components joined by a separator (e.g. a namespace "Lib.Sub").
using System;

namespace _3S.ElreVia.Utilities
{
    public class DPath
    {
        private readonly string[] _components;

        public DPath(string stPath, char cSeparator)
        {
            _components = string.IsNullOrEmpty(stPath) ? new string[0] : stPath.Split(cSeparator);
        }

        public int NumComponents => _components.Length;
    }
}
