// Stand-in for the host platform: argument checks.
using System;

namespace _3S.ElreVia.Core.Components
{
    public static class Guard
    {
        /// <summary>Refuses a null argument (ArgumentNullException naming it).</summary>
        public static void NotNull(object value, string stName)
        {
            if (value == null)
                throw new ArgumentNullException(stName);
        }
    }
}
