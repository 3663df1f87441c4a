/*
 * Folds the hash codes of any number of objects into one int as hash * 17 + code, starting from 17
 * and counting null as 0, so the order of the objects matters.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class HashCodeUtils
    {
        public static int Combine(params object[] objects)
        {
            var hash = 17;
            foreach (var obj in objects)
            {
                hash = hash * 17 + (obj?.GetHashCode() ?? 0);
            }

            return hash;
        }
    }
}
