/*
 * Request to delete PLCs; unset fields default to an empty id list and IgnoreApps false.
 */
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class DeletePlcsModelBinding
    {
        public bool IgnoreApps { get; set; } = false;

        public long[] PlcsToDelete { get; set; } = Array.Empty<long>();
    }
}
