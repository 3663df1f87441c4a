/*
 * Wraps a single string id. The property has no setter, so Json.NET supplies the value through the
 * marked constructor.
 */
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tenant
{
    public class RandomisedIdModelBinding
    {
        [JsonConstructor]
        public RandomisedIdModelBinding(string randomisedId)
        {
            RandomisedId = randomisedId;
        }

        public string RandomisedId { get; }
    }
}
