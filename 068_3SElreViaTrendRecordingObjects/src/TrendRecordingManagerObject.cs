using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// Holds the trend recordings of one application as its child objects.
	/// </summary>
	[TypeGuid("{577030EC-AAEE-4406-9D12-AE8D333DD561}")]
	[StorageVersion("3.5.5.0")]
	public class TrendRecordingManagerObject : GenericObject2, ITrendRecordingManagerObject3
	{
		public IMetaObject MetaObject { get; set; }

		public Guid Namespace => Guid.Empty;

		public IEnumerable<ITrendRecordingObject2> TrendRecord =>
			MetaObject.SubObjectGuids.Select(g => APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, g).Object).OfType<ITrendRecordingObject2>().ToArray();

		public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

		public bool CanRename => true;

		public string GetPositionText(long nPosition) => MetaObject?.Name;

		public IEmbeddedObject[] EmbeddedObjects => null;

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public bool AcceptsParentObject(IObject parentObject) => true;

		public bool AcceptsChildObject(Type childObjectType) => typeof(TrendRecordingObject).IsAssignableFrom(childObjectType);

		public void HandleRenamed()
		{
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

		public int CheckRelationships(IObject parentObject, IObject[] childObjects) => 0;

		/// <summary>
		/// The description of the trend recordings below this manager that the runtime reads: one
		/// TrendRecording element a recording, in tree order, with its name (the packet name),
		/// recording mode and condition, and one Variable element a recorded variable with its
		/// record condition. Children that are no trend recordings are left out.
		/// </summary>
		public string GetTrendRecordingDescription()
		{
			XElement root = new XElement("TrendRecordings");
			foreach (Guid guidChild in MetaObject.SubObjectGuids)
			{
				TrendRecordingObject trendRecording = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guidChild).Object as TrendRecordingObject;
				if (trendRecording == null)
				{
					continue;
				}
				ITraceMgrPacket packet = trendRecording.Packet;
				XElement element = new XElement("TrendRecording",
					new XAttribute("Name", packet.PacketName ?? string.Empty),
					new XAttribute("RecordingMode", trendRecording.RecordingMode),
					new XAttribute("Condition", packet.Condition ?? string.Empty));
				foreach (ITraceMgrVariable variable in packet.Variables)
				{
					ITraceMgrVariable8 variable8 = variable as ITraceMgrVariable8;
					element.Add(new XElement("Variable",
						new XAttribute("Name", variable.VariableName ?? string.Empty),
						new XAttribute("RecordCondition", (variable8 == null ? null : variable8.RecordCondition) ?? string.Empty)));
				}
				root.Add(element);
			}
			return new XDeclaration("1.0", "utf-8", null) + Environment.NewLine + root;
		}
	}
}
