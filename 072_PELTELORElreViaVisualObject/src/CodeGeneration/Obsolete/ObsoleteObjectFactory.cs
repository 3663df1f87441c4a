/*
 * Creates the textual variants of the code generation helpers. The context given at construction
 * goes to the multiple-usage instances, while the dynamic instance list receives its context on
 * each call.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class ObsoleteObjectFactory : ICodegenerationObjectFactory
	{
		private CodeGenContext _context;

		internal ObsoleteObjectFactory(CodeGenContext context)
		{
			System.Diagnostics.Debug.Assert(context != null, "context != null");

			_context = context;
		}


		#region ICodegenerationObjectFactory Members

		public VisuBlobElemIdInitialization_Base CreateBlobElemIdInit(string varName)
		{
			return new VisuBlobElemIdInitialization_Textual(varName);
		}

		public MultipleUsageInstances_Base CreateMultipleUsageInstances(IUniqueNameProvider dynInsts)
		{
			return new MultipleUsageInstances_Textual(dynInsts, _context);
		}

		public DynamicInstancesList_Base CreateDynamicInstancesList(CodeGenContext cgContext, ComplexElementInitialization_Base complexElementInit)
		{
			return new DynamicInstancesList_Textual(cgContext, complexElementInit);
		}

		#endregion
	}
}
