/*
 * Callback for boot application checks: reports no applications or no valid ones, and decides
 * through its result about partly invalid sets.
 */
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IZaldetorBootAppCheckCallback
	{
		void NoApplicationsFound(int projectHandle);
		void NoValidApplicationsFound(IReadOnlyCollection<IMetaObjectStub> filteredApplications);
		bool SomeInvalidApplicationsFound(IReadOnlyList<IMetaObjectStub> remaining, IReadOnlyCollection<IMetaObjectStub> toSkip);
	}
}
