using NeocronSuite.Core;
using NeocronSuite.Core.Helpers;
using NeocronSuite.ViewModels;
using MemberShipViewModel = NeocronSuite.Plugins.MemberShip.ViewModel.MainViewModel;
using Xunit;

namespace NeocronSuite.Tests
{
    /// <summary>
    /// Logins through the host's view models, the session service and the backend stand-in
    /// (sample account of the README).
    /// </summary>
    [Collection(StaticsCollection.Name)]
    public class LoginTests
    {
        /// <summary>
        /// The login dialog's directory login sets the title and stores a key, with which
        /// the next start logs in by itself.
        /// </summary>
        [Fact]
        public void MemberLoginSetsTitleAndStoredKeyLogsInAtStart()
        {
            using (new SuiteScope())
            {
                var main = new NeocronSuiteMainViewModel();
                var login = main.LoginViewModel;
                login.Username = @"NST\sample";
                login.Password = "neocron-sample";
                login.LoginCommand.Execute(null);

                Assert.True(SuiteScope.Until(() => !login.IsOpen));
                Assert.EndsWith("[sample]", main.Title);
                Assert.False(string.IsNullOrEmpty(SettingsManager.Settings.AuthKey));

                Statics.SessionService = new SessionService();
                var next = new NeocronSuiteMainViewModel();
                Assert.True(SuiteScope.Until(() => next.Title.EndsWith("[sample]")));
            }
        }

        /// <summary>
        /// A wrong password is refused; the dialog stays open with the backend's reason.
        /// </summary>
        [Fact]
        public void RefusedLoginKeepsDialogOpenWithReason()
        {
            using (new SuiteScope())
            {
                var main = new NeocronSuiteMainViewModel();
                var login = main.LoginViewModel;
                login.IsNstAdLoginSelected = false;
                login.IsNeocronLoginSelected = true;
                login.Username = "sample";
                login.Password = "wrong";
                login.LoginCommand.Execute(null);

                Assert.True(SuiteScope.Until(() => login.StatusText != "Logging in..."));
                Assert.Equal("Unknown account or wrong password.", login.StatusText);
                Assert.True(login.IsOpen);
                Assert.False(Statics.SessionService.IsLoggedIn);
                Assert.Null(SettingsManager.Settings.AuthKey);
            }
        }

        /// <summary>
        /// After a login the membership pane shows the session's account, its log split
        /// into lines.
        /// </summary>
        [Fact]
        public void MembershipDetailsShownAfterLogin()
        {
            using (new SuiteScope())
            {
                var membership = new MemberShipViewModel();
                Statics.SessionService.Login("sample", "neocron-sample");

                var details = membership.MemberShipDetails;
                Assert.Equal("sample@example.com", details.Email);
                Assert.Equal("Sample", details.Surname);
                Assert.Equal(new[] { "2024-01-05 account created", "2024-02-11 cd key checked", "2024-03-02 payment plan changed to monthly" }, details.Comment);
            }
        }
    }
}
