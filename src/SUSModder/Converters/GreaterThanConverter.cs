using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace SUSModder.Converters;

/// <summary>
/// True when the number is greater than the parameter (0 when none is given).
/// </summary>
public class GreaterThanConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return System.Convert.ToDouble(value, culture) > System.Convert.ToDouble(parameter ?? 0, CultureInfo.InvariantCulture);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
