// Stand-in for the host platform: a wizard page that can say it needs no further input.
namespace _3S.ElreVia.Core.Views
{
    public interface ICompletingWizardPage
    {
        bool IsCompletelyConfigured();
    }
}
