// Stand-in for the host platform: one version of the Frame interface.
using System;

namespace _3S.ElreVia.Core.Views
{
    public interface IFrame
    {
        IView ActiveView { get; }

        /// <summary>Opens the view of the factory with this type guid, or gives the one already open.</summary>
        IView OpenView(Guid factoryGuid, string stInstanceData);

        event ViewEventHandler ViewOpened;

        event ViewEventHandler ViewClosed;
    }
}
