/*
 * Holds the data for a login page: a username and password checked by MVC validation, flags and
 * URLs that shape the page, and request values such as ReturnUrl. It has no logic of its own.
 */
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;
using TorveNor;
using System.Web;
using TorveNor.Utilities;
using System.ServiceModel;
using System.Security.Principal;
using ZalvoVia.MVC.Host;

namespace ZalvoVia.MVC.Host.Models.Account
{
    public class LoginViewModel 
    {
        #region Data Model
     
        /// <summary>
        /// Username and Password are the only properties marked Required, so a post missing either
        /// one leaves ModelState invalid with the given message.
        /// </summary>
        [Display(Name = "Username")]
        [Required(ErrorMessage="Username required")]
        public string Username { get; set; }

        [Required(ErrorMessage = "Password required")]
        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        public string Password { get; set; }

        public bool ShowRememberMe
        {
            get;
            set;
        }

        [Display(Name = "Remember me:")]
        public bool RememberMe { get; set; }

        public string ContactUsUrl
        {
            get;
            set;
        }

        public string HelpUrl
        {
            get;
            set;
        }

        public bool CanRegister { get; set; }
        #endregion
        #region Properties
        /// <summary>
        /// No property from here down has a validation attribute, so whatever the model binder
        /// reads is accepted as it is.
        /// </summary>
        public bool IsUsingDefaultCredentials { get; set; }
        public string NewsFeed { get; set; }

        public string AssignmentId { get; set; }

        public string FlowId { get; set; }

        public string ReturnUrl { get; set; }

        public string DisplayType { get; set; }

        public string LoginThemeFilePath { get; set; }

        public bool LoadExternalPanel { get; set; }
        #endregion
    }
}
