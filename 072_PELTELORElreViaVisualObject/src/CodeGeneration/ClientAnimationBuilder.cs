using System;
using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The client side animations of an overlay visualization: the element assignment generators hand it the
    /// animation pointers of the current element (Handle) instead of assigning them themselves; once the dynamic
    /// instances are known (AddDynamicInstances) it makes the statements that point each element's animation at its
    /// instance, for the start of the element initialization and for before the elements' update.
    /// </summary>
    internal class ClientAnimationBuilder
    {
        private readonly CodeGenContext _context;

        /// <summary>The animation pointers handed over, with the element they belong to, in the order they came.</summary>
        private readonly List<Tuple<FlatVisualElementEntry, IPointerTypeNode>> _animations = new List<Tuple<FlatVisualElementEntry, IPointerTypeNode>>();

        internal ClientAnimationBuilder(CodeGenContext context)
        {
            Debug.Assert(context != null, "context != null");
            _context = context;
            InitStatements = context.LMHelp.CreateSequenceStatement();
            UpdateStatements = context.LMHelp.CreateSequenceStatement();
        }

        /// <summary>The element whose assignments are generated now.</summary>
        internal FlatVisualElementEntry CurrentFlatVisualElementEntry { get; set; }

        /// <summary>The statements for the start of the element initialization.</summary>
        internal ISequenceStatement2 InitStatements { get; }

        /// <summary>The statements for before the elements' update.</summary>
        internal ISequenceStatement2 UpdateStatements { get; }

        /// <summary>
        /// Takes over the animation pointer of the current element; false (the caller assigns it) where no element is
        /// current or the node is no pointer to an animation. A pointer is taken once however often it is handed.
        /// </summary>
        internal bool Handle(IPointerTypeNode node)
        {
            Debug.Assert(node != null, "node != null");
            if (CurrentFlatVisualElementEntry == null || !node.IsPointerToAnimation)
                return false;

            if (!_animations.Exists(a => a.Item1.Element == CurrentFlatVisualElementEntry.Element && a.Item2.CompletePath == node.CompletePath))
                _animations.Add(Tuple.Create(CurrentFlatVisualElementEntry, node));
            return true;
        }

        /// <summary>
        /// Makes the statements of the animations taken over, with their instances from the list: the pointer is
        /// pointed at the instance (REF=), at init and again before each update. An animation without an instance (a
        /// column without a value) gets none.
        /// </summary>
        internal void AddDynamicInstances(DynamicInstancesList instances)
        {
            Debug.Assert(instances != null, "instances != null");
            LanguageModelHelper lmHelp = _context.LMHelp;

            foreach (var animation in _animations)
            {
                IExpression instance = instances.GetInstance(animation.Item2);
                if (instance == null)
                    continue;

                InitStatements.AddStatement(lmHelp.CreateAddressAssignStatment(PointerAccess(animation.Item1, animation.Item2), lmHelp.Duplicate(instance), false));
                UpdateStatements.AddStatement(lmHelp.CreateAddressAssignStatment(PointerAccess(animation.Item1, animation.Item2), lmHelp.Duplicate(instance), false));
            }
        }

        /// <summary>The element instance's member that the node names (instance.a.b for the path a.b).</summary>
        private IExpression PointerAccess(FlatVisualElementEntry entry, ITypeNode node)
        {
            LanguageModelHelper lmHelp = _context.LMHelp;
            IExpression access = lmHelp.CreateVarExpr(entry.Element.InstanceName);
            foreach (string stPart in node.CompletePath.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                access = lmHelp.Builder.CreateCompoAccessExpression(null, access, lmHelp.CreateVarExpr(stPart));
            }
            return access;
        }
    }
}
