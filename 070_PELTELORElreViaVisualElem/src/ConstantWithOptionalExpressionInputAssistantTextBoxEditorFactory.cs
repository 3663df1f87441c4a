/*
 * Builds one combined constant-and-expression editor at construction and returns that same
 * instance to the property view on every request. It also hands out empty
 * ConstantWithOptionalExpression values through its second interface. The guid passed to
 * CreatePropertyViewEditor is not consulted, so every row shares the editor's project handle,
 * object guid, categories and type.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
    using System;
    using System.Windows.Forms;
    // using _3S.ElreVia.ObjectManagement; (host namespace that nothing here uses; the stand-in has no type in it)

    using _3S.ElreVia.InputAssistant;
    using _3S.ElreVia.IECTextEditor;
    using _3S.ElreVia.PropertyView;

    public class ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory : IPropertyViewEditorFactory, IConstantWithOptionalExpressionFactory
    {
        private ConstantWithOptionalExpressionInputAssistantTextBoxTreeTableViewEditor _editor;

        public ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] category,
                                                    ConstantWithOptionalExpressionType type)
        {
            _editor = new ConstantWithOptionalExpressionInputAssistantTextBoxTreeTableViewEditor(nProjectHandle, owningObjectGuid, category, type);
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }
        #region IConstantWithOptionalExpressionFactory

        /// <summary>
        /// Each call yields a new default-constructed value; nothing from the shared editor is
        /// copied into it.
        /// </summary>
        public IConstantWithOptionalExpression CreateConstantWithOptionalExpression()
        {
            return new ConstantWithOptionalExpression();
        }
        #endregion
    }
}
