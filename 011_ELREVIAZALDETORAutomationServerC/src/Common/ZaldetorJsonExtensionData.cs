using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    /// <summary>
    /// Internal type to provide access to the additional serialized JSON data that can occur in types defined before. ZALDETOR 4.14 used Newtonsoft-serialized JSON
    /// and ZALDETOR 4.15 defines types by default with the new System.Text-serializer.
    /// Both Newtonsoft and System.Text serializers need access the the same type of objects, requiring a common extensibility mechanism for old and new versions of ZALDETOR.
    /// </summary>
    internal class ZaldetorJsonExtensionData
    {
        /// <summary>
        /// The one shared store behind AdditionalDataNewtonsoft. It holds whatever dictionary was
        /// last assigned.
        /// </summary>
        public IDictionary<string, JToken> NewtonsoftView { get; set; }
    }
}
