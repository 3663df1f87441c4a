/*
 * Collects the assignments needed to redraw a frame by walking a visual element's type node tree.
 * Initialize must run first: it stores the tree, creates the result list, attaches an online
 * variable reference factory to the visualization data and hands the arguments and a dynamic array
 * delegate to the base collector. Each read of FrameAssignments clears the list and runs the base
 * traversal again, and that traversal calls back into the AddUpdateAssignmentIfNecessary overrides
 * here. Those overrides add an assignment for every non-null value except strings that contain
 * "toggle/tap variable", so the list holds whatever the latest traversal produced.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualPaintCommands;
using _3S.ElreVia.ConvertedIECCode;
using _3S.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using _3S.ElreVia.LanguageModel.OnlineValues;
using _3S.ElreVia.ExpressionEvaluation;
using _3S.ElreVia.VisuGenerated;
using VisualElem = _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>
    /// Traverse type node tree and collect update assignments that need to an update frame only.
    /// </summary>
    /// <remarks>
	/// Has to be used to inizalize update rect with changed values of underlying visual elements.
    /// </remarks>
	[TypeGuid("{1D518581-58A4-4343-927B-6EBFB0C75BDE}")]
	internal class TypeNodeCollectorFrame : TypeNodeCollector, IFrameAssignmentsCollector 
	{

		/// <summary>
		/// Set by Initialize and walked again on every read of FrameAssignments.
		/// </summary>
		private VisualElem.ITypeNodeTree _treeToCheck;
		/// <summary>
		/// Created by Initialize and filled only by AddUpdateAssignmentIfNecessaryUnchecked during
		/// a traversal.
		/// </summary>
		private List<IAssignment> _assignments;
        
		#region IFrameAssignmentCollector Member

		/// <summary>
		/// Every read traverses the tree again and refills the list with the current assignments.
		/// </summary>
		public IAssignment[] FrameAssignments
		{
            get
            {
                IUpdateAssignment[] outUpdateAssignments;
                IAssignment[] outAssignments;
                // Clearing before the traversal keeps assignments from an earlier read from
                // showing up a second time.
                if (_assignments != null)
                    _assignments.Clear();
                // The out arrays of the base traversal are discarded; the result is only what the
                // overrides below added to _assignments.
                CollectAssignments(_treeToCheck, 0, out outAssignments, out outUpdateAssignments);

                // When nothing was collected, the getter returns a new zero-length array instead
                // of null.
                if (_assignments == null || _assignments.Count <= 0)
                    return new IAssignment[0];

                return _assignments.ToArray();
            }
		}

		#endregion

        #region TypeNodeCollector 
		public void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree typeNodes)
		{
			_treeToCheck = typeNodes;
			_assignments = new List<IAssignment> ();

			// The cast requires the instance's VisualizationData to be the concrete
			// VisualizationData class; any other type throws InvalidCastException.
			VisualizationData visuData = (VisualizationData)createArguments.VisualizationInstance.VisualizationData;
			// Each Initialize attaches a fresh factory, bound to the search application, to the
			// visualization data before any traversal can use it.
			IOnlineVarRefCreateArgumentsFactory ovVarRefCreArgsFact = APEnvironment.CreateOnlineVarRefCreateArgumentsFactory();
			ovVarRefCreArgsFact.Initialize(createArguments.VisuSearchApplication);
			visuData.SetOnlineVarRefCreateArgumentsFactory(ovVarRefCreArgsFact);

			IVisualisationFactory factory = new Visualisation.VisualisationFactory();
			VisualizationNodeProcessor nodeProcessor = new VisualizationNodeProcessor();
			nodeProcessor.Initialize(factory, new Visualisation.VisualisationFactoryCreateArguments(createArguments));
			IDynamicArrayProcessorDelegate dynamicArrayDelegate = new DynamicArrayProcessor();
			dynamicArrayDelegate.Initialize(createArguments);

			// Hands control to the base collector with default evaluation; dynamic arrays met
			// during traversal go to the delegate created above.
			this.Initialize(createArguments, dynamicArrayDelegate, EvaluationType.Default);
		}

        protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, Object value, long lSourcePosition)
        {
            // The short overload forwards with no array element and no key.
            AddUpdateAssignmentIfNecessary(typeNode, lId, stCompletePath, value, lSourcePosition, null, null);
        }

		protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, Object value, long lSourcePosition, object arrayElement, string stKey)
		{
			// The array element and key are dropped, so members of an array are handled like any
			// other node.
			AddUpdateAssignmentIfNecessaryUnchecked( typeNode, lId, stCompletePath, value, lSourcePosition );
		}

		protected override void AddUpdateAssignmentIfNecessaryUnchecked (ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
		{
            string sVal = value as string;
            // Matching is an ordinal, case-sensitive substring test; any string value that
            // contains this phrase produces no assignment at all.
            if (sVal != null && sVal.Contains("toggle/tap variable"))
            {
                return;
            }
			// Null values are also skipped, so only concrete values reach the frame list.
			if(value != null)
			{
				Assignment assignment = new Assignment();
				// Whether an expression is allowed and the type name both come from the node, the
				// same way the other collectors build their assignments.
				assignment.Initialize(lId, value, stCompletePath, IsExpressionAllowed(typeNode), lSourcePosition, typeNode.Type.Name);
				_assignments.Add(assignment);
			}
                
		}
        /// <summary>
        /// Handle special cases for basic type nodes.
        /// </summary>
        /// <param name="node">The type node to be specially handled.</param>
        /// <returns>True, when a special case was identified and handled, else otherwise.</returns>
        protected override bool BasicTypeNodeSpecialHandling(IBasicTypeNode node)
        {
            // No basic node is special-cased here, so every basic node takes the normal assignment
            // path.
            return false;
        }

        protected override object GetVisualizationNodeInDynamicArrayAssignments(ITypeNode tnVisuNodeParent, out bool bPreventAssignment)
        {
            // Always reports that the assignment must be prevented and returns no visualization
            // node for nodes inside dynamic arrays.
            bPreventAssignment = true;
            return null;
        }
        protected override bool IsCollectingInitAssignmentsOnly()
        {
            // Tells the base that update assignments are wanted, not only init assignments.
            return false;
        }


		#endregion
	}
}
