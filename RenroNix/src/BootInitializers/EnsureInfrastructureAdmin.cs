/*
 * Boot step for the service host that makes sure the fixed infrastructure admin account exists,
 * carries the configured email, sits in the administrators group and holds portal administrator
 * rights. The steps run in that order, and one ORM<Account> instance is used for the account and
 * for the group lookup. A boot that finds the account correct changes nothing. If the
 * administrators group is missing, the exception stops the step before rights are granted.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Administration;
using TorveNor.ServiceLayer.Services.ServerManagement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenroNix.BootInitializers
{
    public class EnsureInfrastructureAdmin : IBootInitializable
    {
        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.ServiceHost }; }
        }

        public string Name
        {
            get { return "Ensure Infrastructure Administrator"; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PostInitializablePhase; }
        }

        public void Initialize()
        {
            // Compared below against the stored email so a changed setting reaches the existing
            // account on the next boot.
            string infraEmail = ControlInstanceCommunicationProxy.GetInfrastructureAdminEmail();

            // Fetch the infrastructure admin account... if no account exists, create a new one.
            ORM<Account> ORM = new ORM<Account>();
            Account acct = (Account)ORM.Fetch(typeof(Account), "INFRASTRUCTURE ADMIN ACCOUNT", false, false);

            #region create a new infrastructure admin account
            // A null fetch means no account with this fixed ID exists yet, so one is built and
            // stored.
            if (acct == null)
            {
                acct = new Account();
                acct.AccountID = "INFRASTRUCTURE ADMIN ACCOUNT";
                acct.EmailAddress = infraEmail;
                acct.EntityDescription = "Infrastructure administrator account to log in to the instances";
                acct.EntityFolderID = "ACCOUNTS FOLDER";
                acct.EntityName = acct.EmailAddress;
                acct.Hidden = true;
                acct.UserType = AccountType.Normal;
                acct.AuthenticationType = UserAuthenticationType.ActiveDirectory;
                acct.NeverExpires = true;

                ORM.Store(acct);
            }
            // update the account just in case the config setting ever changes
            else
            {
                // The account is stored only when the email differs, so a correct account is not
                // rewritten on every boot.
                if (acct.EmailAddress != infraEmail)
                {
                    acct.EmailAddress = infraEmail;
                    ORM.Store(acct);
                }
            }

            #endregion

            #region Make sure the infrastructure admin is in the administrators group.
            // A null group list counts as empty, so FirstOrDefault and the List copy below still
            // work.
            Group[] groups = acct.GetGroupsForCurrentAccount() ?? new Group[0];
            Group administratorsGroup = groups.FirstOrDefault(g => g.GroupId == "ADMINISTRATORS GROUP");
            if (administratorsGroup == null)
            {
                Group fetchedGroup = (Group)ORM.Fetch(typeof(Group), "ADMINISTRATORS GROUP", false, false);
                if (fetchedGroup == null)
                    throw new Exception("Administrators does not exist");

                // The current groups are copied and the administrators group appended, so existing
                // memberships stay.
                List<Group> newGroups = new List<Group>(groups);
                newGroups.Add(fetchedGroup);
                acct.SetGroups(newGroups.ToArray());
            }
            #endregion

            #region Give the account administrator permissions

            // Rights are granted only when no PortalAdministratorModuleRight is found, so an
            // account that has them is left alone.
            if (acct.GetUserRights(typeof(PortalAdministratorModuleRight), false) == null)
            {
                PortalAdministratorModuleRight adminModule = new PortalAdministratorModuleRight()
                {
                    CanAddGroups = true, CanAddUsers = true, CanAssignModuleRights = true, CanAskForSessions = true, CanSetPasswords = true, CanDeleteUsers = true, CanDeleteGroups = true, CanManageDefaultPages = true
                };

                // Assigning a new array drops any other module rights the account held and keeps
                // only this one.
                acct.Rights = new AbstractModuleRights[] { adminModule };
                ORM.Store(acct);
            }

            #endregion
        }

        public int Ordinal
        {
            get { return 970; }
        }
    }
}
