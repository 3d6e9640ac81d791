// Stand-in for Sentry.Serilog (not served by NuGet): a Serilog sink that hands each event on to the Sentry package,
// as an event from MinimumEventLevel up and as a breadcrumb from MinimumBreadcrumbLevel up.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; } = LogEventLevel.Information;
        public LogEventLevel MinimumEventLevel { get; set; } = LogEventLevel.Error;
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            // The stub calls SentrySdk.Init for every sink it builds and checks neither Dsn nor
            // InitializeSdk, unlike the real Sentry.Serilog sink, which starts the SDK only when
            // InitializeSdk is true and a Dsn is set.
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();

            if (logEvent.Level >= _options.MinimumEventLevel)
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = message, Level = ToSentryLevel(logEvent.Level) });

            if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
                SentrySdk.AddBreadcrumb(message, level: ToBreadcrumbLevel(logEvent.Level));
        }

        private static SentryLevel ToSentryLevel(LogEventLevel level) =>
            level >= LogEventLevel.Fatal ? SentryLevel.Fatal
            : level >= LogEventLevel.Error ? SentryLevel.Error
            : level >= LogEventLevel.Warning ? SentryLevel.Warning
            : level >= LogEventLevel.Information ? SentryLevel.Info
            : SentryLevel.Debug;

        private static BreadcrumbLevel ToBreadcrumbLevel(LogEventLevel level) =>
            level >= LogEventLevel.Fatal ? BreadcrumbLevel.Fatal
            : level >= LogEventLevel.Error ? BreadcrumbLevel.Error
            : level >= LogEventLevel.Warning ? BreadcrumbLevel.Warning
            : level >= LogEventLevel.Information ? BreadcrumbLevel.Info
            : BreadcrumbLevel.Debug;

        public void Dispose() => _sdk.Dispose();
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }
}
