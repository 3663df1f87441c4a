using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The editor's online renderer: the visualization as the controller runs it. Logged in to an application that is
	/// logged in, it sends the editor's mouse and key events and its monitoring and display events to the controller
	/// (in the order they came, kept until the controller takes them), and draws the paint commands the controller
	/// answers with (the commands of 073) on the editor. The editor is a client of the application's visualization on
	/// its device (the host's visualization service): each monitoring tick hands the client's events to the device and
	/// reads its answer, a paint stream.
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

		/// <summary>The device of the application while the editor is its client, and the client's extern id there.</summary>
		private IOnlineDevice _device;

		private uint _externId;

		/// <summary>The device's byte order, in which its paint stream comes.</summary>
		private bool _intelByteOrder = true;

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
			RemoveClient();
			_intelByteOrder = !IsMotorolaByteOrder(_applicationGuid);
			_externId = new VisuServiceHandler(application.OnlineDevice).RegisterClient(_applicationGuid);
			_device = application.OnlineDevice;
			Online = true;
			_events.Clear();
			_specialEventQueue.SizeChanged();
		}

		public void LoggedOut()
		{
			Online = false;
			_events.Clear();
			_paintCommands.Clear();
			RemoveClient();
		}

		/// <summary>The editor is no client of the device any more.</summary>
		private void RemoveClient()
		{
			if (_device != null)
				new VisuServiceHandler(_device).RemoveClient(_externId);
			_device = null;
		}

		private static bool IsMotorolaByteOrder(Guid applicationGuid)
		{
			var obj = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid);
			var dev = Utilities.GetParentDevice(obj);
			return dev != null && LocalTargetSettings.MotorolaByteOrder.GetBoolValue(APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification));
		}

		/// <summary>The controller's answer: the paint commands of the next screen.</summary>
		internal void ReceivePaintCommands(IEnumerable<IVisualPaintCommand> commands)
		{
			_paintCommands = new List<IVisualPaintCommand>(commands);
			_editor?.Invalidate();
		}

		/// <summary>
		/// The controller's visualization reports an error: the renderer stops talking to it (else each tick would
		/// report it anew) and the editor leaves online mode.
		/// </summary>
		internal void ReportError()
		{
			Online = false;
			VisualizationError?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// A monitoring tick (or an invalidation) asks the controller for the screen's changes; on a monitoring tick the
		/// pending events go to the controller and its answer becomes the screen.
		/// </summary>
		public void Invalidate(bool bMonitoring)
		{
			if (!Online)
				return;
			_events.Enqueue(bMonitoring ? EventDescription.Monitoring : EventDescription.Invalidating);
			if (bMonitoring)
				ExchangeWithController();
		}

		/// <summary>
		/// Hands the pending events to the device and draws its answer; an answer that reports an error, or a paint
		/// stream that cannot be read, is a visualization error.
		/// </summary>
		private void ExchangeWithController()
		{
			IList<IVisualPaintCommand> commands;
			try
			{
				List<VisuClientEvent> events = _events.Select(ToClientEvent).ToList();
				byte[] stream = new VisuServiceHandler(_device).ProcessEvents(_externId, events);
				for (int i = 0; i < events.Count; i++)
					_events.Dequeue();
				commands = ReadPaintCommands(stream);
			}
			catch (Exception ex) when (ex is OnlineManagerException || ex is InvalidDataException)
			{
				ReportError();
				return;
			}
			ReceivePaintCommands(commands);
		}

		private static VisuClientEvent ToClientEvent(EventDescription eventDesc)
		{
			VisuSimpleRect rect = eventDesc.rOptInvalidRect;
			return new VisuClientEvent(eventDesc.dwTag, eventDesc.dwParam1, eventDesc.dwParam2,
				rect != null ? Rectangle.FromLTRB(rect.ptTlX, rect.ptTlY, rect.ptBrX, rect.ptBrY) : Rectangle.Empty,
				eventDesc.addData?.Data);
		}

		/// <summary>
		/// The commands of the controller's paint stream, each made by its class (073) from its data: a command is the
		/// type guid of its class (16 bytes), the length of its data (a double word in the device's byte order), then
		/// its data. A stream cut short, a class that is no paint command, or data the command cannot be read from is
		/// refused.
		/// </summary>
		internal IList<IVisualPaintCommand> ReadPaintCommands(byte[] stream)
		{
			var commands = new List<IVisualPaintCommand>();
			int pos = 0;
			while (pos < stream.Length)
			{
				if (stream.Length - pos < 20)
					throw new InvalidDataException(string.Format("The paint stream ends at byte {0} within the header of a command.", stream.Length));
				var typeGuid = new Guid(stream.Skip(pos).Take(16).ToArray());
				uint len = new ReadHelper(stream, 4, _intelByteOrder) { ReadIndex = pos + 16 }.ReadDWord();
				pos += 20;
				if (len > stream.Length - pos)
					throw new InvalidDataException(string.Format("The paint stream ends at byte {0}; its command {1} asks for {2} bytes at {3}.", stream.Length, typeGuid, len, pos));
				byte[] data = new byte[len];
				Array.Copy(stream, pos, data, 0, len);
				pos += (int)len;
				Type type = ComponentManager.Singleton.GetPlugInType(typeGuid, false);
				if (type == null || !typeof(IVisualPaintCommand).IsAssignableFrom(type) || type.GetConstructor(new[] { typeof(ReadHelper) }) == null)
					throw new InvalidDataException(string.Format("The paint stream names {0}, which is no paint command made from a stream.", typeGuid));
				try
				{
					commands.Add((IVisualPaintCommand)Activator.CreateInstance(type, new ReadHelper(data, data.Length, _intelByteOrder)));
				}
				catch (TargetInvocationException ex)
				{
					throw new InvalidDataException(string.Format("The paint command {0} could not be read: {1}", typeGuid, ex.InnerException?.Message), ex.InnerException);
				}
			}
			return commands;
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
			RemoveClient();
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
