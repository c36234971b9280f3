/*
 * Sends a patch to a chat completions endpoint through the shared Connection and turns the reply
 * into an AiAnswer or an HttpError. The request body names the fixed model and carries two
 * messages: a system message with the fixed instruction, then a user message with the patch. The
 * answer text is read from the first choice's message content.
 */
using System.Text.Json.Nodes;
using Fork.Jobs;
using Fork.Utils.Http;

namespace Fork.Accounts.AiServices
{
    public class AiAnswer
    {
        public string Message { get; }

        public AiAnswer(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Asks the chat completions endpoint of an OpenAI service.
    /// </summary>
    public class OpenAiService
    {
        const string Model = "gpt-4o-mini";
        const string CodeReviewInstruction = "You are an experienced code reviewer. Review the patch that follows: "
            + "point out bugs, risks and improvements, briefly and with the file and line they concern.";

        readonly Connection _connection;

        public OpenAiService(Connection connection)
        {
            _connection = connection;
        }

        public HttpResult<AiAnswer> CodeReview(string patch, JobMonitor monitor)
        {
            var body = new JsonObject
            {
                ["model"] = Model,
                ["messages"] = new JsonArray(
                    new JsonObject { ["role"] = "system", ["content"] = CodeReviewInstruction },
                    new JsonObject { ["role"] = "user", ["content"] = patch })
            };

            var result = _connection.PostJson("/v1/chat/completions", body);
            // A failed post passes the connection's own HttpError on unchanged.
            if (!result.Succeeded)
                return HttpResult<AiAnswer>.Failure(result.Error);

            // Each step is null-conditional, so a missing key at any level gives null instead of
            // an exception, and the null becomes the failure below.
            var message = result.Result?["choices"]?[0]?["message"]?["content"]?.GetValue<string>();
            return message == null
                ? HttpResult<AiAnswer>.Failure(new HttpError("The service's answer holds no message"))
                : HttpResult<AiAnswer>.Success(new AiAnswer(message));
        }
    }
}
