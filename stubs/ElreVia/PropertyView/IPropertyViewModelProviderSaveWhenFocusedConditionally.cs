// Stand-in for the host platform: a model provider whose changes the property view saves when it has the focus, as the provider says.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewModelProviderSaveWhenFocusedConditionally
    {
    }
}
