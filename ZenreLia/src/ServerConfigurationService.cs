/*
 * Serves server configuration and instance lookups to clients over WCF. GetConfiguration builds a
 * fresh ServerConfiguration on each call by reading the general settings, portal settings, Active
 * Directory settings and account service, plus ORM queries for instance data. The other operations
 * pass the caller's user context straight to ServerInstanceService or AccountService. The class
 * keeps no fields, so its single shared instance holds nothing between concurrent calls.
 */
using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory;

namespace ZenreLia
{
    /// <summary>
    /// Single instance with Multiple concurrency: one object serves all calls at once, so members
    /// must not hold per-call state.
    /// </summary>
    [ServiceBehaviorAttribute(AutomaticSessionShutdown = true, InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ServerConfigurationService : IServerConfigurationService
    {
        #region IServerConfigurationService Members

        public ServerConfiguration GetConfiguration()
        {
            // A new result object per call keeps concurrent callers from writing into one shared
            // ServerConfiguration.
            ServerConfiguration result = new ServerConfiguration();
            // Multi-instance is reported only on Multi servers, and only when at least one
            // server_instances row has both server_id and instance_id set.
            if (Settings.GetSettings().ServerType == ServerType.Multi)
            {
                ORM<ServerInstances> ormServerInstance = new ORM<ServerInstances>();
                // RunQueryForCount returns a row count, and comparing it with zero turns it into
                // the flag; for example, a Multi server with 0 matching rows still reports false.
                result.IsMultiInstances = ormServerInstance.RunQueryForCount(new SimpleSelectStatement("server_instances", new AndWhereSet[] {
                    new AndWhereSet(new FieldWhereCondition[] {
                        new FieldWhereCondition("server_id", QueryMatchType.NotEquals, null),
                        new FieldWhereCondition("instance_id", QueryMatchType.NotEquals, null)
                    })
                }, new System.Collections.Generic.List<string>())) > 0;
            }
            else
                result.IsMultiInstances = false;
            // Each field calls GetSettings, GetPortalSettings or the service again instead of
            // caching one result, so every value is read at the moment its line runs.
            result.CanRegisterUser = PortalSettingsService.Instance.CanRegisterUsers();
            result.ShowRememberMe = PortalSettingsService.Instance.ShowRememberMe();
            result.HttpEndpointPort = Settings.GetSettings().GetHttpEndPointPort();
            result.HttpsEndpointPort = Settings.GetSettings().GetHttpsEndPointPort();
            result.Title = PortalSettingsService.Instance.GetTitle();
            // AutoSignIn is the one value taken from ActiveDirectorySettings rather than the
            // general or portal settings.
            result.AutoSignIn = ActiveDirectorySettings.GetSettings().AutoSignIn;
            result.UseClientFastCall = Settings.GetSettings().UseClientFastCall;
            result.UseGPUAcceleration = Settings.GetSettings().UseGPUAcceleration;
            result.ContactUsURL = PortalSettingsService.Instance.GetPortalSettings().ContactUsURL;
            result.HelpURL = PortalSettingsService.Instance.GetPortalSettings().HelpURL;
            result.NewsFeed = PortalSettingsService.Instance.GetPortalSettings().NewsFeed;
            result.ShowUnhandledExceptionDialog = Settings.GetSettings().ShowUnhandledExceptionDialog;
            result.ServerName = Settings.GetSettings().ServerName;
            result.ClientStorageQuota = Settings.GetSettings().ClientStorageQuota;
            result.DefaultAdministratorEmailAddress = Settings.GetSettings().DefaultAccountEmailAddress;
            // Unlike the fields around it, this value comes from AccountService, which reports
            // whether the instance still uses its default settings.
            result.IsUsingDefaultCredentials = AccountService.Instance.IsInstanceUsingDefaultSettings();
            result.VirtualDirectory = Settings.GetSettings().VirtualDirectoryName;
            result.DefaultInstanceName = Settings.GetSettings().DefaultInstanceName;
            // This line depends on the order above, because it reads IsMultiInstances and
            // DefaultInstanceName after they are set. A non-Multi server yields a one-element
            // array holding the default name. With multi-instance, every fetched Instance row is
            // listed, not only those linked in server_instances.
            result.InstanceNames = result.IsMultiInstances ? new ORM<Instance>().Fetch().Select(i => i.InstanceName).ToArray() : new string[] { result.DefaultInstanceName };
            result.ProductTitle = PortalSettingsService.Instance.GetPortalSettings().ProductTitle;
            result.EnableGuestAccount = PortalSettingsService.Instance.GetPortalSettings().EnableGuestAccount;
            result.HideForgotPassword = PortalSettingsService.Instance.GetPortalSettings().HideForgotPassword;
            return result;
        }

        /// <summary>
        /// Only running instances whose Instance and Server are both loaded are listed; others are
        /// dropped rather than causing a failure.
        /// </summary>
        [RegisterUser]
        public string[] GetRunningUserInstances(AbstractUserContext userContext, string userEmail)
        {
            // Only the caller's instances with Status Running are kept; for example, three
            // returned rows with one Stopped leave two.
            ServerInstances[] siarr = ServerInstanceService.Instance.GetServerIntancesForUser(userContext, userEmail).Where(si => si.Status == InstanceStatus.Running).ToArray();
            ServerInstances[] ret = siarr.Where(si => si.Instance != null && si.Server != null).ToArray();
            // The null-forgiving operator relies on the Instance filter on the line above.
            return ret.Select(si => si.Instance!.InstanceName).ToArray();

        }

        [RegisterUser]
        public Server GetServerHostingInstance(AbstractUserContext userContext, string instanceName)
        {
            // The delegate's result is returned unchanged, with none of the filtering done in
            // GetRunningUserInstances.
            return ServerInstanceService.Instance.GetServerHostingInstance(userContext, instanceName);
        }

        /// <summary>
        /// Lets a client validate its context; any failure is whatever AccountService raises.
        /// </summary>
        public void CheckUserContext(AbstractUserContext userContext)
        {
            AccountService.Instance.CheckUserContext(userContext);
        }


        #endregion

    }
}
