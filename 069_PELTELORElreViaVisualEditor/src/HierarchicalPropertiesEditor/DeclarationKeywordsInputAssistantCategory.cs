/*
 * Implements the declaration-keyword category by asking a language scanner for all IEC keywords
 * and keeping those the assigned CallbackOperator accepts, so its content is decided entirely by
 * that callback. Sorting and structured view are fixed off, GetFlag always answers false, and
 * SetFlag ignores its input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class DeclarationKeywordsInputAssistantCategory : IDeclarationKeywordsInputAssistantCategory
    {
        /// <summary>
        /// Stays null until CallbackOperator is set; while null, every keyword is rejected.
        /// </summary>
        private AcceptOperatorEventHandler _callbackOperator;

        public AcceptOperatorEventHandler CallbackOperator
        {
            set
            {
                _callbackOperator = value;
            }
        }

        public bool Sorted
        {
            get
            {
                return false;
            }
        }

        public string Name
        {
            get;
            set;
        }

        public bool EnableStructuredView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reports non-empty without checking, even when the callback would reject every keyword.
        /// </summary>
        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return false;
        }
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            // A scanner over empty text, used only for its keyword list and keyword texts.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);

            Operator[] ops = scanner.GetKeywords(IECLanguage.IEC);
            List<IInputAssistantItem> toReturn = new List<IInputAssistantItem>();
            // A null keyword list gives an empty array.
            if (ops != null)
            {
                foreach (Operator op in ops)
                {
                    string stOperator = scanner.GetOperatorText(op);
                    if (DeclarationKeywordsCallback(op, stOperator))
                    {
                        // Each accepted keyword text becomes one item with the
                        // DateTimePlaceholderSmall icon.
                        IInputAssistantItem item = new SingleNameInputAssistentItem(stOperator, Icons.DateTimePlaceholderSmall);
                        toReturn.Add(item);
                    }
                }
            }

            return toReturn.ToArray();
        }
        public void SetFlag(CategoryFlags cfFlags, bool bSetTrue)
        {
        }
        public bool GetFlag(CategoryFlags cfFlag)
        {
            return false;
        }

        private bool DeclarationKeywordsCallback(Operator op, string stOperator)
        {
            // Short-circuits so that a missing callback gives false instead of a null delegate
            // call.
            return _callbackOperator != null && _callbackOperator(op, stOperator);
        }
    }
}
