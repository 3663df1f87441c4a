using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Utils;

using _3S.ElreVia.Core.Objects;


namespace FenveZa.OfflineCyclicData.Commands
{
	/// <summary>
	/// Command for editing devices.
	/// </summary>
	internal class EditDeviceCommand : DelegateCommand
	{
		private static EditDeviceCommand _command;

		internal EditDeviceCommand() : base(OnEditDeviceExecute)
		{

		}

		/// <summary>
		/// Gets the command.
		/// </summary>
		/// <value>
		/// The command.
		/// </value>
		public static EditDeviceCommand Command
		{
			get { return _command ?? (_command = new EditDeviceCommand()); }
		}

		/// <summary>
		/// Called when [edit device execute].
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		private static void OnEditDeviceExecute(object parameter)
		{
			// Accepts an ILinkDevice or an IMetaObject; any other parameter leaves this null
			// and no editor is opened.
			IMetaObject metaObject = null;
			if (parameter is ILinkDevice)
			{
				metaObject = (parameter as ILinkDevice).MetaObject;
			}
			else if (parameter is IMetaObject)
			{
				metaObject = parameter as IMetaObject;
			}

			if (metaObject == null)
			{
				return;
			}

			// Opens the device in Device Editor
			EditorViewHelper.OpenEditorView(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}
	}
}
