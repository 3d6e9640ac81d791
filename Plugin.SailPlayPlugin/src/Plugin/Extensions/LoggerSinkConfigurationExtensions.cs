/*
 * Adds a WriteTo.IikoSink() option to Serilog configuration that attaches an IikoSink, which
 * forwards events to the front API terminal log. The optional format provider is handed to the
 * sink for rendering messages.
 */
using System;
using Plugin.LogEventSinks;
using Serilog;
using Serilog.Configuration;
using Serilog.Events;

namespace Plugin.Extensions
{
    public static class LoggerSinkConfigurationExtensions
    {
        /// <summary>
        /// Iiko terminal logger
        /// </summary>
        /// <param name="loggerConfiguration"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration loggerConfiguration, IFormatProvider formatProvider = null)
        {
            return loggerConfiguration.Sink(new IikoSink(formatProvider));
        }
    }
}
