/*
 * Wraps an IEdgeInfo for scripts, exposing its name, id, certificate data and description as
 * read-only properties. Equality and hashing delegate to the wrapped instance, so two wrappers of
 * the same edge compare as equal.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
	public sealed class ZaldetorEdgeInfo : IEquatable<ZaldetorEdgeInfo>
	{
		internal readonly IEdgeInfo Data;

		internal ZaldetorEdgeInfo(IEdgeInfo data)
		{
			// Rejecting null here guarantees that Data is non-null for every property and for
			// equality checks.
			Data = data ?? throw new ArgumentNullException(nameof(data));
		}

		public string name => Data.Name;
		public long id => Data.Id;
		public string cert_thumbprint => Data.CertThumbprint;
		public string secondary_cert => Data.SecondaryCert;
		public string description => Data.Description;

		public bool Equals(ZaldetorEdgeInfo other)
		{
			if (other == null)
				return false;
			// Delegates to IEdgeInfo.Equals, so what counts as the same edge depends on that
			// implementation.
			return other.Data.Equals(Data);
		}
		public override bool Equals(object obj) => obj is ZaldetorEdgeInfo other && Equals(other);
		public override int GetHashCode() => Data?.GetHashCode() ?? 0;
	}
}
