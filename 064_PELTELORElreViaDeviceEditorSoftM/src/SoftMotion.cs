using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;


using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.MessageService;

using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.EngineConnection;
using _3S.ElreVia.Utilities;


using _3S.ElreVia.DeviceObject.MappingEditor;
using _3S.ElreVia.DeviceObject.CustomParameter;
using _3S.ElreVia.SoftMotion;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	/// <summary>
	/// Creator class for editor framework to open editors.
	/// The SoftMotion editor will be opened for provider connectors whose module type is a SoftMotion drive or encoder type.
	/// </summary>
	[TypeGuid("{B58CDD58-C0B7-4530-BC80-F16A7E7E73B6}")]
	public class DeviceSMEditorFactory : IConnectorEditorFactory
	{
		/// <summary>
		/// Returns weight for this editor type and the given device.
		/// The SoftMotion editor will be chosen for provider connectors whose module type is a 
		/// SoftMotion drive or encoder type.
		/// </summary>
		/// <param name="deviceObject">The device for which the editor is requested</param>
		/// <param name="connector">The connector for which the editor is requested</param>
		/// <returns>Returns the weight </returns>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			// Only provider connectors whose module type is in the SoftMotion drive and encoder
			// list match; the weight of 100 lets this editor be chosen for them, and -1 rules it
			// out for every other connector.
			int iModuleType = connector.ModuleType;
			if (connector.ConnectorRole == ConnectorRole.Provider
                    && Fun.Exists(StaticSoftMotionEditor.s_all_drive_encoder_moduletypes, t => t == connector.ModuleType))
				return 100;
			return -1;
		}

		/// <summary>
		/// Creates the requested SoftMotionEditor
		/// </summary>
		/// <param name="deviceObject">The device for which the editor is requested</param>
		/// <param name="connector">The connector for which the editor is requested</param>
		/// <param name="paramFilter">The conversion delegate for the filters of driveparameters</param>
		/// <returns>the generated SoftMotionEditor for a SoftMotion drive or encoder</returns>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			// Uses the same test as GetMatch, so a connector that GetMatch rejects gets null here
			// instead of an editor.
			int iModuleType = connector.ModuleType;

			IConnectorEditor editor = null;

			if (connector.ConnectorRole == ConnectorRole.Provider
                    && Fun.Exists(StaticSoftMotionEditor.s_all_drive_encoder_moduletypes, t => t == connector.ModuleType))
				editor = new SoftMotionEditor(iModuleType);

			return editor;
		}
	}

	/// <summary>
	/// Editor to edit SoftMotion drive and encoder parameters
	/// </summary>
	public class SoftMotionEditor : IConnectorEditor, IBaseDeviceEditor
	{
		protected int _iModuleType = 0;
		protected HideParameterDelegate _paramFilter = null;
		protected int _iConnectorId = 0;
		protected IConnectorEditorFrame _parentFrame = null;
		protected UserControl _control = null;

		private List<ISMEditorPage> _pages = null;
		protected DeviceConnectionState _dcs = DeviceConnectionState.UNKNOWN;

		#region construction
		/// <summary>
		/// Pages are not created here; Reload builds them from the module type passed in.
		/// </summary>
		public SoftMotionEditor(int iModuleType)
		{
			_iModuleType = iModuleType;
			_pages = new List<ISMEditorPage>();
		}
		#endregion

		#region public interface

		/// <summary>
		/// returns the result of the module status query for this connector.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				// The copy of _dcs is not used; the result depends only on the module status
				// query.
				DeviceConnectionState dcs = _dcs;
				ModuleStatus status = default(ModuleStatus);

				// Needs a parent frame to be set, since _parentFrame is dereferenced without a
				// null check.
				return APEnvironment.DeviceController.GetModuleStatus(_parentFrame.Editor.ProjectHandle, _parentFrame.Editor.ObjectGuid, _iConnectorId, ref status);
			}
		}

		/// <summary>
		/// attaches the event handlers to the parent frame this editor is contained in
		/// </summary>
		public void AttachParameterChangedEventHandler()
		{
			// Does nothing until a frame is assigned; ConnectorEditorFrame calls this when a
			// non-null frame is set.
			if (_parentFrame != null)
				_parentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
		}

		protected void AttachEventHandlers()
		{
			AttachParameterChangedEventHandler();			
		}

		/// <summary>
		/// detaches the event handlers to the parent frame this editor is contained in
		/// </summary>
		public void DetachParameterChangedEventHandler()
		{
			// The handler is removed with a new delegate to the same method, which unsubscribes it
			// because delegate equality compares the target and the method.
			if (_parentFrame != null)
				_parentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
		}

		protected void DetachEventHandlers()
		{
			DetachParameterChangedEventHandler();
		}

		#endregion
		#region IConnectorEditor implementation

		/// <summary>
		/// Frame this editor is contained in
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return _parentFrame;
			}
			set
			{
				// Handlers are detached from the old frame only when the frame is set to null.
				// Setting one non-null frame after another attaches to the new frame without
				// detaching from the old one.
				if (value == null && _parentFrame != null)
				{
					DetachEventHandlers();
				}
				_parentFrame = value;

				if (value != null)
				{
					AttachEventHandlers();
				}
			}
		}

		/// <summary>
		/// Not implemented in MotionEditor
		/// </summary>
		/// <returns>HideParameterDelegate that can be used to hide editor specific parameter</returns>
		public HideParameterDelegate GetParameterFilter()
		{
			return this._paramFilter;
		}

		/// <summary>
		/// Gets or sets the id of the used connector of the device
		/// </summary>
		public int ConnectorId
		{
			get
			{
				return this._iConnectorId;
			}
			set
			{
				_iConnectorId = value;
			}
		}

		/// <summary>
		/// IEditorPage of the device editor
		/// </summary>
		public virtual IEditorPage[] Pages
		{
			get
			{
				// Returns a new array on each call, so callers cannot add or remove editor pages.
				IEditorPage[] pages = new IEditorPage[_pages.Count];
				for (int i = 0; i < _pages.Count; i++)
					pages[i] = _pages[i];
				return pages;
			}
		}

		/// <summary>
		/// causes EditorFramework to apply the current device filter
		/// </summary>
		public virtual bool HideGenericEditor
		{
			get
			{
				// Always true, so the generic parameter editor is hidden for these connectors.
				return true;
			}
		}
		#endregion
		#region IDeviceEditorControl

		/// <summary>
		/// creates the editor pages for the module type of the connector and reads their parameters
		/// </summary>
		public void Reload()
		{
			// One context is shared by all pages, and each page looks up the frame and connector
			// through it each time.
			ISMDeviceContext context = new SMDeviceContext(this);

			// _pages is cleared first, so calling Reload a second time replaces the pages.
			_pages.Clear();
			if (_iModuleType == SMConstants.SM_DRIVE_GENERAL)
			{
				_pages.Add(new BasicPage(context));
				_pages.Add(new CommissioningPage(context));
			}
			else if (_iModuleType == SMConstants.SM_DRIVE_CAN ||
				_iModuleType == SMConstants.SM_DRIVE_ETHERCAT ||
				_iModuleType == SMConstants.SM_DRIVE_SERCOSIII ||
                _iModuleType == SMConstants.SM_DRIVE_SPECIFIC)
			{
				_pages.Add(new BasicPage(context));
				_pages.Add(new ScalingMappingPage(context));
				_pages.Add(new CommissioningPage(context));
			}
			else if (_iModuleType == SMConstants.SM_DRIVE_POSCONTROL)
			{
				_pages.Add(new BasicPage(context));
				_pages.Add(new ScalingMappingPage(context));
				_pages.Add(new PosControlPage(context));
				_pages.Add(new CommissioningPage(context));
			}
			else if (_iModuleType == SMConstants.SM_ENCODER ||
				_iModuleType == SMConstants.SM_ENCODER_FIX ||
				_iModuleType == SMConstants.SM_ENCODER_CAN ||
				_iModuleType == SMConstants.SM_ENCODER_ETHERCAT)
			{
				_pages.Add(new EncoderPage(context));
			}
			else if (_iModuleType == SMConstants.SM_DRIVE_LOGIC)
			{
				_pages.Add(new LogicPage(context));
			}
			else if (_iModuleType == SMConstants.SML_DRIVE_CAN || 
				_iModuleType == SMConstants.SML_DRIVE_ETHERCAT)
			{
				_pages.Add(new SoftMotionLightPage(context));
			}

			// Parameters are read only after all pages for the module type have been created. A
			// module type not listed above gets no pages.
			foreach (ISMEditorPage page in _pages)
				page.ReadParams();
		}

		/// <summary>
		/// Implements Save()-method of IControlHostEditor and IDeviceEditorControl
		/// </summary>
		/// <param name="bCommit">true to commit changes else false</param>
		public void Save(bool bCommit)
		{
			/* The parameters are written to the device frame by editor elements. */
		}
		#endregion

		#region implementation
		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			// Any parameter change on the frame makes every page read its values again, not only
			// the page that shows the changed parameter.
			foreach (ISMEditorPage page in _pages)
				page.ReadParams();
		}

		private void _ehBeforeLogin(object sender, OnlineCancelEventArgs e)
		{
			foreach (ISMEditorPage page in _pages)
				page.BeforeLogin();
		}

		private void _ehAfterLogin(object sender, OnlineEventArgs e)
		{
			foreach (ISMEditorPage page in _pages)
				page.AfterLogin();
		}

		private void _ehBeforeLogout(object sender, OnlineCancelEventArgs e)
		{
			foreach (ISMEditorPage page in _pages)
				page.BeforeLogout();
		}

		private void SetMappingTo(IParameter paramDrive, string sVariable)
		{
			// The mapping with id -1 is reused if it is there; otherwise a new one is added. In
			// both cases no new variable is created.
			IVariableMapping mapping = paramDrive.IoMapping.VariableMappings.GetById(-1);
			if (mapping != null)
			{
				mapping.Variable = sVariable;
				mapping.CreateVariable = false;
			}
			else
				paramDrive.IoMapping.VariableMappings.AddMapping(sVariable, false);
		}

		private bool GetObjectIDFromCustomParams(IParameter paramDrive, out string sObjectID)
		{
			// The result is empty when the method returns false, either because the parameter is
			// null or because no custom item holds the element.
			sObjectID = "";
			if (paramDrive != null)
			{
				foreach (ICustomItem item in paramDrive.CustomItems)
				{
					System.IO.StringReader sr = new System.IO.StringReader(item.Data);
					XmlTextReader reader = new XmlTextReader(sr);
					// External entities and DTDs in the custom item data are not resolved.
					reader.XmlResolver = null;
					do
					{
						reader.Read();
						// The name is compared with its prefix included, so the element must be
						// written with exactly the prefix cs:.
						if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name.Equals("cs:ObjectID"))
						{
							// Moves to the text node inside the element; an empty element gives
							// the value of whatever node comes next.
							reader.Read();
							sObjectID = reader.Value;
							// Returns from inside the loop, so this reader and its string reader
							// are not closed on this path.
							return true;
						}
					} while (!reader.EOF);
					reader.Close();
					sr.Close();
				}
			}
			return false;
		}
		#endregion
	}


	/// <summary>
	/// Implementation of ISMDeviceContext interface to get the container context of a SoftMotion editor
	/// </summary>
	class SMDeviceContext : ISMDeviceContext
	{
		private SoftMotionEditor m_editor;

		/// <summary>
		/// Initiates a SM device context
		/// </summary>
		/// <param name="editor">SoftMotion editor to provide the device context for</param>
		public SMDeviceContext(SoftMotionEditor editor)
		{
			m_editor = editor;
		}

		/// <summary>
		/// getting the application GUID for the device context
		/// </summary>
		/// <returns>application GUID</returns>
		public Guid GetAppGuid()
		{
			return GetAppGuid(m_editor);
		}

		/// <summary>
		/// getting the device object as an interface
		/// </summary>
		/// <param name="bToModify">true = the device framer is opened for read&write; false = the device frame is opened for read only</param>
		/// <returns>the determined device object</returns>
		public IDeviceObject GetDevice(bool bToModify)
		{
			if (m_editor.ConnectorEditorFrame == null)
				return null;

			return m_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(bToModify);
		}

		/// <summary>
		/// getting the device connector as an interface
		/// </summary>
		/// <param name="bToModify">true = the device framer is opened for read&write; false = the device frame is opened for read only</param>
		/// <returns>the determined device connector</returns>
		public IConnector3 GetConnector(bool bToModify)
		{
			return GetConnector(m_editor, bToModify);
		}

		/// <summary>
		/// getting the connector editor frame for the device context
		/// </summary>
		/// <returns>the determined connector editor frame</returns>
		public IConnectorEditorFrame GetConnectorEditorFrame()
		{
			return m_editor.ConnectorEditorFrame;
		}

		/// <summary>
		/// determining the application GUID of editor context to provide it as ISMDeviceContext
		/// </summary>
		/// <param name="editor">SoftMotion editor to determine the container context for</param>
		/// <returns>GUID of the application where the device is containd in</returns>
		private static Guid GetAppGuid(SoftMotionEditor editor)
		{
			Guid guidApp = Guid.Empty;
			IMetaObject metaObject = GetHost(editor);
			if (metaObject != null)
			{
				IDeviceObject2 deviceObject = metaObject.Object as IDeviceObject2;
				if (deviceObject != null)
					guidApp = (deviceObject.DriverInfo as IDriverInfo2).IoApplication;
			}

			// If the host has no IO application, the active application of the primary project is
			// used instead; the result stays Guid.Empty when there is no primary project.
			if (guidApp == Guid.Empty)
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;

				if (project != null)
					guidApp = project.ActiveApplication;
			}
			return guidApp;
		}

		/// <summary>
		/// determining the host connector of editor context to provide it as ISMDeviceContext
		/// </summary>
		/// <param name="editor">SoftMotion editor to determine the container context for</param>
		/// <returns>the determined host connector</returns>
		private static IMetaObject GetHost(SoftMotionEditor editor)
		{
			IConnector3 connector = GetConnector(editor, false);
			IMetaObject metaObject = null;
			if (connector != null)
			{
				// The host is the device that owns the connector, not the device being edited.
				IDeviceObject deviceObject = connector.GetHost();
				if (deviceObject != null)
					metaObject = deviceObject.MetaObject;
			}
			return metaObject;
		}

		/// <summary>
		/// determining the device connector of editor context to provide it as ISMDeviceContext
		/// </summary>
		/// <param name="editor">SoftMotion editor to determine the container context for</param>
		/// <param name="bToModify">true = the device framer is opened for read&write; false = the device frame is opened for read only</param>
		/// <returns>the determined device connector</returns>
		private static IConnector3 GetConnector(SoftMotionEditor editor, bool bToModify)
		{
			if (editor.ConnectorEditorFrame == null)
				return null;

			// Returns null if the connector does not implement IConnector3.
			IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, bToModify);

			return connector as IConnector3;
		}
	} // end class SMDeviceContext : ISMDeviceContext
}
