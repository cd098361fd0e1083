/*
 * Forwards Serilog events to the host plugin log, rendering each message with the stored format
 * provider.
 */
using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink: ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        /// <summary>
        /// Only Error and Information map directly, and only Error keeps the exception. Verbose,
        /// Debug, Warning and Fatal all go to Warn, so a Fatal event that has an exception loses
        /// it.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            string message = logEvent.RenderMessage(_formatProvider);
            if (logEvent.Level == LogEventLevel.Error
                && logEvent.Exception != null)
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

            PluginContext.Log.Warn(message);
        }
    }
}
