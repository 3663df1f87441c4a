/*
 * Constraint checker that adds a warning when an image-typed node of a visualization element has a
 * static image id that the image pool check flags. The project handle and object guid it passes on
 * come from the five-argument Init, which must run before Check.
 */
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using _3S.ElreVia.VisualStyles;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject
{
	internal class UnresolvedStaticImageIDConstraintChecker : BaseConstraintChecker, IVisualConstraintChecker2
	{
		private IVisualErrorHandler _errorHandler;

		private IVisualConstraintCheckerCache _constraintCheckerCache;

		private IMetaObject _metaObject;

		public UnresolvedStaticImageIDConstraintChecker()
		{
		}

		public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
		{
			_errorHandler = errorHandler;
		}

		public override bool CheckOnlyElement()
		{
			return false;
		}

		public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
			if (CompilerVersions.LT_V35_8)
				return;

			// Only check EditorType images with static ids
			if (!node.Attributes.HasAttribute("EditorType"))
				return;
			// Only these three editor types pass on.
			if (node.Attributes.GetAttributeValue("EditorType") != "Image" &&
				node.Attributes.GetAttributeValue("EditorType") != "ImageWithDefaultValue" &&
				node.Attributes.GetAttributeValue("EditorType") != "ImageConstantOrVariable")
				return;
			// The node must also be a basic type node, because both the warning test and the
			// source position take an IBasicTypeNode.
			IBasicTypeNode btn = node as IBasicTypeNode;
			if (btn == null)
			{
				return;
			}

			// A new image pool searcher is created for every node that reaches this point.
			if (VisuUtilities.StaticImageCheckUtils.ShouldAddWarning(
				_metaObject.ProjectHandle, _metaObject.ObjectGuid, btn, APEnvironment.CreateImagePoolSearcher()))
			{
				_errorHandler.AddError(VisualErrorSeverity.Warning, Strings.Warning_ConstraintChecker_UnresolvedStaticImageId, GetSourcePosition(iElemIndexOrID, btn));
			}
		}

		#region IVisualConstraintChecker Members

		/// <summary>
		/// This overload also sets the error handler, so the two-argument Init is not needed after
		/// it.
		/// </summary>
		public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle)
		{
			_constraintCheckerCache = constraintCheckerCache;
			_metaObject = metaObject;
			_errorHandler = errorHandler;
		}

		#endregion
	}
}
