/*
 * Checks how IikoSink writes Serilog events to the host's terminal log, and how the plug-in config
 * sets EnabledMtsPremium from the UI culture.
 */
using System;
using System.Globalization;
using System.Linq;
using Plugin.LogEventSinks;
using Resto.Front.Api;
using Serilog.Events;
using Serilog.Parsing;
using Xunit;

namespace Plugin.Tests
{
    public class LoggingAndConfigTests
    {
        [Fact]
        public void IikoSink_writes_each_level_to_the_terminal_log()
        {
            var host = new InMemoryHost();
            // The sink is built with a null argument and writes through the InMemoryHost made just
            // before it.
            var sink = new IikoSink(null);
            // The message template is the level name, so each log line shows the terminal prefix
            // and then that name.
            void Emit(LogEventLevel level, Exception exception = null) =>
                sink.Emit(new LogEvent(DateTimeOffset.Now, level, exception, new MessageTemplateParser().Parse(level.ToString()), Enumerable.Empty<LogEventProperty>()));

            Emit(LogEventLevel.Error, new InvalidOperationException("boom"));
            Emit(LogEventLevel.Error);
            Emit(LogEventLevel.Information);
            Emit(LogEventLevel.Warning);
            Emit(LogEventLevel.Debug);

            // When an event carries an exception, its type and message follow the rendered text on
            // the same line.
            Assert.StartsWith("ERROR Error System.InvalidOperationException: boom", host.Log.Lines[0]);
            // Debug is written with the WARN prefix, so WARN alone does not tell a warning from a
            // debug event.
            Assert.Equal(new[] { "ERROR Error", "INFO Information", "WARN Warning", "WARN Debug" }, host.Log.Lines.Skip(1));
        }

        [Fact]
        public void Mts_premium_is_switched_off_outside_ru_RU()
        {
            var culture = CultureInfo.CurrentUICulture;
            new InMemoryHost();
            using (new EntryPoint())
            {
                try
                {
                    SailPlay.PluginContext.AppCache.Remove("PluginConfig");
                    CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
                    Assert.True(SailPlay.PluginContext.Config.EnabledMtsPremium);

                    CultureInfo.CurrentUICulture = new CultureInfo("en-US");
                    Assert.False(SailPlay.PluginContext.Config.EnabledMtsPremium);
                }
                finally
                {
                    // Restoring the culture and dropping the cached config keeps this test's state
                    // out of later tests.
                    CultureInfo.CurrentUICulture = culture;
                    SailPlay.PluginContext.AppCache.Remove("PluginConfig");
                }
            }
        }
    }
}
