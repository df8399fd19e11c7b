// Stand-in for SUSModder's web API, which cannot be had here. It serves the endpoints the program calls
// from the data files in data/ beside it (or the folder the DataPath setting names), doing the real work
// from them: listing mods, versions and DLL add-ons, zipping a version's package folder, answering update
// and SUStats login requests.
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.FileProviders;

SUSModderApiStub.Create(args).Run();

public static class SUSModderApiStub
{
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var app = builder.Build();
        var data = app.Configuration["DataPath"] ?? Path.Combine(AppContext.BaseDirectory, "data");
        JsonNode Read(string file) => JsonNode.Parse(File.ReadAllText(Path.Combine(data, file)))!;
        JsonNode? FindMod(string name) => Read("mods.json").AsArray().FirstOrDefault(m => (string?)m!["name"] == name);

        app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(Path.Combine(data, "icons")),
            RequestPath = "/icons",
        });

        app.MapGet("/api/mods", () => Read("mods.json").AsArray().Select(m => new
        {
            name = (string?)m!["name"],
            icon = (string?)m["icon"],
            description = (string?)m["description"],
            category = (string?)m["category"],
        }));

        app.MapGet("/api/mods/{name}/versions", (string name) =>
            FindMod(name) is { } mod ? Results.Text(mod["versions"]!.ToJsonString(), "application/json") : Results.NotFound());

        app.MapGet("/api/mods/{name}/versions/{version}/download", (string name, string version) =>
        {
            var folder = Path.Combine(data, "packages", name, version);
            if (!Directory.Exists(folder)) return Results.NotFound();
            var zip = new MemoryStream();
            ZipFile.CreateFromDirectory(folder, zip);
            return Results.File(zip.ToArray(), "application/zip", $"{name}-{version}.zip");
        });

        app.MapGet("/api/dll-mods", () => Results.Text(Read("dll-mods.json").ToJsonString(), "application/json"));

        app.MapGet("/api/dll-mods/{name}/download", (string name) =>
        {
            var file = Path.Combine(data, "dll-mods", name + ".dll");
            return File.Exists(file) ? Results.File(File.ReadAllBytes(file), "application/octet-stream") : Results.NotFound();
        });

        app.MapGet("/api/updates/{channel}", (string channel) =>
            Read("updates.json")[channel] is { } version ? Results.Ok(new { version = (string?)version }) : Results.NotFound());

        app.MapPost("/api/sustats/login", (LoginRequest request) =>
            request.Password != null && Read("sustats.json")[request.Password] is { } server
                ? Results.Ok(new { serverName = (string?)server })
                : Results.Unauthorized());

        return app;
    }

    public record LoginRequest(string? Password);
}
