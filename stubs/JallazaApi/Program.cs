// Stand-in for the hospital group's "Jallaza" web API (the real one is not available here).
// Start: dotnet run --project stubs/JallazaApi -- --urls http://127.0.0.1:5080
using System.Text.Json;

namespace JallazaApi;

public sealed class RunningServer
{
    public string Url { get; init; }
    public State State { get; init; }
    public WebApplication App { get; init; }
    public Task StopAsync() => App.StopAsync();
}

public static partial class Api
{
    public static async Task Main(string[] args)
    {
        var server = await StartAsync(args);
        Console.WriteLine("Jallaza API stand-in listening on " + server.Url);
        await server.App.WaitForShutdownAsync();
    }

    /// <summary>Starts the stand-in (tests call this in-process); "--urls" defaults to a free loopback port.</summary>
    public static async Task<RunningServer> StartAsync(string[] args = null, string seedPath = null)
    {
        args ??= Array.Empty<string>();
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        if (!args.Contains("--urls"))
            builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();
        var state = State.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        MapAccount(app, state);
        MapDashboard(app, state);
        MapAppointments(app, state);
        MapRefill(app, state);
        MapResults(app, state);
        MapDocuments(app, state);
        await app.StartAsync();
        return new RunningServer { Url = app.Urls.First().TrimEnd('/'), State = state, App = app };
    }

    static partial void MapAccount(WebApplication app, State s);
    static partial void MapDashboard(WebApplication app, State s);
    static partial void MapAppointments(WebApplication app, State s);
    static partial void MapRefill(WebApplication app, State s);
    static partial void MapResults(WebApplication app, State s);
    static partial void MapDocuments(WebApplication app, State s);

    /// <summary>A JSON string result such as "Success", as the app deserializes it.</summary>
    public static IResult Str(string value) => Results.Json(value);
}
