namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.InputAssistant;

    /// <summary>
    /// The base of the interface editor's cell editors with input assistance: the categories they offer
    /// (variables, and constants where allowed) and where their error icon is shown.
    /// </summary>
    internal abstract class InputAssistantTargetBase
    {
        protected bool _bAllowConstants;

        protected readonly ErrorProviderPositionConfiguration _errorProviderHelper;

        protected InputAssistantTargetBase(ErrorProviderPositionConfiguration errorProvider)
        {
            _errorProviderHelper = errorProvider;
        }

        protected IInputAssistantCategory[] GetCategories() => CommonInputAssistantCategories.InputAssistantCategories(_bAllowConstants);
    }
}
