using System;
using System.Diagnostics;
using System.Threading;
using Neocron.Pegasus.Data.DefinitionDatabase;
using NeocronSuite.Contracts.Constants;
using NeocronSuite.Core;
using uneX.Hurricane;
using Xunit;

namespace NeocronSuite.Tests
{
    /// <summary>
    /// Tests that change the suite's statics (profile, session, IoC) run one after another.
    /// </summary>
    [CollectionDefinition(Name)]
    public class StaticsCollection
    {
        public const string Name = "Statics";
    }

    /// <summary>
    /// A fresh profile and session as the host sets them up at start, undone on dispose.
    /// </summary>
    public sealed class SuiteScope : IDisposable
    {
        public SuiteScope()
        {
            // .NET Framework has the game's code page 1252 built in; .NET needs its provider.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // The host registers the backend and the game data library through IoC's scan.
            IoC.Scan(new[] { typeof(NeocronBackend.SessionManagementService).Assembly, typeof(DefinitionService).Assembly });
            Profile = "test-" + Guid.NewGuid().ToString("N");
            Statics.SetSettingsPath(Profile);
            Statics.SessionService = new SessionService();
        }

        public string Profile { get; }

        public void Dispose()
        {
            Statics.SessionService = null;
            Statics.SetSettingsPath(SuiteConstants.DefaultProfileName);
            Statics.RemoveProfile(Profile);
        }

        /// <summary>
        /// Waits for work that the suite runs off the calling thread.
        /// </summary>
        public static bool Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            return condition();
        }
    }
}
