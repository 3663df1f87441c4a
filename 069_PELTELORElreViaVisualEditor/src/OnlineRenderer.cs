using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The editor's online renderer: the visualization as the controller runs it. Logged in to an application that is
	/// logged in, it sends the editor's mouse and key events and its monitoring and display events to the controller
	/// (in the order they came, kept until the controller takes them), and draws the paint commands the controller
	/// answers with (the commands of 073) on the editor.
	/// </summary>
	internal class OnlineRenderer : BaseRenderer, IOnlineEditorRenderer4, IRendererExtension3, IDisposable
	{
		/// <summary>Applications for which the programming system's client may start any visualization.</summary>
		private static readonly HashSet<Guid> s_allowAnyStartVisu = new HashSet<Guid>();

		private readonly Guid _applicationGuid;

		private readonly VisualEditor _editor;

		private readonly Queue<EventDescription> _events = new Queue<EventDescription>();

		private List<IVisualPaintCommand> _paintCommands = new List<IVisualPaintCommand>();

		private readonly SpecialEvents _specialEventQueue;

		public OnlineRenderer(Guid applicationGuid, VisualEditor editor)
		{
			_applicationGuid = applicationGuid;
			_editor = editor;
			_specialEventQueue = new SpecialEvents(this);
		}

		public event EventHandler VisualizationError;

		public Guid ApplicationGuid => _applicationGuid;

		public bool Online { get; private set; }

		public Control InputControl { get; set; }

		public Control Control => _editor;

		public bool CommittingEnteredValue { get; set; }

		public SpecialEvents SpecialEventQueue => _specialEventQueue;

		/// <summary>The events not yet taken by the controller, oldest first.</summary>
		internal IEnumerable<EventDescription> PendingEvents => _events;

		public override Size Size => _editor != null ? _editor.ClientSize : Size.Empty;

		internal static bool IsAnyStartVisuAllowed(Guid applicationGuid) => s_allowAnyStartVisu.Contains(applicationGuid);

		public static void SetAllowAnyStartVisuForProgrammingSystemClient(Guid applicationGuid)
		{
			s_allowAnyStartVisu.Add(applicationGuid);
		}

		/// <summary>Registers the editor as a client of the application's visualization; the application must be logged in.</summary>
		public void Login()
		{
			IOnlineApplication application = SystemInstances.OnlineMgr.GetApplication(_applicationGuid);
			if (application == null || !application.IsLoggedIn)
				throw new ClientRegistrationFailedException("The application is not logged in; the visualization client could not be registered.");
			Online = true;
			_events.Clear();
			_specialEventQueue.SizeChanged();
		}

		public void LoggedOut()
		{
			Online = false;
			_events.Clear();
			_paintCommands.Clear();
		}

		/// <summary>The controller's answer: the paint commands of the next screen.</summary>
		internal void ReceivePaintCommands(IEnumerable<IVisualPaintCommand> commands)
		{
			_paintCommands = new List<IVisualPaintCommand>(commands);
			_editor?.Invalidate();
		}

		/// <summary>The controller's visualization reports an error: the editor leaves online mode.</summary>
		internal void ReportError()
		{
			VisualizationError?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>A monitoring tick (or an invalidation) asks the controller for the screen's changes.</summary>
		public void Invalidate(bool bMonitoring)
		{
			if (!Online)
				return;
			_events.Enqueue(bMonitoring ? EventDescription.Monitoring : EventDescription.Invalidating);
		}

		/// <summary>Mouse events with the tags the editor's event queue uses: 2 down, 4 up, 16 move.</summary>
		public void HandleMouse(MessageType mtType, int x, int y)
		{
			uint tag;
			switch (mtType)
			{
				case MessageType.MouseDown: tag = 2; break;
				case MessageType.MouseUp: tag = 4; break;
				case MessageType.MouseMove: tag = 16; break;
				default: return;
			}
			HandleKey(new EventDescription { dwTag = tag, dwParam1 = (uint)x, dwParam2 = (uint)y });
		}

		public void HandleKey(EventDescription eventDescription)
		{
			if (Online && eventDescription != null)
				_events.Enqueue(eventDescription);
		}

		public void PostEvent(uint eventId, uint param1, uint param2, Rectangle rect, byte[] data)
		{
			var eventDesc = new EventDescription { dwTag = eventId, dwParam1 = param1, dwParam2 = param2 };
			if (rect != Rectangle.Empty)
				eventDesc.rOptInvalidRect = new VisuSimpleRect(rect);
			if (data != null)
				eventDesc.addData = new AdditionalEventData(data);
			HandleKey(eventDesc);
		}

		public void OnVisibilityChanged(bool bVisible, int nProjectHandle, Guid objectGuid)
		{
			if (bVisible)
				Invalidate(false);
		}

		public override void Paint(Graphics g)
		{
			foreach (IVisualPaintCommand command in _paintCommands)
				command.Execute(g, this);
		}

		public override void ClearToBackground(Rectangle rect)
		{
		}

		public override void AddInvalidRect(Rectangle rect)
		{
			_editor?.Invalidate(rect);
		}

		public override void ClipRect(Rectangle rect)
		{
		}

		public override void UnClipRect(Rectangle rect)
		{
		}

		internal override bool ShowDeviceImage(DeviceImageRenderer deviceImageRenderer)
		{
			return deviceImageRenderer.DeviceImage != null && OptionHelper.ShowDeviceImageOnline;
		}

		public void OffsetEditControlWhenDeviceImageIsShown(Control editControl, float zoomFactor, bool bSet)
		{
			if (editControl == null || _deviceImageRenderer == null || !ShowDeviceImage(_deviceImageRenderer))
				return;
			Point origin = _deviceImageRenderer.DisplayOrigin;
			int sign = bSet ? 1 : -1;
			editControl.Location = new Point(editControl.Left + sign * (int)(origin.X * zoomFactor), editControl.Top + sign * (int)(origin.Y * zoomFactor));
		}

		public void Dispose()
		{
			Online = false;
			InputControl = null;
			_events.Clear();
			_paintCommands.Clear();
		}

		/// <summary>The events of the editor's display itself: its size, its visible part, scrolling.</summary>
		internal class SpecialEvents
		{
			private readonly OnlineRenderer _renderer;

			public SpecialEvents(OnlineRenderer renderer)
			{
				_renderer = renderer;
			}

			public Rectangle VisibleRect { get; private set; }

			public void SizeChanged()
			{
				_renderer.Invalidate(false);
			}

			public void DisplayLocationChanged(Rectangle rectVisible)
			{
				if (rectVisible == VisibleRect)
					return;
				VisibleRect = rectVisible;
				_renderer.Invalidate(false);
			}

			public void WasScrolled()
			{
				_renderer.Invalidate(false);
			}
		}
	}
}
