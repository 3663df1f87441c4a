/*
 * Builds the commit description for an open project: it checks the project handle, copies the
 * message, the project ID and the blob and Git references into the source info, then walks the
 * project structure to gather PLC devices. GetCommitPlcs and CreateCommitPlc call each other, so
 * the PLCs come back as a tree. A PLC found below another PLC's node becomes one of that PLC's
 * children, not a sibling.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	/// <summary>
	/// Tool service of the ZALDETORConnector-Plugin.
	/// </summary>
	[TypeGuid("{E3EDF9ED-4F1D-4EB5-95FB-099F0BBB9CE7}")]
	public class ZALDETORCommitService : IZaldetorCommitService
	{
		/// <summary>
		/// Fails early for an unknown handle, because the later lookups by handle depend on the
		/// project existing.
		/// </summary>
		public CommitProject GetCommitProject(int projectHandle, long projectId, string message, BlobInformation projectBlob, Dictionary<JsonItemImpl, BlobInformation> itemBlobs, GitRemoteReferences gitRefs)
		{
			if (!APEnvironment.ObjectMgr.ExistsProject(projectHandle))
			{
				throw new ArgumentException("There is no project with the given handle");
			}

			return new CommitProject
			{
				Message = message,
				ProjectID = projectId,
				SourceInfo = new CommitSourceInfo
				{
					ProjectFileName = Path.GetFileName(APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle).Path),
					BlobStoragePath = new Uri(projectBlob.BlobId, UriKind.Relative),
					ProjectArchiveStorageRefs = (from kvp in itemBlobs
												 select new ProjectArchiveStorageRef
												 {
													 // Each blob ID becomes a relative URI, and each
													 // dictionary entry becomes exactly one archive
													 // storage reference.
													 BlobStoragePath = new Uri(kvp.Value.BlobId, UriKind.Relative),
													 CategoryGuid = kvp.Key.ArchiveCategoryGuid,
													 CategoryName = kvp.Key.Category.Name,
													 ItemId = kvp.Key.Id
												 }).ToList(),
					GitRemoteReferences = gitRefs
				},
				PLCs = GetCommitPlcs(projectHandle, null)
			};
		}

		private List<CommitPLC> GetCommitPlcs(int projectHandle, IPSNode rootNode)
		{
			// With no root node the walk starts at the top of the project structure; otherwise
			// at the children of the given node.
			IPSNode[] psNodes = rootNode != null ? rootNode.GetNodes() : APEnvironment.ObjectMgr.GetProjectStructure(projectHandle).GetNodes();
			var plcs = new List<CommitPLC>();

			Array.ForEach(psNodes, psNode =>
			{
				// Nodes that are not PLC devices are searched further, so a PLC sitting below a
				// non-PLC node is collected as well.
				if (psNode.IsPlcDevice())
				{
					plcs.Add(CreateCommitPlc(projectHandle, psNode));
				}
				else
				{
					plcs.AddRange(GetCommitPlcs(projectHandle, psNode));
				}
			});

			return plcs;
		}

		private CommitPLC CreateCommitPlc(int projectHandle, IPSNode psNode)
		{
			// Throws when the node's object is not a device, which stops the whole PLC walk.
			var device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, psNode.ObjectGuid).Object as IDeviceObject;
			if (device == null)
			{
				throw new ArgumentException("Node does not contain a valid DeviceObject");
			}

			var deviceIdentification = device.DeviceIdentification;
			var commitDeviceIdentification = new DeviceIdentification
			{
				Type = (DeviceType)deviceIdentification.Type,
				Version = deviceIdentification.Version,
				Name = device.DeviceInfo.Name,
				Vendor = device.DeviceInfo.Vendor
			};
			// Spaces are removed before a hex parse with the invariant culture, so "0000 1006"
			// becomes "00001006", which is 0x1006 or 4102. Text that is not hex, or that is too
			// large for a uint, throws.
			if (!uint.TryParse(deviceIdentification.Id.Replace(" ", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint targetId))
			{
				throw new ArgumentOutOfRangeException(string.Format(Resources.DevDescParseTargetIdNotValid, deviceIdentification.Id),
					nameof(deviceIdentification.Id));
			}

			commitDeviceIdentification.TargetId = targetId;

			return new CommitPLC
			{
				Name = device.MetaObject.Name,
				DeviceIdentification = commitDeviceIdentification,
				ChildPLCs = GetCommitPlcs(projectHandle, psNode),
				ObjectGuid = device.MetaObject.ObjectGuid,
				Applications = psNode.CommitApplications()
			};
		}
	}
}
