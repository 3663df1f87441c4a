/*
 * Immutable GUID-plus-version pair with value equality: two instances match when their GUIDs match
 * and their versions are equal or both null.
 */
namespace ELREVIA.InstallerIntegration
{
	[_3S.ElreVia.Core.Components.ReleasedClass]
	public class GuidAndVersion
	{
		public GuidAndVersion (System.Guid guid, System.Version version)
		{
			this.Guid = guid;
			this.Version = version;
		}

		public System.Guid Guid {
			get;
		}

		public System.Version Version {
			get;
		}

		public override int GetHashCode ()
		{
			// A null version adds 0 to the XOR, so equal pairs with null versions hash alike.
			return Guid.GetHashCode () ^ (this.Version?.GetHashCode () ?? 0);
		}

		public override bool Equals (object obj)
		{
			GuidAndVersion other = obj as GuidAndVersion;
			if (other == null)
				return false;
			if (!this.Guid.Equals (other.Guid))
				return false;
			if (this.Version == null)
				return this.Version == other.Version;
			return this.Version.Equals (other.Version);
		}

		public override string ToString ()
		{
			return $"{Guid}|{Version}";
		}
	}



}
