// Stand-in for the host platform: the refactoring service: its helper applies rename and remove
// operations to the references in object texts (CrossReference, RefactoringOperation); the plug-ins'
// providers add the operations that follow from a refactoring.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Refactoring;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{B1A09F8E-7D6C-45B5-E4D3-C2B1A09F8E7D}")]
    [SystemInterface("_3S.ElreVia.Refactoring.IRefactoringService")]
    public class RefactoringService : IRefactoringService, IRefactoringHelper3
    {
        public object Helper => this;

        public IRefactoringFactories Factories { get; } = new OperationFactories();

        private sealed class OperationFactories : IRefactoringFactories
        {
            /// <summary>The signature is the one the language-model manager finds for the object.</summary>
            public IRefactoringRenameVariableOperation CreateRenameVariableOperation(Guid objectGuid, string stOldName, string stCategory, string stNewName)
            {
                return new RenameVariableOperation(stOldName, stNewName) { Signature = _3S.ElreVia.Core.SystemInstances.LanguageModelMgr.FindSignature(objectGuid, out _), ObjectGuid = objectGuid };
            }
        }

        /// <summary>The operations of a refactoring with those that follow from them: as the host does, each plug-in's
        /// provider of dependent refactorings adds its own.</summary>
        public IList<IRefactoringOperation> CollectDependentRefactorings(params IRefactoringOperation[] operations)
        {
            var args = new RefactoringCollectDependingRefactoringsEventArgs(operations);
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IProvideDependentRefactorings).FullName))
                ComponentManager.Singleton.CreateInstance<IProvideDependentRefactorings>(guid).ProvideDependentRefactorings(args);
            return args.Operation.ToList();
        }

        public ICrossRefCollection CreateCrossRefCollection(ICrossReferenceNode[] nodes, IRefactoringOperation operation)
        {
            var collection = new CrossRefCollection();
            foreach (ICrossReferenceNode node in nodes)
                collection.Add(node, operation);
            return collection;
        }

        /// <summary>Each rename replaces the old name at its reference: the line of the reference's position
        /// (the line's id), at the reference's offset from the line's start.</summary>
        public bool PerformRenameInText(ICrossRefCollection crossReferences, TextDocument.ITextDocument source, TextDocument.ITextDocument target)
        {
            bool bChanged = false;
            foreach (ICrossReferenceNode node in crossReferences.OrderByDescending(n => n.Position).ThenByDescending(n => n.PositionOffset))
            {
                if (!(crossReferences[node] is IRefactoringRenameOperation rename))
                    continue;
                int nLine = source.FindLineById(node.Position);
                if (nLine < 0)
                    continue;
                int nOffset = source.GetLineStartOffset(nLine) + node.PositionOffset;
                if (!string.Equals(source.GetText(nOffset, rename.OldName.Length), rename.OldName, StringComparison.OrdinalIgnoreCase))
                    continue;
                target.Remove(nOffset, rename.OldName.Length);
                target.Insert(nOffset, rename.NewName);
                bChanged = true;
            }
            return bChanged;
        }

        /// <summary>A rename replaces the old name at each reference of the position; a remove empties the text.</summary>
        public bool PerformStandardOperationForTextSnippet(RefactoringExecutionPerformerEventArgs e, ICrossRefCollection crossReferences, Guid objectGuid, long nPosition, ref string stText)
        {
            bool bChanged = false;
            foreach (ICrossReferenceNode node in crossReferences.Where(n => n.Position == nPosition).OrderByDescending(n => n.PositionOffset))
            {
                if (crossReferences[node] is IRefactoringRenameOperation rename
                    && string.Compare(stText, node.PositionOffset, rename.OldName, 0, rename.OldName.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    stText = stText.Substring(0, node.PositionOffset) + rename.NewName + stText.Substring(node.PositionOffset + rename.OldName.Length);
                    bChanged = true;
                }
                else if (crossReferences[node] is IRefactoringRemoveVariableOperation)
                {
                    stText = string.Empty;
                    bChanged = true;
                }
            }
            return bChanged;
        }
    }
}
