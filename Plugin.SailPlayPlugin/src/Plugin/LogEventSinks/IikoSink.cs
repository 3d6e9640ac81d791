/*
 * Serilog sink that renders each event's message and writes it to the front API log. Error maps to
 * Error, with the exception attached when there is one, and Information maps to Info.
 */
using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);
            if (logEvent.Level == LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(message, logEvent.Exception);
                return;
            }

            if (logEvent.Level == LogEventLevel.Error)
            {
                PluginContext.Log.Error(message);
                return;
            }

            if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(message);
                return;
            }

            // Verbose, Debug, Warning and Fatal all end here as Warn, so Fatal is logged as a
            // warning and the exception of any non-Error event is dropped.
            PluginContext.Log.Warn(message);
        }
    }
}
