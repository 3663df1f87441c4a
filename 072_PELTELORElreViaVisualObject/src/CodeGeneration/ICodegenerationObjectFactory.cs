namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>Hands out the implementations of the code generation's base classes, bound to one context.</summary>
    internal interface ICodegenerationObjectFactory
    {
        VisuBlobElemIdInitialization_Base CreateBlobElemIdInit(string varName);

        MultipleUsageInstances_Base CreateMultipleUsageInstances(IUniqueNameProvider namesProv);

        DynamicInstancesList_Base CreateDynamicInstancesList(CodeGenContext context, ComplexElementInitialization_Base complexElementInit);
    }
}
