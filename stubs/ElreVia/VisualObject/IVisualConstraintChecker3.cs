// Stand-in for the host platform: a visualization check that is also told the project, application and visual manager
// of the check run.
using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualConstraintChecker3 : IVisualConstraintChecker2
    {
        void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle, int nProjectHandle, Guid gdApplication, Guid gdVisuManager);
    }
}
