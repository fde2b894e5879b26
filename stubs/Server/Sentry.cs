// Stand-in for the attendance REST server (and the error-report intake), written from the app's API calls.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static Server.Http;

namespace Server;

// Intake for the app's Sentry SDK: store (one JSON event) and envelope (a header line, then per item a header
// line and its payload line); bodies may be gzip or deflate compressed. Each event is printed; the answer is its id.
public static class SentryIntake
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/api/{project}/store/", (RequestDelegate)(context => Take(context, false)));
        app.MapPost("/api/{project}/envelope/", (RequestDelegate)(context => Take(context, true)));
    }

    static async Task Take(HttpContext context, bool envelope)
    {
        context.Items["quiet"] = true;
        var text = await ReadBody(context);
        var lines = text.Split('\n');
        var id = envelope ? Str(Parse(lines[0]), "event_id") : Print(Parse(text), null);
        // Envelope items: a header line ({"type":..,"length":..}), then the one-line JSON payload.
        for (var i = 1; envelope && i + 1 < lines.Length; i += 2)
        {
            var type = Str(Parse(lines[i]), "type");
            if (type == "event") id = Print(Parse(lines[i + 1]), id);
            else if (type != null) Console.WriteLine($"SENTRY {type} item, {lines[i + 1].Length} chars");
        }
        await context.Response.WriteAsJsonAsync(new { id }, Http.Json);
    }

    // Prints "SENTRY event <id> level=<level>: <exception type>: <message>" and returns the event id.
    static string Print(JsonElement sent, string id)
    {
        id = Str(sent, "event_id") ?? id;
        var exceptions = Prop(sent, "exception");
        if (exceptions.ValueKind == JsonValueKind.Object) exceptions = Prop(exceptions, "values");
        var thrown = exceptions.ValueKind == JsonValueKind.Array ? exceptions.EnumerateArray().LastOrDefault() : default;
        var what = thrown.ValueKind == JsonValueKind.Object ? $"{Str(thrown, "type")}: {Str(thrown, "value")}"
            : Text(Prop(sent, "message")) ?? Text(Prop(sent, "logentry")) ?? "(no message)";
        Console.WriteLine($"SENTRY event {id ?? "(no id)"} level={Str(sent, "level") ?? "error"}: {what}");
        return id;
    }

    static string Text(JsonElement message) => message.ValueKind == JsonValueKind.String ? message.GetString()
        : Str(message, "formatted") ?? Str(message, "message");

    // The body as text; gzip or deflate (zlib, or raw when it lacks the zlib header) as Content-Encoding says.
    static async Task<string> ReadBody(HttpContext context)
    {
        var buffer = new MemoryStream();
        await context.Request.Body.CopyToAsync(buffer);
        var (encoding, bytes) = (context.Request.Headers.ContentEncoding.ToString().ToLowerInvariant(), buffer.ToArray());
        var input = new MemoryStream(bytes);
        Stream plain = encoding.Contains("gzip") ? new GZipStream(input, CompressionMode.Decompress)
            : !encoding.Contains("deflate") ? input
            : bytes.Length > 0 && bytes[0] == 0x78 ? new ZLibStream(input, CompressionMode.Decompress)
            : new DeflateStream(input, CompressionMode.Decompress);
        return await new StreamReader(plain).ReadToEndAsync();
    }
}
