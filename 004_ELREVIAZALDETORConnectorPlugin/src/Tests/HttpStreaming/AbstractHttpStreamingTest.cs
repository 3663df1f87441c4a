/*
 * Base class for the HTTP streaming tests. It marks every case as active, puts it in the
 * "HttpStreaming" category, and gives derived tests the server base URI that their ServerHelper
 * calls use.
 */
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.HttpStreaming
{
    public abstract class AbstractHttpStreamingTest : IAutomationPlatformTestCase
    {
        public abstract string Title { get; }
        /// <summary>
        /// A readonly instance field, not a constant, that holds the name of the default test
        /// environment.
        /// </summary>
        public readonly string DefaultTestEnvironment = "HttpStreamingTest";
        public abstract string Execute(IAutomationPlatformTestContext context);
        public bool Active => true;
        private readonly Uri _fallBackURI = new Uri("http://localhost:8000");
        private static readonly string[] CATEGORIES = { "HttpStreaming" };
        public virtual IEnumerable<string> Categories => CATEGORIES;

        /// <summary>
        /// Uses the "ServerUrl" global variable when the execution context implements
        /// IExecutionContext2 and the variable is a string. Otherwise it returns the localhost:8000
        /// fallback. A set but malformed URL makes the Uri constructor throw.
        /// </summary>
        public Uri GetBaseUri(IAutomationPlatformTestContext context)
        {
            var executionContext = context.ExecutionContext as IExecutionContext2;
            var url = executionContext?.GlobalVariables.Get("ServerUrl") as string;

            if (url != null)
            {
                return new Uri(url);
            }

            // fallback if no server URL is set
            return _fallBackURI;
        }
    }
}
