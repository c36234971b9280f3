/*
 * Tests the AI code review end to end. The first test points the service at a local HTTP listener
 * that answers two requests, with 200 and then 500. It checks the request path, the credentials
 * and the patch, and that a failing status becomes an error. The second test builds a clone whose
 * main and feature branches diverge and checks that the reviewed range covers only the feature's
 * changes.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Fork.Accounts;
using Fork.Accounts.AiServices;
using Fork.Git;
using Fork.Git.Commands;
using Fork.Git.Commands.LeanBranching;
using Fork.Utils.Http;
using Xunit;

namespace Fork.Tests
{
    public class CodeReviewTests
    {
        [Fact]
        public async Task CodeReviewSendsThePatchAndGivesTheAnswerOrTheFailure()
        {
            // Binding port 0 lets the system choose a free port, which is released again for the
            // HttpListener to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var baseUrl = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();

            // The service stand-in answers from what it received: path, credentials, patch lines.
            var server = Task.Run(() =>
            {
                // Exactly two requests are served, in this order, matching the two CodeReview
                // calls below.
                foreach (var status in new[] { 200, 500 })
                {
                    var context = listener.GetContext();
                    var request = JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                    // The patch is read from the second message, so the service must send it after
                    // one earlier message.
                    var patch = request["messages"][1]["content"].GetValue<string>();
                    // The answer echoes what arrived, so the assertions below show what the
                    // service sent.
                    var summary = $"{context.Request.Url.AbsolutePath} {context.Request.Headers["Authorization"] ?? "anonymous"}: {patch.Split('\n').Length} lines";
                    var answer = new JsonObject { ["choices"] = new JsonArray(new JsonObject { ["message"] = new JsonObject { ["content"] = summary } }) };
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer.ToJsonString()));
                    context.Response.Close();
                }
            });
            var service = new OpenAiService(new Connection(baseUrl, new PrivateAccessTokenAuthentication(baseUrl, "generic", null)));

            var review = service.CodeReview("diff --git a/a b/a\n+one\n+two", null);
            Assert.True(review.Succeeded);
            // Three lines: the patch holds two newlines; "anonymous" requires that no
            // Authorization header arrived.
            Assert.Equal("/v1/chat/completions anonymous: 3 lines", review.Result.Message);

            var failed = service.CodeReview("+one", null);
            Assert.False(failed.Succeeded);
            // The 500 answer still carries a valid body, so the failure must come from the status,
            // whose code appears in the message.
            Assert.Contains("500", failed.Error.FriendlyMessage);
            // Awaiting the server task rethrows anything that failed while serving.
            await server;
        }

        [Fact]
        public void ReviewedRangeRunsFromTheUpstreamOfMainToTheCheckedOutBranch()
        {
            var origin = TestGit.NewRepository();
            var clone = TestGit.NewFolder();
            TestGit.Run(clone, "clone", "-q", origin, ".");
            TestGit.Identify(clone);
            TestGit.Run(clone, "checkout", "-q", "-b", "feature");
            TestGit.Commit(clone, "feature.txt", "feature change");
            // Origin gains a commit after the clone branched off, and the fetch brings it into
            // origin/main, so it must not appear in the patch.
            TestGit.Commit(origin, "main.txt", "main change");
            TestGit.Run(clone, "fetch", "-q");
            var module = new OpenGitRepositoryGitCommand().Execute(clone).Result;
            var references = new GetReferencesGitCommand().Execute(module, SubDomain.LocalBranches | SubDomain.RemoteBranches).Result;

            var localMain = LeanBranching.LocalMain(references, module);
            var remoteMain = LeanBranching.Upstream(references, localMain);
            var head = new GetNamedHeadGitCommand().Execute(module, references, "HEAD").Result;
            var patch = new GetRangePatchGitCommand().Execute(module, remoteMain, head);

            // The upstream of local main is origin/main, and the checked-out branch is feature.
            Assert.Equal(("main", "origin/main", "feature"), (localMain.Name, remoteMain.Name, head.Name));
            Assert.Contains("+feature change", patch.Result);
            Assert.DoesNotContain("main change", patch.Result);
        }
    }
}
