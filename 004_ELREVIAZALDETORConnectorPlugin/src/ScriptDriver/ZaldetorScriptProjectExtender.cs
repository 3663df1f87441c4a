/*
 * Extends script project objects with a "zaldetor" extension. The host asks which types can be
 * extended and gets only IScriptProject. For each matching object it receives a new
 * ZaldetorScriptProjectExtension built from the project handle and the injected services. When no
 * projects driver is available, no extension is produced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Git.GitIntegration;
using _3S.ElreVia.ScriptEngine;
using _3S.ElreVia.ScriptEngine.BasicFunctionality;
using JetBrains.Annotations;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.ScriptDriver
{
	/// <summary>
	/// Adds a "zaldetor" extension to script project objects. The fixed type GUID identifies this
	/// extender to the host.
	/// </summary>
	[TypeGuid("{4033F277-6AFB-4776-AD49-7488F3EBE7D4}")]
	public class ZaldetorScriptProjectExtender : AbstractScriptDriverBase, IObjectExtender
	{
		/// <summary>
		/// The only type this extender declares it can extend; returned through ExtendableTypes.
		/// </summary>
		private static readonly System.Collections.ObjectModel.ReadOnlyCollection<Type> SUPPORTED_TYPES =
			new System.Collections.ObjectModel.ReadOnlyCollection<Type>(new[] { typeof(IScriptProject) });

		private readonly IZaldetorWorkflowService _workflowService;
		private readonly IZaldetorRestApiService _restApiService;
		private readonly IGitIntegration _gitIntegration;
		private readonly IScriptDriverProjects _projectDriver;
		private readonly IEngine _engine;

		/// <summary>
		/// Host-facing constructor; several of the APEnvironment accessors it uses may return null.
		/// </summary>
		[ExcludeFromCodeCoverage]
		public ZaldetorScriptProjectExtender()
			: this(APEnvironment.ScriptEngineOrNull, APEnvironment.ZaldetorWorkflowService, APEnvironment.ZaldetorRestApiService, APEnvironment.GitIntegrationOrNull, APEnvironment.ScriptDriverProjectsOrNull, APEnvironment.Engine, AsyncHelper.DefaultInstance)
		{
		}

		/// <summary>
		/// Workflow, REST API and engine services are required and throw ArgumentNullException when
		/// null. Git integration and the projects driver are stored as given and may be null.
		/// </summary>
		public ZaldetorScriptProjectExtender(
			[NotNull]IScriptEngine scriptEngine,
			[NotNull] IZaldetorWorkflowService workflowService,
			[NotNull] IZaldetorRestApiService restApiService,
			IGitIntegration gitIntegration,
			[NotNull] IScriptDriverProjects projectDriver,
			[NotNull] IEngine engine,
			IMessageLoopAwaiter awaiter)
			: base(awaiter)
		{
			_workflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
			_restApiService = restApiService ?? throw new ArgumentNullException(nameof(restApiService));
			_gitIntegration = gitIntegration;
			_projectDriver = projectDriver;
			_engine = engine ?? throw new ArgumentNullException(nameof(engine));
		}

		public IEnumerable<object> GetExtensions<T>([NotNull] IExtendedObject<T> extendedObject) where T : IBaseObject<T>
		{
			// A null projects driver turns the extender into a no-op, returning an empty sequence
			// instead of an extension.
			if (_projectDriver == null)
				yield break;

			// Any other base object type yields nothing; every call creates a new extension, so
			// extensions are not cached per project.
			if (extendedObject.BaseObject is IScriptProject project)
				yield return new ZaldetorScriptProjectExtension(project.handle, _workflowService, _restApiService, _projectDriver, _engine, _gitIntegration, MessageLoopAwaiter);
		}

		/// <summary>
		/// Exposes the static read-only collection, so callers cannot change the supported types.
		/// </summary>
		public IEnumerable<Type> ExtendableTypes => SUPPORTED_TYPES;
	}
}
