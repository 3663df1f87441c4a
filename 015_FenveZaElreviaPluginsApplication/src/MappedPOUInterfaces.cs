/*
 * Enumerates program unit languages and sub-unit kinds with fixed numeric values.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public enum POUType
    {
        /// <summary>
        /// Zero, so a POUType left unassigned reads as Other.
        /// </summary>
        Other = 0,
        CFC = 1,
        FBD = 2,
        LD = 3,
        SFC = 4,
        ST = 5
    };

    public enum SubPOUObjectType
    {
        None = 0,
        Method = 1,
        Action = 2,
        PropertyAccessor = 3,
        Transition = 4,
        Other = 5
    };
}
