using System;
using System.Web;

namespace ZalvoVia.MVC.Host
{
	/// <summary>
	/// Names of request parameters and fixed values used to sign users in; the string values are
	/// what callers must send, so changing one breaks existing links and forms.
	/// </summary>
	public class MVCAppConstants
	{
		/// <summary>
		/// Session ID parameter
		/// </summary>
		public const String SESSION_ID_PARAM = "SessionID";

		/// <summary>
		/// Instantiated Decision Flow Instance Name
		/// </summary>
		public const String INSTANCE_NAME_PARAM = "InstanceName";

		/// <summary>
		/// Secured User Key, for guest users authentication
		/// </summary>
		public const String SECURED_USERKEY_PARAM = "SecuredUserKey";

		/// <summary>
		/// Guest User parameter, for authenticating
		/// </summary>
		public const String GUEST_PARAM = "Guest";

		/// <summary>
		/// Guest User ID
		/// </summary>
		public const String GUEST_USER_ID = "GUEST";

		/// <summary>
		/// Guest Account ID
		/// </summary>
		public const String GUEST_ACCOUNT_ID = "GUEST ACCOUNT";

		/// <summary>
		/// User ID parameter, for authentication
		/// </summary>
		public const String USER_ID_PARAM = "UserId";

		/// <summary>
		/// Password parameter, for authentication
		/// </summary>
		public const String PASSWORD_PARAM = "Password";

		/// <summary>
		/// Indicates if the current session should be used to authenticate and use for the request
		/// </summary>
		public const String NAMED_SESSION_PARAM = "NamedSession";

		/// <summary>
		/// Auth ID to use for authentication/Log in
		/// </summary>
		public const String AUTH_ID_PARAM = "AuthID";
	}
}
