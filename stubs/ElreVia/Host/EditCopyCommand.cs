// Stand-in for the host platform: Edit / Copy on the navigator in front: the selected objects, with
// the objects below them, go to the host's clipboard in their stored form (in memory: the stand-in
// uses no system clipboard).
using System;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.NavigatorControl;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}")]
    public class EditCopyCommand : IStandardCommand
    {
        /// <summary>What was copied last: an Objects element with each object and the objects below it.</summary>
        public static XElement Clipboard { get; private set; }

        /// <summary>The nodes selected in the navigator in front (none: no navigator is in front).</summary>
        internal static ISVNode[] Selection => (SystemInstances.Engine.Frame?.ActiveView as INavigatorControl)?.SelectedSVNodes ?? new ISVNode[0];

        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public virtual string[] BatchCommand => new[] { "edit", "copy" };

        public Guid Category => Guid.Empty;

        public virtual string Name => "Copy";

        public virtual string Description => "Copies the selected objects to the clipboard.";

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => Selection.Length > 0;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        public virtual void ExecuteBatch(string[] arguments) => Copy();

        protected static ISVNode[] Copy()
        {
            ISVNode[] nodes = Selection;
            Clipboard = new XElement("Objects", nodes.Select(n => Write(SystemInstances.ObjectMgr.GetMetaObjectStub(n.ProjectHandle, n.ObjectGuid))));
            return nodes;
        }

        private static XElement Write(IMetaObjectStub stub)
        {
            XElement element = ObjectArchive.Write("Object", SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object);
            element.SetAttributeValue("Name", stub.Name);
            element.Add(stub.SubObjectGuids.Select(g => Write(SystemInstances.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, g))));
            return element;
        }
    }
}
