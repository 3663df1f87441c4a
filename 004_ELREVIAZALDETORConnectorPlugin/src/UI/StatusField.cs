/*
 * Shows in the status bar whether the primary project is connected to a ZALDETOR server, with a
 * tooltip describing that connection. Every Icon read goes through UpdateCachedIcon, which queries
 * the workflow service at most once every three seconds. The timing comes from a stopwatch that is
 * restarted after each query. A ZaldetorRefChanged event clears the cached icon, so the next read
 * queries again. The field is visible only while a primary project exists.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using System;
using System.Diagnostics;
using System.Drawing;
using IEngine = _3S.ElreVia.Core.IEngine;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    [TypeGuid("{D599B1BE-2067-497E-A2C6-FD22B397FAA7}")]
    public class StatusField : IIconStatusField, IHasToolTip
    {
        private static readonly TimeSpan RefreshInterval = TimeSpan.FromSeconds(3);
        private readonly Stopwatch _stopWatch = new Stopwatch();

        public StatusField()
        {
            // A ZALDETOR reference change drops the cached icon, so the next Icon read re-queries at
            // once instead of waiting out the interval.
            APEnvironment.ZaldetorWorkflowService.ZaldetorRefChanged += ZaldetorRefChanged;
        }

        private void ZaldetorRefChanged(object sender, ZaldetorRefChangedEventArgs e)
        {
            _cachedIcon = null;
        }

        public Color BackColor
        {
            get { return Color.Transparent; }
        }

        public ICommand DoubleClickCommand
        {
            get { return null; }
        }

        public Color ForeColor
        {
            get { return Color.Black; }
        }

        private static readonly Icon ProjectConnectedIcon = Icon.FromHandle(Properties.Resources.ProjectConnected.GetHicon());
        private static readonly Icon ProjectDisconnected = Icon.FromHandle(Properties.Resources.ProjectDisconnected.GetHicon());
        private Icon _cachedIcon;

        public Icon Icon
        {
            get
            {
                UpdateCachedIcon();
                return _cachedIcon;
            }
        }

        public string ToolTipText { get; private set; }

        public bool Visible
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

        public int Width
        {
            get { return 24; }
        }

        private void UpdateCachedIcon()
        {
              // A null cache always forces a query, so the first read works even though the
              // stopwatch has never been started.
              if (_cachedIcon != null && _stopWatch.Elapsed <= RefreshInterval)
              {
                  return;
              }
              var project = APEnvironment.Engine.Projects.PrimaryProject;
              // Without a primary project nothing is updated and the stopwatch is not restarted,
              // so the previous icon and tooltip stay and the next read queries again.
              if (project == null)
                  return;
              
              if (APEnvironment.ZaldetorWorkflowService.IsProjectConnected(project.Handle)) {
                  _cachedIcon = ProjectConnectedIcon;
                  ZaldetorRef zaldetorRef;
                  if (APEnvironment.ZaldetorWorkflowService.TryGetZaldetorRef(project.Handle, out zaldetorRef))
                  {
                      // The resource format takes four values: server URL, project name, base
                      // commit and base commit message.
                      this.ToolTipText = string.Format(Properties.Resources.StatusFieldProjectConnectionInfo, zaldetorRef.ServerUrl, zaldetorRef.ProjectName, zaldetorRef.BaseCommit, zaldetorRef.BaseCommitMessage );
                  }
                  else
                  {
                      this.ToolTipText = "";
                  }
              } else {
                  // The tooltip is cleared here because disconnected projects carry no connection
                  // details.
                  _cachedIcon = ProjectDisconnected;
                  this.ToolTipText = "";
              }
              _stopWatch.Restart();
        }
    }
}
