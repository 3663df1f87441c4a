using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using ELREVIA.ZALDETOR.Connector;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    public partial class ConnectToServerCommand
    {
        /// <summary>
        /// Connects the project; when it fails part way the user may try again, and the retry
        /// information makes the next try reuse what the failed one already created on the server.
        /// A cancel by the user ends it quietly.
        /// </summary>
        private void ExecuteBatchRetryLoop(string[] arguments, CommonProjectInfo projectInfo, string projectName, IReadOnlyList<IMetaObjectStub> applications, IProgressCallback progress, ProjectSyncRetryInformation retryInfo)
        {
            while (true)
            {
                try
                {
                    var result = APEnvironment.ZaldetorWorkflowService.ConnectProjectToServer(projectInfo, projectName, applications, progress, retryInfo);
                    ZALDETORMessage.CreateAndAddMessage($"{result.DBProject.Name}: {result.DBCommit.ID}", projectInfo.ProjectHandle);
                    return;
                }
                catch (ZALDETORUserCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (APEnvironment.MessageService.Prompt(Resources.RetryProjectSyncMessage, PromptChoice.RetryCancel, PromptResult.Cancel, "ZaldetorCmdConnect_ExecuteBatch_Retry") != PromptResult.Retry)
                    {
                        APEnvironment.MessageService.Error(ExceptionHelper.FormatException(ex), "ZaldetorCmdConnect_ExecuteBatch", arguments, ex);
                        return;
                    }
                }
            }
        }
    }
}
