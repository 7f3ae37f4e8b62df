// Stand-in for the server's SignalR 2 hub ExternalLoginHub at /signalr/: the part of the SignalR 2
// wire protocol that Microsoft.AspNet.SignalR.Client 2.4.2 uses with the serverSentEvents
// transport (negotiate, connect, reconnect, start, ping, send, abort). The hub has no server
// methods; the server pushes UserExternallyAuthenticated to one connection.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Threading.Channels;
using Microsoft.AspNetCore.Http.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LormeNix.ManagementMobile.Server;

/// <summary>
/// Keeps each negotiated connection in two maps, one by id and one by token, and answers the
/// SignalR 2 endpoints under /signalr. Frames queued by Send go into that connection's channel; the
/// open event stream reads them and writes them out until abort removes the connection and
/// completes the channel.
/// </summary>
public sealed class SignalRHub
{
    public const string HubName = "ExternalLoginHub";

    sealed class Connection
    {
        public string Id, Token;
        public long MessageId;
        public readonly Channel<string> Frames = Channel.CreateUnbounded<string>();
    }

    readonly ConcurrentDictionary<string, Connection> _byId = new();
    readonly ConcurrentDictionary<string, Connection> _byToken = new();

    /// <summary>Ids of the negotiated connections not yet aborted.</summary>
    public IReadOnlyCollection<string> ConnectionIds => _byId.Keys.ToList();

    public bool IsOpen(string connectionId) => connectionId != null && _byId.ContainsKey(connectionId);

    /// <summary>Queues a hub call to the client of one connection; false when it is not open.</summary>
    public bool Send(string connectionId, string method, params object[] args)
    {
        if (connectionId == null || !_byId.TryGetValue(connectionId, out var c)) return false;
        var id = Interlocked.Increment(ref c.MessageId);
        var frame = JsonConvert.SerializeObject(new { C = id.ToString(), M = new[] { new { H = HubName, M = method, A = args } } });
        return c.Frames.Writer.TryWrite(frame);
    }

    internal void Map(WebApplication app)
    {
        var stopping = app.Lifetime.ApplicationStopping;

        app.MapGet("/signalr/negotiate", (HttpContext ctx) =>
        {
            var unknown = UnknownHub(ctx);
            if (unknown != null) return Results.BadRequest($"'{unknown}' Hub could not be resolved.");
            var c = new Connection { Id = Guid.NewGuid().ToString(), Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)) };
            _byId[c.Id] = c;
            _byToken[c.Token] = c;
            return RouterApi.Json(new
            {
                Url = "/signalr",
                ConnectionToken = c.Token,
                ConnectionId = c.Id,
                DisconnectTimeout = 30.0,
                TryWebSockets = false,
                ProtocolVersion = "1.5",
                TransportConnectTimeout = 5.0
            });
        });

        app.MapGet("/signalr/connect", (HttpContext ctx) => Stream(ctx, true, stopping));
        app.MapGet("/signalr/reconnect", (HttpContext ctx) => Stream(ctx, false, stopping));

        app.MapGet("/signalr/start", (HttpContext ctx) =>
            Find(ctx) == null ? Results.BadRequest("Unrecognized connection token.") : RouterApi.Json(new { Response = "started" }));

        app.MapGet("/signalr/ping", () => RouterApi.Json(new { Response = "pong" }));

        app.MapPost("/signalr/send", async (HttpContext ctx) =>
        {
            if (Find(ctx) == null) return Results.BadRequest("Unrecognized connection token.");
            var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
            var call = JObject.Parse(form["data"].ToString() is { Length: > 0 } d ? d : "{}");
            return RouterApi.Json(new { I = call.Value<string>("I"), E = $"'{call.Value<string>("M")}' method could not be resolved." });
        });

        app.MapPost("/signalr/abort", (HttpContext ctx) =>
        {
            var c = Find(ctx);
            if (c != null)
            {
                _byId.TryRemove(c.Id, out _);
                _byToken.TryRemove(c.Token, out _);
                c.Frames.Writer.TryComplete();
            }
            return Results.Ok();
        });
    }

    Connection Find(HttpContext ctx) =>
        _byToken.TryGetValue(ctx.Request.Query["connectionToken"].ToString(), out var c) ? c : null;

    static string UnknownHub(HttpContext ctx)
    {
        var data = ctx.Request.Query["connectionData"].ToString();
        if (string.IsNullOrWhiteSpace(data)) return null;
        foreach (var hub in JArray.Parse(data).OfType<JObject>())
        {
            var name = (string)hub.GetValue("name", StringComparison.OrdinalIgnoreCase);
            if (!string.Equals(name, HubName, StringComparison.OrdinalIgnoreCase)) return name;
        }
        return null;
    }

    // serverSentEvents: "data: {json}\n\n" frames, flushed one by one, until abort or shutdown.
    async Task Stream(HttpContext ctx, bool initial, CancellationToken stopping)
    {
        var c = Find(ctx);
        // Only serverSentEvents is served, and any other transport gets a 400 here, whereas a real
        // SignalR 2 server also serves transports such as longPolling and webSockets.
        if (c == null || ctx.Request.Query["transport"] != "serverSentEvents")
        {
            ctx.Response.StatusCode = 400;
            await ctx.Response.WriteAsync(c == null ? "Unrecognized connection token." : "Only the serverSentEvents transport is served.");
            return;
        }
        ctx.Response.ContentType = "text/event-stream";
        ctx.Response.Headers.CacheControl = "no-cache";
        ctx.Features.Get<IHttpResponseBodyFeature>()?.DisableBuffering();
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted, stopping);
        try
        {
            if (initial) await Write(ctx, "{\"C\":\"0\",\"S\":1,\"M\":[]}", cts.Token);
            else await ctx.Response.Body.FlushAsync(cts.Token);
            await foreach (var frame in c.Frames.Reader.ReadAllAsync(cts.Token))
                await Write(ctx, frame, cts.Token);
        }
        catch (OperationCanceledException) { }
        catch (IOException) { }
    }

    static async Task Write(HttpContext ctx, string json, CancellationToken ct)
    {
        await ctx.Response.WriteAsync("data: " + json + "\n\n", ct);
        await ctx.Response.Body.FlushAsync(ct);
    }
}
