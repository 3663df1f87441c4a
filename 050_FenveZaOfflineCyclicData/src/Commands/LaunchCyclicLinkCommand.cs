using System;
using System.Drawing;
using System.Linq;
using FenveZa.OfflineCyclicData.Factories;
using FenveZa.OfflineCyclicData.Networks;
using FenveZa.OfflineCyclicData.Properties;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;


namespace FenveZa.OfflineCyclicData.Commands
{
	/// <summary>
	/// Defines the Command when the user clicked on the L4N/WLAN Button in the ToolBar
	/// </summary>
	[TypeGuid("{8810909D-6233-4F52-A08C-3409B9B6AFE0}")]
	class LaunchCyclicLinkCommand : IStandardCommand
	{
		///<sumary>
		/// Returns Batch Command to be used for Command Line Invocation
		///</summary>
		public string[] CreateBatchArguments()
		{
			// Takes no arguments, so the batch form is the same as a toolbar click.
			return new string[] { };
		}

		public void AddedToUI()
		{
		}

		///<sumary>
		/// Gets the Batch Command to be used for Command Line Invocation
		///</summary>
		public string[] BatchCommand
		{
			// Command-line form of this command: "view showwcycliclinkview".
			get { return new string[] { "view", "showwcycliclinkview" }; }
		}

		///<sumary>
		/// Gets category
		///</summary>
		public Guid Category
		{
			get
			{
				return new Guid("{3832B35C-7632-4f25-9F8D-81111A3BDD53}");
			}
		}

		///<sumary>
		/// Gets Description
		///</summary>
		public string Description
		{
			get { return Resources.LaunchCyclicLinkCommand_Description; }
		}

		///<sumary>
		/// Gets Enabled
		///</summary>
		public bool Enabled
		{
			get { return true; }
		}

		///<sumary>
		/// Opens the real-time network editor, creating the network object when the project has none
		///</summary>
		public void ExecuteBatch(string[] arguments)
		{
			IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
			if (primaryProject != null)
			{
				// Check to see there is an existing realtime network object already created in the project.
				var foundNetworkObject = FindProjectEditorDataObjectStub(primaryProject);

				// if not, we create one. 
				if (foundNetworkObject == null)
				{ 
					// Instantiate realtime network object
					var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("{05EECE60-E7A6-478B-B238-9D5F6F8C080C}"));
					// A missing factory or a product that is not an ILinkNetwork leaves the stub
					// null, and OpenEditorView is still called with it.
					var instance = factory?.Create() as ILinkNetwork;

					// Add an instantiated real time network object to the project
					if (instance != null)
					{
						// Added at project root under a fresh guid; the stub is searched again
						// because AddObject's result is not used.
						SystemInstances.ObjectMgr.AddObject(primaryProject.Handle, Guid.Empty, Guid.NewGuid(), instance, CommonResources.RealtimeNetworkName, -1);
						foundNetworkObject = FindProjectEditorDataObjectStub(primaryProject);
						if (foundNetworkObject == null)
						{
							throw new InvalidOperationException("Unable to find the newly created real-time network object.");
						}
					}
				}

				// Open to the editor from which a user can configure the network
				SystemInstances.Engine.Frame.OpenEditorView(foundNetworkObject, LinkNetworkEditorFactory.Guid, null);
			}
		}

		///<sumary>
		/// Gets IsVisible
		///</summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Toolbar and menu only; hidden in context menus.
			return !bContextMenu;
		}

		///<sumary>
		/// Gets Large Icon
		///</summary>
		public Icon LargeIcon
		{
			get { return CommonResources.Synchronise; }
		}

		///<sumary>
		/// Gets Name
		///</summary>
		public string Name
		{
			get
			{
				return Resources.LaunchCyclicLinkCommand_Name;
			}
		}

		public void RemovedFromUI()
		{
		}

		///<sumary>
		/// Gets Small Icon
		///</summary>
		public Icon SmallIcon
		{
			get { return CommonResources.Synchronise; }
		}

		///<sumary>
		/// Gets tooltip text
		///</summary>
		public string ToolTipText
		{
			get { return Resources.LaunchCyclicLinkCommand_ToolTipText; }
		}

		/// <summary>
		/// Returns the first object in project order whose type implements ILinkNetwork, or null
		/// when there is none.
		/// </summary>
		private static IMetaObjectStub FindProjectEditorDataObjectStub(IProject primaryProject)
		{
			if (primaryProject != null)
			{
				// Search for realtime network (optionally no active devices).
				foreach (var obj in SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle))
				{
					var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, obj);
					// Matches by type, not by name, so a renamed network object is still found.
					if (typeof(ILinkNetwork).IsAssignableFrom(stub.ObjectType))
					{
						return stub;
					}
				}
			}

			return null;
		}
	}
}
