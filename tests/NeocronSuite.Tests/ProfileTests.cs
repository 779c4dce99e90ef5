/*
 * Tests per-profile settings through Statics and SettingsManager inside a SuiteScope, which
 * creates and later removes a fresh profile. Each step switches the settings path with
 * SetSettingsPath and reads SettingsManager.Settings, so the assertions show which profile's saved
 * values are active.
 */
using System.IO;
using NeocronSuite.Core;
using NeocronSuite.Core.Helpers;
using Xunit;

namespace NeocronSuite.Tests
{
    [Collection(StaticsCollection.Name)]
    public class ProfileTests
    {
        /// <summary>
        /// A profile is cloned with its settings, used, and removed.
        /// </summary>
        [Fact]
        public void ProfileIsClonedUsedAndRemoved()
        {
            using (var scope = new SuiteScope())
            {
                SettingsManager.Settings.AuthKey = "key-1";
                // Saved before cloning, so the cloned profile carries "key-1" and the assertion
                // after switching reads it from there.
                SettingsManager.SaveSettings();
                var clone = scope.Profile + "-clone";

                Statics.CloneProfile(scope.Profile, clone);
                Statics.SetSettingsPath(clone);
                Assert.Equal("key-1", SettingsManager.Settings.AuthKey);

                // Switches back to the scope's profile first, so the clone is not the active one
                // when it is removed; the scope's Dispose removes only its own profile.
                Statics.SetSettingsPath(scope.Profile);
                Statics.RemoveProfile(clone);
                Assert.False(Directory.Exists(Path.Combine(Statics.ProfilesPath, clone)));
            }
        }

        /// <summary>
        /// Settings are kept per profile: a change saved in one profile is read back there only,
        /// also after switching away and back.
        /// </summary>
        [Fact]
        public void SettingsAreSavedAndReadBackPerProfile()
        {
            using (var scope = new SuiteScope())
            {
                // This second profile is not removed by the scope, hence the finally block.
                var other = scope.Profile + "-other";
                try
                {
                    SettingsManager.Settings.Use32BitProxy = true;
                    SettingsManager.SaveSettings(SettingsManager.Settings);

                    Statics.SetSettingsPath(other);
                    // A profile that has never been saved reads false here, not the value saved in
                    // the scope's profile.
                    Assert.False(SettingsManager.Settings.Use32BitProxy);
                    SettingsManager.Settings.AuthKey = "other-key";
                    SettingsManager.SaveSettings();

                    Statics.SetSettingsPath(scope.Profile);
                    Assert.True(SettingsManager.Settings.Use32BitProxy);
                    // The key saved in the other profile must not appear here, where none was ever
                    // saved.
                    Assert.Null(SettingsManager.Settings.AuthKey);
                    Assert.True(File.Exists(Path.Combine(Statics.SettingsPath, "NeocronSuiteSettings.xml")));
                }
                finally
                {
                    Statics.RemoveProfile(other);
                }
            }
        }
    }
}
