using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceCommunicationEditor;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using _3S.ElreVia.Core.Views;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// Custom command that replaces the Elrevia rename gateway name command 
	/// in the context menu of the gateway branch of the device tree
	/// </summary>
	[TypeGuid("{D601E9EA-181F-4f34-B917-59E36089BF09}")]
	public class RenameGatewayNodeCommand : MachineControlStudio.Common.CustomizedStandardCommandBase
	{
		/// <summary>
		/// Overrides the default test for visibility. In the context menu (right click) while the
		/// device communication editor page is active, the command is hidden for drive application
		/// devices to avoid invalidating communications settings for the device. Otherwise the
		/// original command decides.
		/// </summary>
		/// <param name="bContextMenu">True when generating a context menu, false otherwise.</param>
		/// <param name="originalCommand">The underlying command being overridden.</param>
		/// <returns>True to show the command, else false.</returns>
		public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			if ( bContextMenu )
			{
				// Every null or wrong-type step below falls through to the original command's
				// visibility.
				IEditorFrameBase rootEditor = SystemInstances.Engine.Frame.ActiveView as IEditorFrameBase;
				if ( rootEditor != null )
				{
					IEditorView  commEditView = SystemInstances.Engine.Frame.EditorViewInFront;

					if ( commEditView != null && commEditView.Editor is IEditorFrameBase )
					{
						IEditorPage  commEditPage = ( ( IEditorFrameBase )commEditView.Editor ).GetActiveEditorPage();
						if ( commEditPage != null )
						{
							// A communication editor page that is not an ICommunicationEditor
							// hides the command outright.
							if ( commEditPage is IDeviceCommunicationEditor )
							{
								ICommunicationEditor CommsEditor = commEditPage as ICommunicationEditor;
								if ( CommsEditor != null )
								{
									// Hidden for MotionTaskV2 devices only; all other image types
									// stay visible.
									IDeviceObject device = CommsEditor.DeviceEditorFrame.GetDeviceObject(false);
									return ( CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(device) != CTProgramImageType.MotionTaskV2 );
								}

								return false;
							}
						}
					}
				}
			}
			//otherwise, just call the original command's method
			return originalCommand.IsVisible(bContextMenu);
		}

		/// <summary>
		/// Identifies the original command to clone
		/// </summary>
		public override System.Guid OriginalCommandGuid
		{
			get { return CommandGuids.Elrevia.ChangeDeviceNameCommand; }
		}
	}
}
