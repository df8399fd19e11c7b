using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json;
using Avalonia.Platform;

namespace SUSModder.Services.Localization;

/// <summary>
/// The interface texts of the chosen language, from Localization/&lt;language&gt;.json; a missing key shows
/// the key. A language change notifies the indexer, so every LocalizeExtension binding follows it.
/// </summary>
public class LocalizationService : INotifyPropertyChanged
{
    private Dictionary<string, string> _texts = new();

    public static LocalizationService Instance { get; } = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    public string this[string key] => _texts.TryGetValue(key, out var text) ? text : key;

    public void SetLanguage(string language)
    {
        using var stream = AssetLoader.Open(new Uri($"avares://SUSModder/Localization/{language}.json"));
        _texts = JsonSerializer.Deserialize<Dictionary<string, string>>(stream) ?? new();
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item"));
    }
}
