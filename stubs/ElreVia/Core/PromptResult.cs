// Stand-in for the host platform: the answer to a prompt.
namespace _3S.ElreVia.Core
{
    public enum PromptResult
    {
        Ok,
        Cancel,
        Yes,
        No,
        Retry,
        Abort,
        Ignore,
        OK = Ok,
    }
}
