using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;

namespace FenveZa.OfflineCyclicData.Objects
{
	/// <summary>
	/// Represent a Device object and all its options.
	/// </summary>
	public class DeviceObjectWrapper : FrameworkObjectWrapper<IDeviceObject>
	{
		/// <summary>
		/// Get the other module options.
		/// </summary>
		public List<LinkDeviceWrapper> Options { get; private set; }
		/// <summary>
		/// Get the fitted ethernet device.
		/// </summary>
		public LinkDeviceWrapper FittedEthernet { get; private set; }

		/// <summary>
		/// Create a device object wrapper from an IEC device object.
		/// </summary>
		/// <param name="handle">The project handle.</param>
		/// <param name="objectguid">The device object GUID.</param>
		public DeviceObjectWrapper(int handle, Guid objectguid) : base(handle, objectguid)
		{
			// Keyed by sub-object index so Options comes out in slot order; links below the
			// same slot keep the order they were found in.
			var options = new SortedDictionary<int, List<LinkDeviceWrapper>>();

			foreach (var subObjectGuid in MetaObject.SubObjectGuids)
			{
				var metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(Handle, subObjectGuid);
				// A link device sitting directly under the device is the fitted Ethernet; if
				// several exist, the last one seen wins.
				if (typeof(ILinkDevice).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					// The fitted Ethernet is always given index 4, whatever its real position.
					FittedEthernet = new LinkDeviceWrapper(Handle, subObjectGuid, 4);
				}
				// Couplers will not fit options
				else if (!DeviceTypeHelper.IsCoupler(MetaObject))
				{
					// For a non-coupler device, link devices are searched below each other
					// sub-object, and each one found is filed under that sub-object's index.
					var links = ProjectHelper.FindAllObjectsBelow<ILinkDevice>(metaObjectStub);
					foreach (var link in links)
					{
						if (!options.ContainsKey(metaObjectStub.Index)) { options[metaObjectStub.Index] = new List<LinkDeviceWrapper>(); }
						options[metaObjectStub.Index].Add(new LinkDeviceWrapper(Handle, ((IObject)link).MetaObject.ObjectGuid, metaObjectStub.Index));
					}
				}
			}

			Options = options.Values.SelectMany(l => l).ToList();
		}

		/// <summary>
		/// Save changes
		/// </summary>
		/// <param name="commit">Should UndoManager.CommitOperation() be called for all changes made.</param>
		public override void Save(bool commit)
		{
			// The device itself is written first, then the fitted Ethernet, then the options in
			// slot order.
			base.Save(commit);
			if (FittedEthernet != null) { FittedEthernet.Save(commit); }
			foreach (var option in Options)
			{
				option.Save(commit);
			}
		}

		/// <summary>
		/// Reload the object.
		/// </summary>
		public override void Reload()
		{
			base.Reload();
			if (FittedEthernet != null) { FittedEthernet.Reload(); }
			foreach (var option in Options)
			{
				option.Reload();
			}
		}

		/// <summary>
		/// Dispose to kill events handlers.
		/// </summary>
		public override void Dispose()
		{
			// Children are disposed after the base, so the device's own pending changes are saved
			// and its handlers removed first.
			base.Dispose();
			if (FittedEthernet != null) { FittedEthernet.Dispose(); }
			foreach (var option in Options)
			{
				option.Dispose();
			}
		}
	}
}
