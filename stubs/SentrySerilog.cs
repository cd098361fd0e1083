// Stand-in for the error tracker's Serilog integration (Sentry.Serilog), which no registry serves:
// a sink that hands each event on to the Sentry SDK.
using System;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            string message = logEvent.RenderMessage();
            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
                {
                    Message = message,
                    Level = ToSentryLevel(logEvent.Level)
                });
            }

            if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message);
            }
        }

        /// <summary>
        /// Called when the logger is closed: flushes and closes the SDK.
        /// </summary>
        public void Dispose()
        {
            _sdk.Dispose();
        }

        private static SentryLevel ToSentryLevel(LogEventLevel level)
        {
            switch (level)
            {
                case LogEventLevel.Fatal: return SentryLevel.Fatal;
                case LogEventLevel.Error: return SentryLevel.Error;
                case LogEventLevel.Warning: return SentryLevel.Warning;
                case LogEventLevel.Information: return SentryLevel.Info;
                default: return SentryLevel.Debug;
            }
        }
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        /// <summary>
        /// Calls configure at once, while the logger is being built, so that what it throws reaches
        /// the caller.
        /// </summary>
        public static LoggerConfiguration Sentry(
            this LoggerSinkConfiguration loggerConfiguration,
            Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }
}
