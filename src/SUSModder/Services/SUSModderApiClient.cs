/*
 * Wraps one HttpClient aimed at the ApiBaseUrl from the settings file, which is read once per
 * instance, with a 30-second timeout. Each method maps to a relative api/ path, and names and
 * versions are escaped with Uri.EscapeDataString before they go into the path. JSON replies are
 * read through System.Net.Http.Json, and list endpoints give an empty list when the body is null.
 * The view models shown create one instance per operation inside a using.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using SUSModder.Core.Configuration;
using SUSModder.Core.Models;

namespace SUSModder.Services;

/// <summary>
/// The program's one client of its web API, at the ApiBaseUrl setting.
/// </summary>
public class SUSModderApiClient : IDisposable
{
    private readonly HttpClient _http;

    public SUSModderApiClient()
    {
        _http = new HttpClient { BaseAddress = new Uri(AppSettings.Load().ApiBaseUrl), Timeout = TimeSpan.FromSeconds(30) };
    }

    /// <summary>
    /// The server's mods; each icon is fetched into a local copy, whose path becomes Icon.
    /// </summary>
    public async Task<List<ModConfiguration>> GetModsAsync()
    {
        // The same ModConfiguration type is filled for mods here and for add-ons in
        // GetDllModsAsync.
        var mods = await _http.GetFromJsonAsync<List<ModConfiguration>>("api/mods") ?? new();
        var iconFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "SUSModder", "Icons");
        Directory.CreateDirectory(iconFolder);
        foreach (var mod in mods)
        {
            if (string.IsNullOrEmpty(mod.Icon)) continue;
            // Only the last segment of the icon path is kept: img/a.png is stored as Icons/a.png.
            var localIcon = Path.Combine(iconFolder, Path.GetFileName(mod.Icon));
            // The icon is fetched relative to BaseAddress unless Icon is absolute; a failed
            // download throws out of the whole call, so the caller gets no list.
            await File.WriteAllBytesAsync(localIcon, await _http.GetByteArrayAsync(mod.Icon));
            // Icon now holds a local file path, which StringToBitmapConverter can open.
            mod.Icon = localIcon;
        }
        return mods;
    }

    public async Task<List<ModVersionHistory>> GetVersionsAsync(string modName)
    {
        return await _http.GetFromJsonAsync<List<ModVersionHistory>>($"api/mods/{Uri.EscapeDataString(modName)}/versions") ?? new();
    }

    public Task<byte[]> DownloadModVersionAsync(string modName, string version)
    {
        return _http.GetByteArrayAsync($"api/mods/{Uri.EscapeDataString(modName)}/versions/{Uri.EscapeDataString(version)}/download");
    }

    public async Task<List<ModConfiguration>> GetDllModsAsync()
    {
        return await _http.GetFromJsonAsync<List<ModConfiguration>>("api/dll-mods") ?? new();
    }

    public Task<byte[]> DownloadDllModAsync(string name)
    {
        return _http.GetByteArrayAsync($"api/dll-mods/{Uri.EscapeDataString(name)}/download");
    }

    /// <summary>
    /// The newest app version on the update channel.
    /// </summary>
    public async Task<string> GetLatestVersionAsync(string channel)
    {
        var update = await _http.GetFromJsonAsync<UpdateInfo>($"api/updates/{Uri.EscapeDataString(channel)}");
        // A null body throws here; CheckChannelAsync reports any exception as a failed update
        // check.
        return update!.Version;
    }

    /// <summary>
    /// The SUStats server's name for a known password; null when the server refuses it.
    /// </summary>
    public async Task<string?> LoginSUStatsAsync(string password)
    {
        // The anonymous object is sent as a JSON body with a single password property.
        using var response = await _http.PostAsJsonAsync("api/sustats/login", new { password });
        // Unauthorized is the only status read as a refused password; any other failure status
        // throws from EnsureSuccessStatusCode.
        if (response.StatusCode == HttpStatusCode.Unauthorized) return null;
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<LoginReply>())!.ServerName;
    }

    public void Dispose() => _http.Dispose();

    private record UpdateInfo(string Version);

    private record LoginReply(string ServerName);
}
