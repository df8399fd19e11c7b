using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace SUSModder.Converters;

/// <summary>
/// Full opacity for an installed mod, dimmed for one that is not.
/// </summary>
public class InstallStatusToOpacityConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is true ? 1.0 : 0.5;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
