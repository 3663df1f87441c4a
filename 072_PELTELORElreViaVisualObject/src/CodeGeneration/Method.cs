using System;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>A method of a generated function block.</summary>
    internal class Method : GeneralPOU
    {
        internal Method(string stName)
            : base(stName)
        {
        }

        protected override string Keyword => "METHOD";

        /// <summary>Keeps the build from warning that the method calls itself (the generated methods forward to the same method of their elements).</summary>
        internal void PreventRecursionWarning()
        {
            AddAttribute("no_recursion_warning");
        }

        /// <summary>Adds the method, its declaration and implementation, to the language model under the block.</summary>
        internal void AddToLanguageModel(ILanguageModel languageModel, Guid pouGuid)
        {
            languageModel.AddMethod(LanguageModelGuid, pouGuid, Name, Interface, Implementation);
        }
    }
}
