/*
 * Carries the fields of a lock and relogin form: two username strings, a password and an
 * AutoLockReloginAppearance value, with only the password validated.
 */
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;
using TorveNor;
using System.Web;
using TorveNor.Utilities;
using System.ServiceModel;
using System.Security.Principal;
using ZalvoVia.MVC.Host;
using TorveNor.ServiceLayer.Services.Portal;

namespace ZalvoVia.MVC.Host.Models.Account
{
    public class LockPortalModel 
    {
        #region Model Implementation
        public string Username { get; set; }

        public string UsernameToEnter { get; set; }

        /// <summary>
        /// MVC model validation fails with this message when the password is null or empty, and
        /// DataType.Password lets editor templates render a masked input.
        /// </summary>
        [Required(ErrorMessage = "Password required")]
        [Display(Name = "Password")]
        [DataType(DataType.Password)]
        public string Password { get; set; }

        public AutoLockReloginAppearance AutoLockReloginAppearance { get; set; }

        #endregion
    }

}
