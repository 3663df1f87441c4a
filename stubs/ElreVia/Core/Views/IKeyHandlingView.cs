// Stand-in for the host platform: a view that handles keys itself.
using System;

namespace _3S.ElreVia.Core.Views
{
    public interface IKeyHandlingView
    {
    }
}
