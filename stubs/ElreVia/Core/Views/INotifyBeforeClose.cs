// Stand-in for the host platform: a view told before it closes.
using System;

namespace _3S.ElreVia.Core.Views
{
    public interface INotifyBeforeClose
    {
        void BeforeClose();
    }
}
