/*
 * Acts as the host's plugin entry point. The constructor configures Serilog, initializes the view
 * session and the SailPlay context, and then runs SailPlay with the shared subscription stack. Any
 * startup failure is logged and swallowed, so the plugin object is still created. Dispose undoes
 * the same steps in reverse: it stops SailPlay, disposes the subscriptions, shuts down the view
 * session, and flushes Serilog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using SailPlayEntry = SailPlayPlugin.Plugin;
using SailPlayPluginContext = SailPlayPlugin.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin, IDisposable
    {
        /// <summary>
        /// This stack is passed to SailPlay's Run, and Dispose pops it, so entries are released
        /// last-in first-out.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            this.subscriptions = new Stack<IDisposable>();

            // An exception here skips the remaining steps but does not propagate out of the
            // constructor.
            try
            {
                // The logger is configured first because Serilog calls made in later steps would
                // be dropped by the default silent logger.
                this.InitializeComponents();
                ViewSession.Initialize();
                SailPlayEntry.Run(this.subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
            }
            catch (Exception e)
            {
                // The host log is used because it works even when the Serilog setup is what threw.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlayPluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Each event is sent to the HTTP endpoint, to Sentry, and to the host log through
            // IikoSink, and each carries the four release properties.
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Http(Consts.ElkUrl, queueLimitBytes: null)
                .WriteTo.Sentry(
                    item =>
                    {
                        item.Dsn = Consts.SentryDsn;
                        item.SendDefaultPii = true;
                        item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                        item.MaxBreadcrumbs = 100;
                        item.Environment = Consts.ReleaseType;
                        item.Release = Consts.ReleaseVersion;
                        // Information and higher become Sentry breadcrumbs, up to 100 of them,
                        // while only Warning and higher are sent as Sentry events.
                        item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                        item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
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
        /// Tags Sentry events with the host terminal and restaurant. The keys must differ from the
        /// four tags added earlier, because DefaultTags.Add throws on a duplicate key.
        /// </summary>
        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                SailPlayEntry.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException) { }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Each Dispose call is wrapped separately, so one failure does not stop the remaining
            // subscriptions from being released.
            while (this.subscriptions.Any())
            {
                try
                {
                    this.subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException) { }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes buffered Serilog events. The final message goes through the host log because
            // Serilog is closed at this point.
            Serilog.Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
