/*
 * Carries a user's profile and address fields for account views, with DisplayName attributes
 * supplying the label text that MVC label helpers show for each property.
 */
using System.ComponentModel;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Models.Account
{
    public class AccountInfoModel
    {
        /// <summary>
        /// Has no DisplayName attribute, so label helpers fall back to the property name FolderID.
        /// </summary>
        public string FolderID { get; set; }

        [DisplayName("First Name:")]
        public string FirstName { get; set; }

        [DisplayName("Middle Initial:")]
        public string MiddleInitial { get; set; }

        [DisplayName("Last Name:")]
        public string LastName { get; set; }

        [DisplayName("Address 1:")]
        public string Address1 { get; set; }

        [DisplayName("Address 2:")]
        public string Address2 { get; set; }

        [DisplayName("City:")]
        public string City { get; set; }

        [DisplayName("State:")]
        public string State { get; set; }

        [DisplayName("Country:")]
        public string Country { get; set; }

        [DisplayName("Postal Code:")]
        public string PostalCode { get; set; }

        [DisplayName("Email Address:")]
        public string EmailAddress { get; set; }

        [DisplayName("Twitter Id:")]
        public string TwitterId { get; set; }
    }
}
