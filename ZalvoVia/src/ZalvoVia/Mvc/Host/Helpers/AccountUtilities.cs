/*
 * Turns a user context into a session user context. Contexts holding credentials, a guest or an
 * impersonation are logged in through the account service with the request's client IP; any other
 * context is cast as it is.
 */
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Linq;
using System.Web;
using System.Web.Security;

namespace ZalvoVia.Mvc.Host.Helpers
{
	public class AccountUtilities
	{
        public static SessionUserContext GetSessionValueForUserContext(AbstractUserContext userContext)
        {
            try {
                AccountServiceClient ac = new AccountServiceClient();
                SessionUserContext suc = null;

                if (userContext is PasswordCredentialsUserContext || userContext is GuestUserContext)
                {
                    suc = ac.LoginUserWithIP(userContext, HttpContext.Current.Request?.UserHostAddress);
                }
                else if (userContext is ImpersonateUserContext)
                {
                    suc = ac.LoginUserWithIP(userContext, HttpContext.Current.Request?.UserHostAddress);
                }
                else
                {
                    // A null context matches none of the type tests, and casting null gives null,
                    // so null is returned.
                    suc = (SessionUserContext)userContext;
                }
                return suc;
            } catch (Exception e)
            {
                // The match ignores case. An unknown user ID signs out of forms authentication,
                // redirects to the login page and then falls through to return null. Any other
                // error is rethrown, including the invalid cast of an unsupported context type.
                if(e.Message.ToLower().Contains("no account was found with userid"))
                {
                    FormsAuthentication.SignOut();
                    FormsAuthentication.RedirectToLoginPage();
                }
                else
                {
                    throw;
                }
            }

            return null;
        }
	}
}
