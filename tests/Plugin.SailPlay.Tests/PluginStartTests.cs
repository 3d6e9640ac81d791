/*
 * Checks that the plug-in starts and stops cleanly against an in-memory host, and that the host
 * refuses to load it without a licence.
 */
using System;
using System.Linq;
using Resto.Front.Api;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class PluginStartTests
    {
        [Fact]
        public void Plugin_starts_and_stops_without_errors()
        {
            var host = new InMemoryHost();

            new EntryPoint().Dispose();

            Assert.Contains(host.Log.Lines, line => line.StartsWith("WARN Start project:\"iiko-sailplay\""));
            Assert.Equal("INFO Plugin stopped.", host.Log.Lines.Last());
            Assert.DoesNotContain(host.Log.Lines, line => line.StartsWith("ERROR"));
        }

        [Fact]
        public void Host_refuses_to_load_the_plugin_without_a_licence()
        {
            var host = new InMemoryHost();

            var refusal = Assert.Throws<UnauthorizedAccessException>(() => host.LoadPlugin(typeof(EntryPoint).Assembly.Location));

            // The refusal message names the licence module the plug-in needs.
            Assert.Contains(Consts.PluginLicenseModuleId.ToString(), refusal.Message);
        }
    }
}
