/*
 * Implements the message service on the console. Errors, warnings and information are written to
 * standard error through resource format strings, while prompts write to standard output and read
 * keys through ConsoleUtils. The overloads that take message keys, stored-result keys or details
 * handlers do nothing with those extras and forward to a few core methods. Button-style prompts
 * become a numbered list through PromptInternal and MultipleChoicePrompt, and the item prompt
 * toggles marks by index until an answer is chosen. While Silent is set, every prompt returns its
 * default without reading input.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Properties;

#nullable enable

namespace FenveZa.MachineControlStudio.Messages
{
    internal class ConsoleMessageService : IMessageService5, ISilencableMessageService
    {
        /// <summary>
        /// Silent starts from bSilent, but the public setter can change it later.
        /// </summary>
        internal ConsoleMessageService(bool bSilent)
        {
            Silent = bSilent;
        }

        #region IMessageService Members

        public void Error(string stMessage)
        {
            // The message is inserted into the Resources.Error format string and written to
            // standard error.
            Console.Error.WriteLine(Resources.Error, stMessage);
        }

        /// <summary>
        /// The key and arguments are dropped; only the text that is already formatted gets printed.
        /// </summary>
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Error(stMessage);
        }

        /// <summary>
        /// No details button exists on the console, so the handler and its arguments are never
        /// used.
        /// </summary>
        public void ErrorWithDetails(string stMessage, EventHandler? detailsClickHandler, EventArgs detailsClickArgs)
        {
            Error(stMessage);
        }

        public void ErrorWithDetails(string stMessage, EventHandler? detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Error(stMessage);
        }

        public void Information(string stMessage)
        {
            // Information also goes to standard error; only the prompts write to standard output.
            Console.Error.WriteLine(Resources.Inforrmation, stMessage);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        public void InformationWithDetails(string stMessage, EventHandler? detailsClickHandler, EventArgs detailsClickArgs)
        {
            Information(stMessage);
        }

        public void InformationWithDetails(string stMessage, EventHandler? detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        /// <summary>
        /// Turns an answer into its localized label for lists and headers. Any value outside the
        /// seven handled cases throws ArgumentException.
        /// </summary>
        private string Localize(PromptResult result)
        {
            switch (result)
            {
                case PromptResult.Ok:
                    return Resources.Option_OK;
                case PromptResult.Cancel:
                    return Resources.Option_Cancel;
                case PromptResult.Yes:
                    return Resources.Option_Yes;
                case PromptResult.No:
                    return Resources.Option_No;
                case PromptResult.Retry:
                    return Resources.Option_Retry;
                case PromptResult.Abort:
                    return Resources.Option_Abort;
                case PromptResult.Ignore:
                    return Resources.Option_Ignore;
                default:
                    throw new ArgumentException(@"result");
            }
        }

        /// <summary>
        /// Prints the message, the default option and a numbered list, then reads until a valid
        /// index is typed. It returns that index, returns nInitialSelection on an empty line, or
        /// returns -1 on cancel when bCancellable.
        /// </summary>
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            if (options == null)
                throw new ArgumentNullException(@"options");
            if (options.Length < 2)
                throw new ArgumentException(@"There must be at least two options.");

            // Silent mode returns nInitialSelection without checking that it is in range.
            if (Silent)
                return nInitialSelection;

            // 0 Print description and options of message
            Console.WriteLine(stMessage);
            // nInitialSelection is used as an index here, so outside silent mode it must lie
            // within 0..options.Length-1 or indexing throws.
            Console.WriteLine(Resources.MultipleChoicePromptHeader, options[nInitialSelection]);
            if (bCancellable)
                Console.WriteLine(Resources.PromptCancelHeader);
            // Numbering starts at 0, which matches the index the user types and the value
            // returned.
            for (short nIndex = 0; nIndex < options.Length; nIndex++)
                Console.WriteLine(@"{0}: {1}", nIndex, options[nIndex]);

            // 1 Loop until valid result or user cancelled
            while (true)
            {
                // 2 Ask user to enter an option
                Console.Write(@"->");
                // Only keys accepted by char.IsNumber are passed on. A null result means cancel
                // only when bCancellable; otherwise it reaches the invalid-input message below.
                string? stUserInput = ConsoleUtils.ReadLine(bCancellable, char.IsNumber);

                // 3 Empty, invalid, or Escape
                if (bCancellable && stUserInput == null)
                    return -1;

                // An empty line picks the default. For example, pressing Enter at once returns
                // nInitialSelection.
                if (stUserInput != null && stUserInput.Length == 0)
                    return nInitialSelection;

                // 4 It is possible that a user entered an invalid result. 
                if (stUserInput != null && int.TryParse(stUserInput.Trim(), out var result) && result >= 0 && result < options.Length)
                    return result;

                // 5 Inform user that it was a bad input
                Console.WriteLine(Resources.PromptInvalidInput, stUserInput, options.Length - 1);
            }
        }

        /// <summary>
        /// Details are not shown on the console; the call becomes a plain multiple-choice prompt.
        /// </summary>
        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler? detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }

        /// <summary>
        /// Ok shows the message and waits for Enter. The other choices are shown as numbered lists
        /// whose preselected entry is defaultResult.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            if(Silent)
                return defaultResult;

            switch (choice)
            {
                case PromptChoice.Ok:
                    Information(stMessage);
                    Console.WriteLine(Resources.EnterToContinue);
                    // The text typed before Enter is ignored, and the answer is always Ok.
                    Console.ReadLine();
                    return PromptResult.Ok;
                case PromptChoice.OkCancel:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Ok, PromptResult.Cancel);
                case PromptChoice.YesNo:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Yes, PromptResult.No);
                case PromptChoice.YesNoCancel:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Yes, PromptResult.No, PromptResult.Cancel);
                case PromptChoice.RetryCancel:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Retry, PromptResult.Cancel);
                case PromptChoice.AbortRetryIgnore:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Abort, PromptResult.Retry, PromptResult.Ignore);
                default:
                    throw new ArgumentException(@"choice");
            }
        }

        /// <summary>
        /// Shows items with toggleable marks and reads either an index to toggle or a key for an
        /// answer. It returns that answer, and selection reports which items ended up marked.
        /// </summary>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            if (items == null)
                throw new ArgumentNullException(@"items");

            if(Silent)
            {
                // The out array must still be assigned, so silent callers get every item unmarked.
                selection = new bool[items.Length];
                return defaultResult;
            }

            // 0 Setup selection
            selection = new bool[items.Length];
            string[] keys;
            string[] help;
            PromptResult[] results;
            // keys, help and results are parallel arrays: entry i of each describes the same
            // answer. Only these four choices are handled; any other value throws.
            switch (choice)
            {
                case PromptChoice.Ok:
                    keys = new [] { Resources.Key_OK };
                    help = new [] { Resources.Help_OK };
                    results = new[] { PromptResult.Ok };
                    break;
                case PromptChoice.OkCancel:
                    keys = new [] { Resources.Key_OK, Resources.Key_Cancel };
                    help = new [] { Resources.Help_OK, Resources.Help_Cancel };
                    results = new[] { PromptResult.Ok, PromptResult.Cancel };
                    break;
                case PromptChoice.YesNo:
                    keys = new [] { Resources.Key_Yes, Resources.Key_No };
                    help = new [] { Resources.Help_Yes, Resources.Help_No };
                    results = new[] { PromptResult.Yes, PromptResult.No };
                    break;
                case PromptChoice.RetryCancel:
                    keys = new [] { Resources.Key_Retry, Resources.Key_Cancel };
                    help = new [] { Resources.Help_Retry, Resources.Help_Cancel };
                    results = new[] { PromptResult.Retry, PromptResult.Cancel};
                    break;
                default:
                    throw new ArgumentException(@"choice");
            }

            // The default has to be one of the answers offered, because the headers and the Escape
            // handling below depend on it.
            if (Array.IndexOf(results, defaultResult) == -1)
                throw new ArgumentException(@"defaultResult");

            // 1 Setup Keyboard response
            var numDigits = Math.Ceiling(Math.Log10(Math.Max(selection.Length, 1)));
            // Decides for each key whether ReadLine goes on reading or stops. A digit goes on
            // until the buffer reaches numDigits, and a key matching the first letter of an answer
            // key, in any case, ends input with that answer.
            Func<System.Text.StringBuilder, ConsoleKeyInfo, ConsoleUtils.ProcessState> processKey = (buffer, key) =>
            {
                // 2 Identify numeric digits
                if (char.IsDigit(key.KeyChar))
                {
                    if (buffer.Length < numDigits)
                        return ConsoleUtils.ProcessState.Continue;
                    return ConsoleUtils.ProcessState.Finished;
                }
                // 3 Check to see if it's one of our reserved strings
                for (int index = 0; index < keys.Length; index++)
                {
                    if (char.ToLower(keys[index][0]) != char.ToLower(key.KeyChar)) continue;
                    buffer.Clear();
                    // The enum value is appended by its name, for example "Yes", which
                    // Enum.TryParse in step 11 turns back into the answer.
                    buffer.Append(results[index]);
                    return ConsoleUtils.ProcessState.FinishedIfCancellable;
                }
                return ConsoleUtils.ProcessState.Continue;
            };

            // 4 Loop Until Valid Result
            while (true)
            {
                // 5 Always announce the prompt
                Console.WriteLine(stMessage);
                // With two answers, the header names both the default and the other answer that
                // Escape gives. For example, with results {Yes, No} and default No, the other
                // answer is Yes.
                if (results.Length == 1)
                    Console.WriteLine(Resources.MultiSelectHeader, string.Join(" ", help), Localize(defaultResult));
                else if (results.Length >= 2)
                    Console.WriteLine(Resources.MultiSelectHeaderCancellable, string.Join(" ", help), Localize(defaultResult), Localize(defaultResult == results[1] ? results[0] : results[1]));
                // 6 Display options with their current selection
                for (int nItem = 0; nItem < items.Length; nItem++)
                {
                    // Marked items are framed by asterisks, so the list shows the current toggles
                    // on each pass.
                    Console.WriteLine(selection[nItem] ? @"*{0}*: {1}" : @" {0} : {1}", nItem, items[nItem]);
                }
                // 7 Show which values are acceptable inputs
                Console.Write(@"->");
                // Input can be cancelled only when more than one answer exists, and digits are
                // passed through to processKey.
                string? response = ConsoleUtils.ReadLine(results.Length > 1, char.IsDigit, false, processKey);

                // 8 Handle key presses
                if (response == null)
                {
                    // If 'Cancel' is a potential result, return that value because 
                    // the end user just pressed the 'cancel' button. Otherwise, 
                    // the 'cancel' value refers to a value of 'no'.
                    if (defaultResult != results[1])
                        return results[1];
                    // Otherwise the default is that result, so Escape answers the other one, as
                    // the header above tells the user.
                    return results[0];
                }

                // 9 Handle Default Settings
                if (response.Length == 0)
                    return defaultResult;
                    
                // 10 Handle Index Numbers
                if(int.TryParse(response, out var index))
                {
                    // Only indices below items.Length toggle; a larger number beeps and changes
                    // nothing.
                    if (index < selection.Length)
                        selection[index] = !selection[index];
                    else
                        Console.Beep();
                    // Going back to the top prints the message and list again with the updated
                    // marks.
                    continue;
                }

                // 11 Handle Enumerated results, or Beep when in doubt
                if(Enum.TryParse<PromptResult>(response, out var result))
                    return result;
                // Input that is neither a number nor an answer name beeps and the prompt repeats.
                Console.Beep();
            }
        }

        /// <summary>
        /// The message key and arguments are not used on the console.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// The stored-result text and key are ignored, so no answer is remembered between prompts.
        /// </summary>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Shows answers as a numbered list with the default preselected and maps the chosen index
        /// back to an answer. For example, with choices {Yes, No, Cancel} and default No, entry 1
        /// is preselected, and typing 2 returns Cancel.
        /// </summary>
        private PromptResult PromptInternal(string stMessage, PromptResult defaultResult, params PromptResult[] choices)
        {
            // 1 Convert results into their display form
            string[] options = Array.ConvertAll(choices, Localize);
            // 2 Update prompt so that it reflects the default value
            int defaultChoice = Array.IndexOf(choices, defaultResult);
            // Cancelling is turned off here, so MultipleChoicePrompt never returns -1.
            int realChoice = MultipleChoicePrompt(stMessage, options, defaultChoice, false, string.Empty);
            // 3 Convert the user's choice into the appropriate result
            return choices[realChoice];
        }

        /// <summary>
        /// Details handlers have no effect on the console; this is the same as a plain Prompt.
        /// </summary>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler? detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler? detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler? detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler? detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler? detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler? detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Nothing is stored, so there is nothing to reset.
        /// </summary>
        public void ResetStoredResult(string stStoredResultKey)
        {
        }

        public void Warning(string stMessage)
        {
            // Warnings use the Resources.Warning format and go to standard error, like errors.
            Console.Error.WriteLine(Resources.Warning, stMessage);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler? detailsClickHandler, EventArgs detailsClickArgs)
        {
            Warning(stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler? detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        #endregion        

        /// <summary>
        /// Checked on every prompt call, so it can be switched on or off between prompts.
        /// </summary>
        public bool Silent { get; set; }
    }
}
