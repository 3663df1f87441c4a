using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>A function block the code generation writes into the language model.</summary>
    internal class FunctionBlock : GeneralPOU
    {
        internal FunctionBlock(string stName)
            : base(stName)
        {
        }

        protected override string Keyword => "FUNCTION_BLOCK";

        /// <summary>
        /// Adds the block, its declaration and implementation, to the language model. The host here has no
        /// up-to-date check of generated POUs, so omitUpToDateCheck changes nothing.
        /// </summary>
        internal void AddToLanguageModel(ILanguageModelBuilder builder, ILanguageModel languageModel, bool omitUpToDateCheck)
        {
            languageModel.AddPou(LanguageModelGuid, MessageGuid, Name, Interface, Implementation);
        }
    }
}
