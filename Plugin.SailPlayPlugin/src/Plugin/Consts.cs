/*
 * Constant values the entry point uses for its license attribute, Sentry logging setup, and the
 * properties and tags on each Serilog event.
 */
namespace Plugin
{
    public static class Consts
    {
        /// <summary>
        /// Passed to the PluginLicenseModuleId attribute on EntryPoint.
        /// </summary>
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/0";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "10.11.22";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
