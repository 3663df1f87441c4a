// Stand-in for the host platform: what an input assistant category offers.
namespace _3S.ElreVia.InputAssistant
{
    public enum CategoryFlags
    {
        ProvideUndeclaredGoto,
        EnableStructuredView,
    }
}
