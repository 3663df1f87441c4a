namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.LanguageModel;

    /// <summary>
    /// The part of the command processor that parses a command through the language model and
    /// runs it by the kind of exprement it is.
    /// </summary>
    internal partial class CommandProcessor
    {
        /// <summary>
        /// Text that does not parse is reported as such (an empty message: the writer's syntax hint).
        /// </summary>
        private void ProcessElreviaCommand(string command)
        {
            IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(command, false, false, false, true);
            IExprement exprement = ((IParser2)SystemInstances.LanguageModelMgr.CreateParser(scanner)).ParseExpression();

            if (exprement == null)
            {
                throw new ImmediateWindowExecutionException(string.Empty);
            }

            this.ExecuteExprement(exprement);
        }

        /// <summary>
        /// Runs an exprement by its kind (statements of a sequence too). Anything that is not an
        /// assignment, access, literal, operator or sequence is not supported.
        /// </summary>
        private void ExecuteExprement(IExprement exprement)
        {
            if (exprement is IAssignmentExpression)
            {
                this.ExecuteExprement((IAssignmentExpression)exprement);
            }
            else if (exprement is ICompoAccessExpression)
            {
                this.ExecuteExprement((ICompoAccessExpression)exprement);
            }
            else if (exprement is IIndexAccessExpression)
            {
                this.ExecuteExprement((IIndexAccessExpression)exprement);
            }
            else if (exprement is ILiteralExpression)
            {
                this.ExecuteExprement((ILiteralExpression)exprement);
            }
            else if (exprement is IOperatorExpression)
            {
                this.ExecuteExprement((IOperatorExpression)exprement);
            }
            else if (exprement is ISequenceStatement)
            {
                this.ExecuteExprement((ISequenceStatement)exprement);
            }
            else
            {
                this.ExecuteExprementInvalid(exprement);
            }
        }
    }
}
