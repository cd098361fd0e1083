using Serilog;

namespace SailPlayPlugin
{
    public static class PluginContext
    {
        /// <summary>
        /// The integration logs through this, so its events reach every sink of the plugin's logger.
        /// </summary>
        public static ILogger Log { get; private set; }

        public static void Initialize()
        {
            Log = Serilog.Log.ForContext(typeof(Plugin));
        }
    }
}
