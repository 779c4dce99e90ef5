/*
 * Loads the logged-in account's membership record through MemberShipService and exposes it as
 * MemberShipDetails for the bound view. A load runs at construction if the session is already
 * logged in, and again whenever the login changes to a successful, logged-in session.
 */
using System;
using System.Linq;
using NeocronSuite.Core;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Helpers;
using NeocronSuite.Core.ViewModels;
using NeocronSuite.Plugins.MemberShip.Services;

namespace NeocronSuite.Plugins.MemberShip.ViewModel
{
    public class MainViewModel : ManagedViewModel<MainViewModel>
    {
        private MemberShipService MemberShipService { get; set; }


        private MemberShipDetailsViewModel _memberShipDetails;
        public MemberShipDetailsViewModel MemberShipDetails
        {
            get { return _memberShipDetails; }
            set
            {
                _memberShipDetails = value;
                Notify("MemberShipDetails");
            }
        }

        public MainViewModel()
        {
            MemberShipService = new MemberShipService();
            // The stored key may have logged in before the plugin started.
            if (Session != null && Session.IsLoggedIn) DoBusyAction(UpdateDetails);
        }
        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
        }

        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
            // Logging out or a failed request returns early without clearing MemberShipDetails, so
            // the previous record stays displayed.
            if (!loginHasChangedEventArgs.Session.IsLoggedIn || !loginHasChangedEventArgs.Session.RequestSucceeded)
                return;

            UpdateDetails();
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
        }


        /// <summary>
        /// Builds a new details object rather than editing the bound one, so the single assignment
        /// at the end raises one notification for the whole record. GetAccountData never returns
        /// null, so only its parts need checks.
        /// </summary>
        public void UpdateDetails()
        {
            var details = new MemberShipDetailsViewModel();

            var data=MemberShipService.GetAccountData(Session.CurrentSession);

            if (data.Account!=null)
                data.Account.CopyProperties(details);

            if (data.Details!=null)
                data.Details.CopyProperties(details);

            if (data.AdditionalData!=null)
                data.AdditionalData.CopyProperties(details);

            // The account comment is a log joined by "#;#"; empty pieces are dropped and line
            // breaks become spaces, e.g. "a#;##;#b\r\nc" gives ["a", "b  c"].
            if (data.Account != null && !string.IsNullOrWhiteSpace(data.Account.Comment))
                details.Comment = data.Account.Comment.Split(new string[] {"#;#"},StringSplitOptions.RemoveEmptyEntries).Select(line=>line.Replace('\r',' ').Replace('\n',' ')).ToList();

            MemberShipDetails = details;
        }

    }
 }
