using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>An object of a project by its project handle and guid: two infos of the same object are equal.</summary>
	internal class ObjectInfo : IObjectInfo
	{
		public ObjectInfo(IMetaObjectStub metaObject)
		{
			ProjectHandle = metaObject.ProjectHandle;
			ObjectGuid = metaObject.ObjectGuid;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public override bool Equals(object obj) =>
			obj is IObjectInfo other && other.ProjectHandle == ProjectHandle && other.ObjectGuid == ObjectGuid;

		public override int GetHashCode() => ProjectHandle ^ ObjectGuid.GetHashCode();
	}
}
