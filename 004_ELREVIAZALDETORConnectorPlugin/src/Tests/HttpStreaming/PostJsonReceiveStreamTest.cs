/*
 * Posts a JSON value to the test route and checks that the response body, read as a stream,
 * matches what was sent. ServerHelper makes the request and hands the response stream to the
 * callback. The callback reads the stream to its end and reports whether the text matches, and
 * that result decides whether the test passes.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.HttpStreaming
{
    class PostJsonReceiveStreamTest : AbstractHttpStreamingTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "PostJsonReceiveStreamTest";

        public override string Execute(IAutomationPlatformTestContext context)
        {
            try
            {
                string sendValue = "HelloWorld";
                // The same string is both the value posted and the value expected back.
                string receiveValue = sendValue;
                string route = $"api/test/post-json-receive-stream";
                string returnValue = null;

                // Records the body in returnValue as well as returning the comparison, so the raw
                // text is still available after the call.
                Func<Stream, Task<bool>> jsonFromStreamFunc = async stream =>
                {
                    // The final true leaves the response stream open, so ServerHelper keeps
                    // control of disposing it. The reader does not look for a byte-order mark.
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, false, 2048, true))
                    {
                        string responseData = await reader.ReadToEndAsync().ConfigureAwait(false);
                        returnValue = responseData;
                        // The comparison is against the bare text, so the server must return
                        // HelloWorld without JSON quotes for the test to pass.
                        if (returnValue == sendValue)
                            return true;
                        return false;
                    }
                };

            
                //! test to post json object and get stream
                bool isEqual = Helpers.ServerHelper.Instance(GetBaseUri(context)).PostJsonWithStreamResponse<string, bool>(route, receiveValue, jsonFromStreamFunc);

                if (!isEqual)
                {
                    throw new TestFailedException("Could not receive stream.");
                }
                else 
                {
                    return $"{Title} OK";
                }
            }
            catch (Exception e)
            {
                throw new TestFailedException(e.Message);
            }
        }
    }
}
