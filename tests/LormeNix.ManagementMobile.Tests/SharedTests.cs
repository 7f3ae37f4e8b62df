/*
 * Tests the shared client layer without the device. ConvertToResponse maps HTTP replies to typed
 * responses, BaseResponse collects errors and decides success, UserDto derives a name, and
 * RouterAdminClient is run against an HttpListener that answers one request. This class has no
 * collection attribute, so it does not use the phone fixture.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Shared;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Responses;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    public class SharedTests
    {
        /// <summary>
        /// Builds a reply typed as JSON with an optional reason phrase, which is what the failure
        /// cases below fall back on when the body is not JSON.
        /// </summary>
        static HttpResponseMessage Http(HttpStatusCode status, string body, string reason = null) =>
            new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json"), ReasonPhrase = reason };

        [Fact]
        public async Task ConvertToResponse_reads_body_on_ok_and_codes_failures()
        {
            var ok = await Http(HttpStatusCode.OK, "{\"Version\":\"8.4.0.1\"}").ConvertToResponse<SapphireInfoResponse>();
            Assert.True(ok.IsSuccess());
            Assert.Equal("8.4.0.1", ok.Version);

            // A 401 is coded as SessionExpired, not Failure, even with an empty body.
            var expired = await Http(HttpStatusCode.Unauthorized, "", "Unauthorized").ConvertToResponse<GadgetListResponse>();
            Assert.Equal(ResponseResultCode.SessionExpired, expired.ResultCode);

            // On a 400 with a JSON body, the body's Errors list becomes the response's errors.
            var withErrors = await Http(HttpStatusCode.BadRequest, "{\"Errors\":[\"bad value\"]}").ConvertToResponse<SetItemResponse>();
            Assert.Equal(ResponseResultCode.Failure, withErrors.ResultCode);
            Assert.Equal("bad value", withErrors.FormattedErrors());

            // When the body cannot be read as JSON, the reason phrase becomes the only error.
            var notJson = await Http(HttpStatusCode.InternalServerError, "<html>oops</html>", "Server Error").ConvertToResponse<SetItemResponse>();
            Assert.Equal(ResponseResultCode.Failure, notJson.ResultCode);
            Assert.Equal("Server Error", notJson.FormattedErrors());
        }

        [Fact]
        public void BaseResponse_errors_decide_success_and_format_one_per_line()
        {
            var response = new UserResponse();
            Assert.True(response.IsSuccess());
            Assert.False(response.HasErrors);
            Assert.Equal(string.Empty, response.FormattedErrors());

            response.AddError("first");
            response.AddCodedError("BadRequest", "second");
            Assert.True(response.HasErrors);
            Assert.False(response.IsSuccess());
            // Errors are joined with Environment.NewLine, and a coded error is written as "code:
            // message".
            Assert.Equal("first" + Environment.NewLine + "BadRequest: second", response.FormattedErrors());

            // A result code of Exception is enough to make IsSuccess false.
            Assert.False(new UserResponse(ResponseResultCode.Exception, "x").IsSuccess());
        }

        [Fact]
        public void UserDto_name_strips_client_then_user_id()
        {
            // "acme42jane" loses the client id "acme" and then the user id "42", leaving "jane";
            // "abc42" loses both and leaves "", and a blank UniqueName also gives "".
            Assert.Equal("jane", new UserDto { UniqueName = "acme42jane", SapphireClientId = "acme", SapphireUserId = "42" }.Name);
            Assert.Equal("", new UserDto { UniqueName = "abc42", SapphireClientId = "abc", SapphireUserId = "42" }.Name);
            Assert.Equal("", new UserDto { UniqueName = "  " }.Name);
        }

        [Fact]
        public async Task RouterAdminClient_reads_the_suite_version_over_http()
        {
            // A TcpListener on port 0 gets a free port from the OS and is stopped at once, so
            // HttpListener can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            // The server task answers exactly one request and returns its path and query, so the
            // test can check the URL the client built.
            var served = Task.Run(async () =>
            {
                var context = await http.GetContextAsync();
                var body = Encoding.UTF8.GetBytes("{\"Version\":\"8.3.2.7\",\"Errors\":[]}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                return context.Request.Url.PathAndQuery;
            });

            var response = await new RouterAdminClient($"http://127.0.0.1:{port}").SapphireInfo("Acme");

            Assert.True(response.IsSuccess());
            Assert.Equal("8.3.2.7", response.Version);
            Assert.Equal("/api/admin/sapphireinfo?accountName=Acme", await served);
            // With the listener closed, the same call finds no server, and the client returns
            // ResultCode Exception rather than throwing.
            http.Close();

            var down = await new RouterAdminClient($"http://127.0.0.1:{port}").SapphireInfo("Acme");
            Assert.Equal(ResponseResultCode.Exception, down.ResultCode);
        }
    }
}
