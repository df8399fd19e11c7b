using System;
using SUSModder.Converters;

namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// Builds the converters that PopulateModCardStyles registers deferred.
    /// </summary>
    public static class XamlClosure_1
    {
        public static object Build_1(IServiceProvider? provider) => new StringToBitmapConverter();

        public static object Build_2(IServiceProvider? provider) => new InstallStatusToOpacityConverter();
    }
}
