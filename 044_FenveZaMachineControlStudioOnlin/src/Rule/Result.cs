using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Rule
{
    /// <summary>
    /// State of the result
    /// </summary>
    public enum State
    {
        Passed,
        PassedWithWarning,
        Failed,
        // The names the rules and the service use for the same three states (lowest first).
        Pass = Passed,
        NoProblem = Passed,
        Info = PassedWithWarning,
        Information = PassedWithWarning,
        Fail = Failed,
        Warning = Failed,
        Problem = Failed,
    }

    /// <summary>
    /// A Class to store the result of a check, includes if the 
    /// check passed, a message supplied by the rule and 
    /// optionally a mitigation command that user can be presented
    /// with to resolve the message.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// Shared zero-length array, so Commands is never null and results without commands
        /// allocate nothing.
        /// </summary>
        static readonly IList<MitigationCommand> _emptyCommands = new MitigationCommand[0];

        State _resultState;
        string _message;
        string _hyperlinkUri;
        string _hyperlinkText;
        IList<MitigationCommand> _commands;
        MitigationCommand _defaultCommand;
        
        /// <summary>
        /// Create a new result
        /// </summary>
        /// <param name="resultState">The result of the check</param>
        /// <param name="message">A message that will be displayed explaining the reason for the result</param>
        public Result(State resultState, string message)
        {
            _resultState = resultState;
            // Message may be empty but not null; Message and ToString rely on it being set.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            _message = message;
            _commands = _emptyCommands;
            _defaultCommand = null;
        }

        /// <summary>
        /// Create a new result with hyperlink information included
        /// </summary>
        /// <param name="resultState">The result of the check</param>
        /// <param name="message">A message that will be displayed explaining the reason for the result</param>
        /// <param name="hyperlinkUri">A fully qualified URI reference to be used as a hyperlink reference</param>
        /// <param name="hyperlinkText">Display text for the hyperlink</param>
        public Result(State resultState, string message, string hyperlinkUri, string hyperlinkText)
        {
            _resultState = resultState;
            _message = message ?? throw new ArgumentNullException("message");
            // A null link or link text throws ArgumentException rather than ArgumentNullException,
            // unlike the message check.
            _hyperlinkUri = hyperlinkUri ?? throw new ArgumentException("hyperlinkUri");
            _hyperlinkText = hyperlinkText ?? throw new ArgumentException("hyperlinkText");
            _commands = _emptyCommands;
            _defaultCommand = null;
        }

        /// <summary>
        /// Create a new result with mitigation commands
        /// </summary>
        /// <param name="resultState">The result of the check</param>
        /// <param name="message">A message that will be displayed explaining the reason for the result</param>
        /// <param name="commands">These will be passed back in the rule's ExecuteMitigationCommand if the user chooses to try to fix the reason for not passing</param>
        public Result(State resultState, string message, IList<MitigationCommand> commands)
            : this(resultState, message)
        {
            // Runs after the two-argument constructor, so message is already validated; an empty
            // list keeps the shared empty array.
            if (commands == null)
            {
                throw new ArgumentNullException("commands");
            }
            if (commands.Count > 0)
            {
                // Copies the caller's list, so later changes to it do not alter this result's
                // commands.
                _commands = commands.ToArray();
                _defaultCommand = null;
            }
        }
        /// <summary>
        /// Create a new result with mitigation commands
        /// </summary>
        /// <param name="resultState">The result of the check</param>
        /// <param name="message">A message that will be displayed explaining the reason for the result</param>
        /// <param name="commands">These will be passed back in the rule's ExecuteMitigationCommand if the user chooses to try to fix the reason for not passing</param>
        /// <param name="defaultCommand">This is the index of the command that will be executed when the default<code>ExecuteMitigationCommand();</code> is called</param>
        public Result(State resultState, string message, IList<MitigationCommand> commands, int defaultCommand)
            : this(resultState, message, commands)
        {
            // The index is checked against the caller's list, which holds the same items as the
            // copy, so it must be 0 to Count-1. An empty list always throws; with three commands,
            // 2 is valid and 3 throws.
            if (defaultCommand < 0 || defaultCommand >= commands.Count)
            {
                throw new ArgumentOutOfRangeException("defaultCommand");
            }
            // Takes the same instance stored in Commands, so the default can be matched against
            // that list.
            _defaultCommand = commands[defaultCommand];
        }

        /// <summary>
        /// Return the result state of the Result
        /// </summary>
        public State ResultState
        {
            get { return _resultState; }
        }

        /// <summary>
        /// Return the message in the Result
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Return the hyperlink URI in the Result
        /// </summary>
        public string HyperlinkUri
        {
            // Never returns null; a result built without a link gives empty strings, so callers
            // can test for an empty string.
            get { return _hyperlinkUri ?? string.Empty; }
        }

        /// <summary>
        /// Return the hyperlink text in the Result
        /// </summary>
        public string HyperlinkText
        {
            get { return _hyperlinkText ?? string.Empty; }
        }

        /// <summary>
        /// Return a list of mitigation commands associated with this rule result
        /// </summary>
        public IList<MitigationCommand> Commands
        {
            // Never null; the array is fixed-size, so Add or Remove on it throws
            // NotSupportedException.
            get { return _commands; }
        }

        /// <summary>
        /// Return the default mitigation command for this rule result
        /// </summary>
        public MitigationCommand DefaultCommand
        {
            // Null unless the constructor that takes a default index was used.
            get { return _defaultCommand; }
        }

        public override string ToString()
        {
            // For example "Failed : Drive offline".
            return string.Format("{0} : {1}", _resultState, _message);
        }
    }
}
