/*
 * Read-only view of a communication node binding. It exposes the node's name, ID and description
 * and the two certificate thumbprints from its config, with value equality against any IEdgeInfo.
 * The thumbprints and ReprString are fixed at construction, while Name, Id and Description read
 * through to the binding on each access.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;

namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper {
    public sealed class EdgeInfo : IEdgeInfo, IEquatable<IEdgeInfo> {
        internal readonly CommunicationNodeModelBinding DatabaseInfo;

        public string CertThumbprint { get; }
        public string SecondaryCert { get; }

        public string Name => DatabaseInfo.Name;
        public long Id => DatabaseInfo.ID;

        public string Description => DatabaseInfo.Description;

        public EdgeInfo(CommunicationNodeModelBinding databaseInfo) {
            DatabaseInfo = databaseInfo;
            CommunicationNodeDbSettings config = databaseInfo.Config;
            // A null config leaves both thumbprints null instead of throwing.
            CertThumbprint = config?.PrimaryCertThumbprint;
            SecondaryCert = config?.SecondaryCertThumbprint;

            // Built once; for example, name "Line1" and ID 42 give "Line1 (42)".
            ReprString = $"{Name} ({Id})";
        }

        public string ReprString { get; }

        public override string ToString() {
            return ReprString;
        }

        /// <summary>
        /// Two distinct instances are equal when all six properties match, whatever their bindings
        /// are.
        /// </summary>
        public bool Equals(IEdgeInfo other) {
            if (other == null) {
                return false;
            }

            if (ReferenceEquals(this, other)) {
                return true;
            }

            return Id == other.Id &&
                   Name == other.Name &&
                   Description == other.Description &&
                   CertThumbprint == other.CertThumbprint &&
                   SecondaryCert == other.SecondaryCert &&
                   ReprString == other.ReprString;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            return obj is IEdgeInfo other && Equals(other);
        }

        /// <summary>
        /// Folds the six properties in turn by multiplying the running value by 397 and XOR-ing in
        /// the next hash. A null string adds 0, and unchecked lets the arithmetic wrap on overflow.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                int hashCode = CertThumbprint != null ? CertThumbprint.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (SecondaryCert != null ? SecondaryCert.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ReprString != null ? ReprString.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Id.GetHashCode();
                return hashCode;
            }
        }
    }
}
