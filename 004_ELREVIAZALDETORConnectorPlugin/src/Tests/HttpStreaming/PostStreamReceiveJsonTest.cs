/*
 * Serializes a string to JSON, writes it into a memory stream, and posts that stream to the test
 * route. ServerHelper deserializes the JSON response into an object. The test fails when no object
 * comes back or when the object's text differs from the value sent.
 */
using System;
using System.IO;
using System.Text;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.HttpStreaming
{
    class PostStreamReceiveJsonTest : AbstractHttpStreamingTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "PostStreamReceiveJsonTest";

        public override string Execute(IAutomationPlatformTestContext context)
        {
            try
            {
                string sendValue = "HelloWorld";
                string route = $"api/test/post-stream-receive-json";
                // An empty query string, so only the route selects the endpoint.
                string query = "";

                //! used for sending
                using MemoryStream sendStream = new MemoryStream();

                //! write the json object to sendStream
                string objectSeserialized = JsonConvert.SerializeObject(sendValue);
                // leaveOpen is true, so disposing the writer flushes its bytes into sendStream and
                // leaves the stream open for the post.
                using (StreamWriter writer = new StreamWriter(sendStream, Encoding.UTF8, 2048, true))
                {
                    writer.Write(objectSeserialized);
                }

                //! test to send stream and receive json
                object resultObject = Helpers.ServerHelper.Instance(GetBaseUri(context)).PostStreamWithJsonResponse<object>(route, query, sendStream);

                if (resultObject == null)
                {
                    throw new TestFailedException("Could not receive JSON.");
                }
                else if (resultObject.ToString() != sendValue.ToString())
                {
                    throw new TestFailedException("Test FAILED");
                }

                return $"{Title} OK";
            }
            catch (Exception e)
            {
                throw new TestFailedException(e.Message);
            }
        }
    }
}
