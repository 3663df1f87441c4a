/*
 * Maps each application guid to a checksum string; the map is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    public class ApplicationMatches
    {
        public Dictionary<Guid, string> CheckSumsByAppGuid { get; set; } = null!;
    }
}
