// Stand-in for the host platform: a visualization check that is told the checked object and the check run's cache.
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualConstraintChecker2 : IVisualConstraintChecker
    {
        void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle);
    }
}
