/*
 * Sends JSON requests to a web service synchronously and wraps each outcome in an HttpResult,
 * which holds either a result or an HttpError with a message meant for display. A Connection joins
 * its base URL with each path and adds a bearer token when the account has one. It turns error
 * statuses and the caught transport, timeout and parse failures into failed results instead of
 * exceptions.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Fork.Accounts;

namespace Fork.Utils.Http
{
    public class HttpError
    {
        public string FriendlyMessage { get; }

        public HttpError(string friendlyMessage)
        {
            FriendlyMessage = friendlyMessage;
        }
    }

    public class HttpResult<T>
    {
        public T Result { get; }
        public HttpError Error { get; }
        /// <summary>
        /// Success means only that no error is set, so a Success holding a null result still counts
        /// as succeeded.
        /// </summary>
        public bool Succeeded => Error == null;

        HttpResult(T result, HttpError error)
        {
            Result = result;
            Error = error;
        }

        public static HttpResult<T> Success(T result) => new HttpResult<T>(result, null);

        public static HttpResult<T> Failure(HttpError error) => new HttpResult<T>(default, error);
    }

    /// <summary>
    /// Requests to one web service, with an account's credentials.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// One client shared by every connection, as HttpClient is meant to be reused across
        /// requests.
        /// </summary>
        static readonly HttpClient Client = new HttpClient();

        readonly string _baseUrl;
        readonly PrivateAccessTokenAuthentication _authentication;

        public Connection(string baseUrl, PrivateAccessTokenAuthentication authentication)
        {
            // Trailing slashes are dropped so that a path starting with '/' leaves exactly one
            // slash between base and path.
            _baseUrl = baseUrl.TrimEnd('/');
            _authentication = authentication;
        }

        /// <summary>
        /// Posts body as JSON to path under the base URL and gives the JSON answer.
        /// </summary>
        public HttpResult<JsonNode> PostJson(string path, JsonNode body)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, _baseUrl + path)
            {
                Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")
            };
            // Without a token the request goes out with no Authorization header.
            if (_authentication?.Token != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _authentication.Token);

            try
            {
                using var response = Client.Send(request);
                // The message names the base URL and numeric status, ending for example in
                // "answered 500 Internal Server Error".
                if (!response.IsSuccessStatusCode)
                    return HttpResult<JsonNode>.Failure(new HttpError($"{_baseUrl} answered {(int)response.StatusCode} {response.ReasonPhrase}"));

                using var reader = new StreamReader(response.Content.ReadAsStream());
                return HttpResult<JsonNode>.Success(JsonNode.Parse(reader.ReadToEnd()));
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is TaskCanceledException || exception is JsonException)
            {
                // Exceptions of other types still reach the caller.
                return HttpResult<JsonNode>.Failure(new HttpError(exception.Message));
            }
        }
    }
}
