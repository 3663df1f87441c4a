using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    /// <summary>
    /// Base class for objects deserialized from JSON, that contain a "extension data" dictionary for any additionally serialized fields.
    /// The implementation of this class is a place to support new attributes in the data without making it incompatible with existing deserializer code.
    /// It's used for some types that were serialized with multiple JSON libraries in the past (Newtonsoft/System.Text),
    /// so that both libraries can continue to be used to deserialize the same type of object.
    /// </summary>
    public class AbstractObjectWithJsonExtensionData
    {
        /// <summary>
        /// The additional-data dictionary of additionally serialized fields that are not defined by this object and its derived types.
        /// The content is kept in an internal type that knows about support for all serializers that were used in the past for this type,
        /// but the dictionary returned here is only giving access to the Newtonsoft-version of the dictionary.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> AdditionalDataNewtonsoft
        {
            // Reads and writes go straight to the inner container, so the dictionary instance
            // assigned here is the one that is stored.
            get { return _additionalData.NewtonsoftView; }
            // Newtonsoft assigns the extension dictionary through this setter, or fills the
            // existing one, during deserialization.
            set { _additionalData.NewtonsoftView = value; }
        }

        /// <summary>
        /// Container for additional data that can provide access to the extra data in all serializer formats that were supported in the past.
        /// </summary>
        [JsonIgnore]
        readonly ZaldetorJsonExtensionData _additionalData = new ZaldetorJsonExtensionData();
    }
}
