/*
 * Supplies the converter instances that the mod-card styles register as deferred resources; each
 * call returns a new converter.
 */
using System;
using SUSModder.Converters;

namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// Builds the converters that PopulateModCardStyles registers deferred.
    /// </summary>
    public static class ModCardConverters
    {
        /// <summary>
        /// The provider argument is not used.
        /// </summary>
        public static object BuildStringToBitmapConverter(IServiceProvider? provider) => new StringToBitmapConverter();

        public static object BuildInstallStatusToOpacityConverter(IServiceProvider? provider) => new InstallStatusToOpacityConverter();
    }
}
