using System;
using System.Linq;
using RenroNix.AssemblyParser;
using RenroNix.BootInitializers;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Administration;
using TorveNor.ServiceLayer.Services.Groups;
using TorveNor.ServiceLayer.Services.ServerManagement;
using Xunit;

namespace Tests.Server
{
    /// <summary>Steps around the instances: the infrastructure administrator, the services of an assembly.</summary>
    [Collection("Server")]
    public class InstanceStepsTests
    {
        const string ACCOUNT_ID = "INFRASTRUCTURE ADMIN ACCOUNT";

        /// <summary>The host asks the control instance's communication service for the e-mail (the fixture's instance is a control instance).</summary>
        static void RunEnsureInfrastructureAdmin(string email)
        {
            Settings.GetSettings().ControlInstanceCommunicationPort = HostJobsTests.FreePort();
            Settings.GetSettings().InfrastructureAdminEmail = email;
            new ControlInstanceCommunicationService().Initialize();
            try { new EnsureInfrastructureAdmin().Initialize(); }
            finally { ControlInstanceCommunicationService.Close(); }
        }

        [Fact]
        public void TheInfrastructureAdminIsAHiddenAdministratorWithTheControlInstancesEmail()
        {
            new ORM<Account>().Delete(typeof(Account), ACCOUNT_ID);
            RunEnsureInfrastructureAdmin("infra@localhost");
            RunEnsureInfrastructureAdmin("infra2@localhost");

            Account account = new ORM<Account>().Fetch(ACCOUNT_ID);
            Assert.True(account.Hidden);
            Assert.Equal("infra2@localhost", account.EmailAddress);
            Assert.Equal("infra@localhost", account.EntityName); // the name keeps the first e-mail
            Assert.Equal("ADMINISTRATORS GROUP", Assert.Single(account.GetGroupsForCurrentAccount()).GroupId);
            Assert.True(((PortalAdministratorModuleRight)account.GetUserRights(typeof(PortalAdministratorModuleRight), false)).CanAddUsers);
        }

        [Fact]
        public void WithoutTheAdministratorsGroupTheStepFails()
        {
            Group administrators = new ORM<Group>().Fetch("ADMINISTRATORS GROUP");
            new ORM<Account>().Delete(typeof(Account), ACCOUNT_ID);
            new ORM<Group>().Delete(administrators);
            try
            {
                Assert.Equal("Administrators does not exist", Assert.Throws<Exception>(() => RunEnsureInfrastructureAdmin("infra@localhost")).Message);
            }
            finally { new ORM<Group>().Store(administrators); }
        }

        /// <summary>
        /// The parser as ServiceAssemblyParser runs it in its own domain (that domain takes the default domain's base
        /// directory: the server's, but not the test host's, so it is used here directly).
        /// </summary>
        [Fact]
        public void AnAssemblysServicesAreListedWithTheirContracts()
        {
            var parser = new RemoteAssemblyParser();
            Assert.Equal("No assembly was loaded. Please invoke LoadAssembly method first.", Assert.Throws<Exception>(() => parser.Parse()).Message);
            parser.LoadAssembly(typeof(GroupService).Assembly.Location);
            ZenreLia.ServiceInfo group = parser.Parse().Single(s => s.ServiceName == "GroupService");
            Assert.Equal(typeof(GroupService).FullName, group.ServiceImplementationName);
            Assert.Equal(typeof(IGroupService).FullName, group.ServiceInterfaceName);
        }

        /// <summary>
        /// In the test host the parser's domain cannot load RenroNix (see above), so its setup fails; the
        /// domain is unloaded again and a second call does not meet it.
        /// </summary>
        [Fact]
        public void AFailedParserDomainSetupLeavesNoDomainBehind()
        {
            string path = typeof(GroupService).Assembly.Location;
            Assert.ThrowsAny<Exception>(() => ServiceAssemblyParser.ParseAssemblyFile(path));
            Assert.NotEqual("AppDomain is already created", Assert.ThrowsAny<Exception>(() => ServiceAssemblyParser.ParseAssemblyFile(path)).Message);
        }
    }
}
