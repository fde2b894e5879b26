// Stand-in for the attendance REST server (and the error-report intake), written from the app's API calls.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;

namespace Server;

// Start-up: 127.0.0.1:5187 unless --urls or ASPNETCORE_URLS says otherwise, quiet framework logs, one line per request.
public static class Program
{
    public static void Main(string[] args)
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true });
        var builder = WebApplication.CreateBuilder(args);
        builder.Configuration["Logging:LogLevel:Default"] = "Warning";
        if (!args.Any(arg => arg.StartsWith("--urls")) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ASPNETCORE_URLS")))
            builder.WebHost.UseUrls("http://127.0.0.1:5187");
        var app = builder.Build();
        var path = Path.Combine(AppContext.BaseDirectory, "data.json");
        var store = Store.Load(path);
        app.Use(Http.LogRequest);
        Api.Map(app, store);
        SentryIntake.Map(app);
        app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine(
            $"Attendance server on {string.Join(", ", app.Urls)}: {store.Employees.Count} employees, {store.Users.Count} users from {path}"));
        app.Run();
    }
}
