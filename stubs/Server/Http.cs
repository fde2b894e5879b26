// Stand-in for the attendance REST server (and the error-report intake), written from the app's API calls.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server;

// What a handler gets: the request, the token's employee (null on open routes), the JSON body or the form.
public record Call(HttpContext Context, Employee Me, JsonElement Body, IFormCollection Form)
{
    public string Query(string name) => Context.Request.Query[name];

    // The answer; the note (after the employee's code) goes into the request's printed line.
    public IResult Reply(int status, object body, string note)
    {
        Context.Items["note"] = Me == null ? note : Me.Code + " " + note;
        return body == null ? Results.StatusCode(status) : Results.Json(body, Http.Json, statusCode: status);
    }

    public IResult Error(int status, string message) => Reply(status, new { error_message = message }, "refused: " + message);
}

// Shared plumbing: routes, replies, the one-line request log and lenient reading of what the app sends.
public static class Http
{
    public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // Maps a route whose handler runs after the token check (unless open), with the JSON body or the form read.
    public static void Route(WebApplication app, Store store, string method, string pattern, Func<Call, IResult> handler, bool open = false) =>
        app.MapMethods(pattern, new[] { method }, (RequestDelegate)(async context =>
        {
            var token = Token(context);
            var me = token == null || open ? null : store.Holder(token);
            var request = context.Request;
            var text = request.HasFormContentType ? "" : await new StreamReader(request.Body).ReadToEndAsync();
            var call = new Call(context, me, Parse(text), await ReadForm(request));
            var result = !open && me == null ? call.Error(401, token == null ? "Missing access token." : "Invalid or expired access token.")
                : text.Trim().Length > 0 && call.Body.ValueKind == JsonValueKind.Undefined ? call.Error(422, "The request body is not valid JSON.")
                : handler(call);
            await result.ExecuteAsync(context);
        }));

    // The multipart or url-encoded form; null when there is none or it is broken.
    static async Task<IFormCollection> ReadForm(HttpRequest request)
    {
        try { return request.HasFormContentType ? await request.ReadFormAsync() : null; }
        catch (Exception) { return null; }
    }

    public static string Token(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString().Trim();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
    }

    public static async Task LogRequest(HttpContext context, Func<Task> next)
    {
        try { await next(); }
        catch (Exception ex)
        {
            context.Items["note"] = $"failed: {ex.GetType().FullName}: {ex.Message}";
            if (!context.Response.HasStarted) context.Response.StatusCode = 500;
        }
        if (!context.Items.ContainsKey("quiet"))
            Console.WriteLine($"{context.Request.Method} {context.Request.Path}{(context.Items.TryGetValue("note", out var note) ? " " + note : "")} -> {context.Response.StatusCode}");
    }

    // The text as JSON; an undefined element when it is not JSON.
    public static JsonElement Parse(string text)
    {
        try { return JsonDocument.Parse(text ?? "").RootElement; }
        catch (JsonException) { return default; }
    }

    public static JsonElement Prop(JsonElement element, string name) => element.ValueKind != JsonValueKind.Object ? default
        : element.EnumerateObject().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Value;

    // A text, number or boolean property as text; null otherwise.
    public static string Str(JsonElement element, string name) => Prop(element, name) is var value && value.ValueKind == JsonValueKind.String
        ? value.GetString() : value.ValueKind is JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False ? value.GetRawText() : null;

    // A decimal number; a comma as the decimal mark (a device in a comma culture) is taken too.
    public static bool TryNumber(string text, out double value) =>
        double.TryParse(text?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    // ISO 8601 with or without zone; the result's DateTime is the clock time as written.
    public static bool TryDate(string text, out DateTimeOffset value) =>
        DateTimeOffset.TryParse(text?.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out value);

    public static string Clock(DateTime value) => value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
}
