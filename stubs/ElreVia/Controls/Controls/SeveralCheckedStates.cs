// Stand-in for the host platform: the states a check-box cell shows.
namespace _3S.ElreVia.Controls.Controls
{
    public enum SeveralCheckedStates
    {
        Disabled,
        Enabled,
        Disabled_ReadOnly,
        Enabled_ReadOnly
    }
}
