namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    public enum CanAddResult
    {
        /// <summary>
        /// Only Yes allows the add; each other value names the reason it was refused.
        /// </summary>
        Yes,
        No_NameExists,
        No_NumberTaken,
    }
}
