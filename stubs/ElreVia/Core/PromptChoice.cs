// Stand-in for the host platform: the buttons a prompt offers.
namespace _3S.ElreVia.Core
{
    public enum PromptChoice
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel,
        RetryCancel,
        AbortRetryIgnore,
        OKCancel = OkCancel,
        OK = Ok,
    }
}
