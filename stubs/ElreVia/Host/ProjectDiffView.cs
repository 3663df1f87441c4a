// Stand-in for the host platform: the view that compares two projects: the objects, by their path
// in the project, that only one side has ("-" left, "+" right) or that are stored differently ("*");
// with all objects, the equal ones too ("=").
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.Host
{
    public class ProjectDiffView : IDiffView
    {
        private sealed class Side
        {
            public int Handle;
            public string Label;
        }

        private readonly TextBox _text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        public Control Control => _text;

        public Control[] Panes => new Control[0];

        public string Caption { get; private set; } = "Project Compare";

        public string Description => Caption;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.Floating;

        public DockingPosition PossibleDockingPositions => DockingPosition.Floating;

        /// <summary>The lines the view shows: one object a line, its mark and its path.</summary>
        public List<string> Differences { get; } = new List<string>();

        public object CreateCompareProject(int nProjectHandle, string stLabel, bool bReadOnly, bool bTemporary) =>
            new Side { Handle = nProjectHandle, Label = stLabel };

        public void DisplayTwoProjects(object left, object right, bool bOnlyDifferences, bool bIgnoreComments, bool bIgnoreWhitespace)
        {
            var l = (Side)left;
            var r = (Side)right;
            Caption = l.Label + " - " + r.Label;
            Dictionary<string, string> leftObjects = Stored(l.Handle), rightObjects = Stored(r.Handle);
            Differences.Clear();
            foreach (string path in leftObjects.Keys.Union(rightObjects.Keys).OrderBy(p => p, StringComparer.Ordinal))
            {
                bool inLeft = leftObjects.TryGetValue(path, out string leftText), inRight = rightObjects.TryGetValue(path, out string rightText);
                string mark = !inRight ? "-" : !inLeft ? "+" : leftText != rightText ? "*" : "=";
                if (mark != "=" || !bOnlyDifferences)
                    Differences.Add(mark + " " + path);
            }
            _text.Text = Caption + Environment.NewLine + string.Join(Environment.NewLine, Differences);
        }

        /// <summary>The objects of the project by path, each in its stored form.</summary>
        private static Dictionary<string, string> Stored(int nProjectHandle)
        {
            IObjectManager mgr = SystemInstances.ObjectMgr;
            return mgr.GetAllObjects(nProjectHandle).Select(g => mgr.GetObjectToRead(nProjectHandle, g))
                .ToDictionary(mo => mgr.GetFullName(nProjectHandle, mo.ObjectGuid), mo => ObjectArchive.Write("Object", mo.Object).ToString());
        }
    }
}
