/*
 * Serves as the plugin's front API entry point. The constructor configures Serilog to send to both
 * Sentry and the terminal log, initializes the plugin context and view session, and then starts
 * the SailPlay main routine with the shared subscription stack. Any startup failure is written to
 * the terminal log and is not rethrown. Dispose reverses this order: it stops the main routine,
 * empties the subscription stack, shuts down the view session and only then closes Serilog, so
 * errors raised during teardown can still be logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Serilog.Events;


namespace Plugin
{
    /// <summary>
    /// Точка входа в плагин.
    /// </summary>
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {

        /// <summary>
        /// Disposables gathered during startup; a stack, so Dispose releases them in reverse order
        /// of registration.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        /// <summary>
        /// Создаёт экземпляр <see cref="EntryPoint"/>
        /// </summary>
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            try
            {
                // The logger is configured first so that log calls made by the later startup steps
                // reach its sinks.
                InitializeComponents();
                ViewSession.Initialize();

                // инициализируем Плагин
                Plugin.SailPlay.Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);

                //старт плагина
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);

            }
            catch (Exception e)
            {
                // Uses the front API log directly, because if InitializeLogger itself failed,
                // Serilog has no sinks yet.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            Plugin.SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Replaces the global Serilog logger. Every event carries project, source, release
            // version and type as properties and is written both to Sentry and to IikoSink.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 100;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    // Information and higher are kept as breadcrumbs, but only Warning and higher
                    // are sent as Sentry events, so the Warning-level start message in the
                    // constructor is sent.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }
        /// <summary>
        /// Reads the host terminal and restaurant once, while the logger is built, and tags Sentry
        /// events with their id, names and department code.
        /// </summary>
        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            var hostTerminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", hostTerminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Each teardown step has its own try, so a failure in one does not skip the rest.
            // InvalidComObjectException is ignored silently, and any other exception goes to the
            // terminal log.
            try
            {
                Plugin.SailPlay.Main.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
                //ignore
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // The item is popped before Dispose is called, so a subscription that throws is still
            // removed and the loop always ends.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                    //ignore
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error(ex.Message, ex);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // Closed last so that events logged during teardown are flushed. The final message
            // then goes straight to the front API log because Serilog is already closed.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
