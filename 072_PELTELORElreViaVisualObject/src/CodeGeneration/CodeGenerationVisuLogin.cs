/*
 * Generates the login function block of a visualization. The constructor creates a block named
 * from the visualization's name and tags it with the object's GUID. Generate then fills the
 * block's implementation and adds it to the language model. Without global errors the body
 * declares a BOOL dummy variable, emits one message statement per login-element finding, and ends
 * with an empty statement. Otherwise the body holds only the global error statements.
 */
using System;
using System.Diagnostics;
using System.Text;

using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Provides service for the generation of visualization (FBs)
    /// </summary>
    internal class CodeGenerationVisuLogin
    {
        private readonly CodeGenContext _context;
        private readonly FunctionBlock _visuFb;

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="context">The current context including stuff such as LMHelp and VisualObject</param>
        internal CodeGenerationVisuLogin(CodeGenContext context)
        {
            // A null context is rejected at once, because the constructor reads VisualObject from
            // it right away.
            if (context == null)
                throw new ArgumentNullException("context");
            _context = context;

            var visual = _context.VisualObject;
            var fbname = Common.GetVisuLoginTypename(visual.MetaObject.Name);
            _visuFb = new FunctionBlock(fbname);
            // The same object GUID is used for messages and for the language model entry.
            _visuFb.MessageGuid = visual.MetaObject.ObjectGuid;
            _visuFb.LanguageModelGuid = visual.MetaObject.ObjectGuid;
        }

        internal void Generate(GlobalErrorChecks globalErrorChecks)
        {
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");

            if (globalErrorChecks.NoErrors)
                GenerateCode();
            else
                GenerateErrorCode(globalErrorChecks);

            // This runs in both branches, so the block is added even when it holds only error
            // code.
            _visuFb.AddToLanguageModel(LMBuilder, LMHelp.LanguageModel, _context.OmitUpToDateCheck);
        }

        private void GenerateCode()
        {
            // check if the dummy variable is already in use
            var nameProvider = new UniqueSignatureVariables(_context.IdentifierGenerator, _context.VisualObject.MetaObject.Name);
            //CR_0000145 name of variable used for zero code generation
            string baseName = string.Format("s_dummyVar_{0}", (uint)_context.VisualObjectVersion);
            // Example: a version whose numeric value is 3 gives the base name s_dummyVar_3, which
            // nameProvider may change to avoid a name already in use.
            var dummyvar = VarInfo.Create(nameProvider.GetUniqueVarname(baseName), "BOOL");
            _visuFb.DeclareVariable(dummyvar);

            // Gets the block's implementation sequence; every statement below is appended to it in
            // order.
            var stStatements = _visuFb.AssureImplementation(LMBuilder);

            var check = new CheckElementsForLoginVisu();
            var checkErrors = check.CheckElements(_context.VisualObject);
            foreach (var loginVisuError in checkErrors)
            {
                // The Warning flag selects warning severity; any other finding becomes an error.
                var severity = loginVisuError.Warning ? Severity.Warning : Severity.Error;
                var position = LMBuilder.CreateExprementPosition(loginVisuError.Position.Position);
                var message = LMHelp.CreateMessageStatement(loginVisuError.Text, severity, position, true);
                // Each message is wrapped in its own sequence before being appended.
                var msgBlock = LMHelp.CreateSequenceStatement(message);
                stStatements.AddStatement(msgBlock);
            }

            // virtual function definitions end with a semicolon, say empty statement
            var lastline = new StringBuilder();
            lastline.AppendLine(";"); // intentionaly empty statement
            // Appended after all messages, so the semicolon is always the last statement.
            var lastStatement = LMHelp.Builder.ParseSTSnippet(lastline.ToString(), true);
            stStatements.AddStatement(lastStatement);
        }

        private void GenerateErrorCode(GlobalErrorChecks globalErrorChecks)
        {
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");

            // The error path declares no dummy variable and runs no element check.
            _visuFb.AssureImplementation(LMBuilder).AddStatement(globalErrorChecks.ErrorStatements(LMHelp));
        }

        private ILanguageModelBuilder3 LMBuilder
        {
            get { return _context.LMHelp.Builder; }
        }

        private LanguageModelHelper LMHelp
        {
            get { return _context.LMHelp; }
        }
    }
}
