using System;
using System.Collections.Generic;

namespace SailPlayPlugin
{
    public static class Plugin
    {
        /// <summary>
        /// Each host subscription that the integration makes goes onto subscriptions; it makes none yet.
        /// </summary>
        public static void Run(
            Stack<IDisposable> subscriptions,
            string projectName,
            string releaseType,
            string version)
        {
            PluginContext.Log.Information(
                "Loyalty integration started: {ProjectName:l} {Version:l} ({ReleaseType:l})",
                projectName,
                version,
                releaseType);
        }

        public static void Stop()
        {
            PluginContext.Log.Information("Loyalty integration stopped.");
        }
    }
}
