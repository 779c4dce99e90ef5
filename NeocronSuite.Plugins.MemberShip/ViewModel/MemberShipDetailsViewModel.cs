/*
 * Holds one account's membership record for display. MainViewModel fills it with CopyProperties
 * from the account, its details and additional data, then sets Comment itself. The Category and
 * DisplayName attributes are System.ComponentModel metadata: they supply a group name and a label
 * for each property to any view that reads that metadata. The three categories split personal
 * data, account dates, and miscellaneous counters and tokens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NeocronSuite.Plugins.MemberShip.ViewModel
{
    [DisplayName("Member Ship Record")]
    public class MemberShipDetailsViewModel
    {
        [Category("Customer Details")]
        [DisplayName("First Name")]
        public string Name { get; set; }
        [Category("Customer Details")]
        [DisplayName("Surname")]
        public string Surname { get; set; }
        [Category("Customer Details")]
        [DisplayName("Street")]
        public string Street { get; set; }
        [Category("Customer Details")]
        [DisplayName("Street Number")]
        public string StreetNumber { get; set; }
        [Category("Customer Details")]
        [DisplayName("Zip")]
        public string Zip { get; set; }
        [Category("Customer Details")]
        [DisplayName("City")]
        public string City { get; set; }
        [Category("Customer Details")]
        [DisplayName("Email")]
        public string Email { get; set; }
        [Category("Customer Details")]
        [DisplayName("CD Key")]
        public string CdKey { get; set; }
        [Category("Customer Details")]
        [DisplayName("Telephone")]
        public string Telephone { get; set; }
        [Category("Customer Details")]
        [DisplayName("Title")]
        public string Title { get; set; }
        [Category("Customer Details")]
        [DisplayName("Country")]
        public string Country { get; set; }


        /// <summary>
        /// These dates are non-nullable, so on a new instance, and after any copy that leaves them
        /// unset, they hold DateTime.MinValue rather than an empty value.
        /// </summary>
        [Category("Account Details")]
        [DisplayName("Date of creation")]
        public DateTime StartDate { get; set; }
        [Category("Account Details")]
        [DisplayName("Date of expiration")]
        public DateTime ExpireDate { get; set; }
        [Category("Account Details")]
        [DisplayName("Date of ban")]
        public DateTime BannedDate { get; set; }
        [Category("Account Details")]
        [DisplayName("Last character creation time")]
        public DateTime LastCreateTime { get; set; }
        [Category("Account Details")]
        [DisplayName("Lass connection time")]
        public DateTime LastConnectTime { get; set; }

        /// <summary>
        /// An sbyte, so only values from -128 to 127 fit.
        /// </summary>
        [Category("Account Misc. Details")]
        [DisplayName("Payment plan")]
        public sbyte Paymentplan { get; set; }
        [Category("Account Misc. Details")]
        [DisplayName("Gamepoints left")]
        public int Gamepoints { get; set; }
        [Category("Account Misc. Details")]
        [DisplayName("Forum User Identifier")]
        public int Forum { get; set; }
        /// <summary>
        /// Kept as a string rather than a flag, so it shows whatever text the copy puts in it.
        /// </summary>
        [Category("Account Misc. Details")]
        [DisplayName("Is user online")]
        public string Online { get; set; }
        [Category("Account Misc. Details")]
        [DisplayName("Recovery Token")]
        public string RecoveryToken { get; set; }
        /// <summary>
        /// UpdateDetails assigns this list only when the account comment has non-whitespace text;
        /// in any other case it keeps whatever the copies left, which on a new instance is null.
        /// </summary>
        [Category("Account Misc. Details")]
        [DisplayName("User log")]
        public List<string> Comment { get; set; }

    }
}
