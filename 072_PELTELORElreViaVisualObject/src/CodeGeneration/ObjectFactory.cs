/*
 * Supplies this visualization variant's concrete code generation helpers behind base types. Each
 * Create method builds one helper from the stored context, or from its LMHelp captured at
 * construction. CreateDynamicInstancesList instead uses the context argument it is given.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    class ObjectFactory : ICodegenerationObjectFactory
    {
        private LanguageModelHelper _lmHelp;
        private CodeGenContext _context;

        internal ObjectFactory(CodeGenContext context)
        {
            Debug.Assert(context != null, "context != null");
            _context = context;
            _lmHelp = context.LMHelp;
        }

        public VisuBlobElemIdInitialization_Base CreateBlobElemIdInit(string varName)
        {
            return new VisuBlobElemIdInitialization(_lmHelp, varName);
        }

        public MultipleUsageInstances_Base CreateMultipleUsageInstances(IUniqueNameProvider namesProv)
        {
            return new MultipleUsageInstances(namesProv, _context);
        }

        public DynamicInstancesList_Base CreateDynamicInstancesList(CodeGenContext context, ComplexElementInitialization_Base complexElementInit)
        {
            return new DynamicInstancesList(context, complexElementInit);
        }
    }
}
