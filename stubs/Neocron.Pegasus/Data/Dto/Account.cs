// Stand-in for the game data library Neocron.Pegasus (not to be had): backend DTOs of a member account.
using System;

namespace Neocron.Pegasus.Data.Dto
{
    /// <summary>
    /// A member account; <see cref="Comment"/> is its log, entries separated by "#;#".
    /// </summary>
    public class Account
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string CdKey { get; set; }

        public string Comment { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime ExpireDate { get; set; }

        public DateTime BannedDate { get; set; }

        public sbyte Paymentplan { get; set; }

        public int Gamepoints { get; set; }

        public int Forum { get; set; }

        public string Online { get; set; }
    }

    /// <summary>
    /// Personal details of an account's owner.
    /// </summary>
    public class AccountDetails
    {
        public string Title { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string Street { get; set; }

        public string StreetNumber { get; set; }

        public string Zip { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string Telephone { get; set; }
    }

    /// <summary>
    /// Further account data kept by the backend.
    /// </summary>
    public class AccountAdditionalData
    {
        public DateTime LastCreateTime { get; set; }

        public DateTime LastConnectTime { get; set; }

        public string RecoveryToken { get; set; }
    }
}
