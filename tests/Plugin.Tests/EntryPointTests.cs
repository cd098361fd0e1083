/*
 * Tests play the host by implementing its log and operation interfaces on the test class itself,
 * so every host log call lands in the log list as a (level, message, exception) tuple. They load
 * and unload EntryPoint and check what it logged, make GetHostTerminal throw to test a failed
 * load, and build a Serilog logger with IikoSink to check how levels reach the host log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    // PluginContext and Serilog's Log.Logger are static: one class, so these tests never run in parallel.
    public class EntryPointTests : ILog, IOperationService, ITerminal, IRestaurant
    {
        private const string StartEvent = "Loyalty integration started: iiko-sailplay 1.6.12 (dev)";
        private readonly List<(string Level, string Message, Exception Exception)> log =
            new List<(string, string, Exception)>();
        /// <summary>
        /// Stays null unless a test sets it; while set, GetHostTerminal throws it instead of
        /// returning the terminal.
        /// </summary>
        private Exception terminalFailure;

        /// <summary>
        /// xUnit builds a new instance per test, so each test starts with an empty log and points
        /// PluginContext at itself.
        /// </summary>
        public EntryPointTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        [Fact]
        public void LoadLogsTheIntegrationStartAndNoError()
        {
            using (new EntryPoint())
            {
                Assert.Contains(("Info", StartEvent, null), log);
                Assert.DoesNotContain(log, entry => entry.Level == "Error");
            }
        }

        [Fact]
        public void LoadFailureGoesToTheHostLogAndSkipsTheIntegration()
        {
            terminalFailure = new InvalidOperationException("terminal is gone");

            new EntryPoint();

            // Equal on the whole list demands that this error is the only entry, so the start
            // event must not appear either.
            Assert.Equal(new[] { ("Error", "terminal is gone", terminalFailure) }, log);
        }

        [Fact]
        public void UnloadLogsTheIntegrationStopAndEndsWithPluginStopped()
        {
            new EntryPoint().Dispose();

            Assert.Contains(("Info", "Loyalty integration stopped.", null), log);
            // Plugin stopped must come last, after the integration's stop event.
            Assert.Equal(("Info", "Plugin stopped.", null), log[log.Count - 1]);
        }

        [Fact]
        public void IikoSinkRoutesEachLevelAndRendersWithTheFormatProvider()
        {
            var exception = new InvalidOperationException();
            var logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.IikoSink(new NumberFormatInfo { NumberDecimalSeparator = "," })
                .CreateLogger();

            logger.Error(exception, "failed {Amount}", 1.5m);
            logger.Error("failed");
            logger.Information("info");
            logger.Warning("warning");
            logger.Fatal("fatal");

            // Fatal is expected as Warn with no exception, and 1.5m renders as 1,5 only if the
            // sink uses the given format provider.
            Assert.Equal(
                new[]
                {
                    ("Error", "failed 1,5", exception),
                    ("Error", "failed", null),
                    ("Info", "info", null),
                    ("Warn", "warning", null),
                    ("Warn", "fatal", (Exception)null),
                },
                log);
        }

        void ILog.Info(string message) => log.Add(("Info", message, null));
        void ILog.Warn(string message) => log.Add(("Warn", message, null));
        void ILog.Error(string message) => log.Add(("Error", message, null));
        void ILog.Error(string message, Exception exception) => log.Add(("Error", message, exception));

        public ITerminal GetHostTerminal() => terminalFailure == null ? this : throw terminalFailure;
        public IRestaurant GetHostRestaurant() => this;
        public Guid Id { get; } = Guid.NewGuid();
        public string Name => "Main hall";
        public string DepartmentCode => "D-01";
    }
}
