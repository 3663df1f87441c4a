// Stand-in for the host platform: the interface of a dialog open for a client, whose parameters are set by name.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IDialogInterface
    {
        void SetValue(string stParameter, object value);
    }
}
