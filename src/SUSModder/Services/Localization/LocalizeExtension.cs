using System;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace SUSModder.Services.Localization;

/// <summary>
/// {loc:Localize Key}: a binding to LocalizationService's indexer, so open screens follow a language change.
/// </summary>
public class LocalizeExtension : MarkupExtension
{
    public LocalizeExtension(string key)
    {
        Key = key;
    }

    public string Key { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return new Binding($"[{Key}]") { Source = LocalizationService.Instance, Mode = BindingMode.OneWay };
    }
}
