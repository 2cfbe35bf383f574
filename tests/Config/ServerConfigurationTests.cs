/*
 * Tests the server configuration service from the client side: the portal's configuration read,
 * the error when the server is down, a client assembly generated at runtime, and the instance and
 * account queries over stored rows. The static constructor opens the service once, in a separate
 * AppDomain, on a free port. Each test instance points the shared settings at that port, and
 * Dispose puts the original port back. The database tests store their rows first and delete them
 * in finally, removing the linking rows before the instances and servers they name.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;
using HostServer = TorveNor.ServiceLayer.Services.ServerManagement.Server;
using Xunit;
using ServerConfiguration = ZalvoVia.Security.ServerConfiguration.ServerConfiguration;
using ServerConfigurationClient = ZalvoVia.Security.ServerConfiguration.ServerConfigurationClient;
using ZenreLia;
using ZenreLia.ServicesClients;

namespace Tests.Config
{
    /// <summary>
    /// The service is opened by the control instance's boot step, here in a domain of its own on a free port (the boot
    /// engine's test opens this domain's at the settings' port); each test points the client there.
    /// </summary>
    public class ServerConfigurationTests : IDisposable
    {
        /// <summary>
        /// Static, so the port is chosen once and shared by the domain setup and every test
        /// instance.
        /// </summary>
        static readonly int port = Tests.Server.HostJobsTests.FreePort();
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the configured port
        /// before it is overwritten, and Dispose can restore it.
        /// </summary>
        readonly int settingsPort = Settings.GetSettings().ServerConfigurationPort;

        static ServerConfigurationTests()
        {
            // The new domain copies this domain's setup so it can load the same assemblies. The
            // port is passed through SetData because the callback takes no arguments.
            AppDomain domain = AppDomain.CreateDomain("ServerConfiguration", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("port", port);
            // Open runs inside the new domain, where static settings are separate, so setting the
            // port there leaves this domain's settings alone.
            domain.DoCallBack(Service.Open);
        }

        /// <summary>Apart from this class, whose static constructor would run again in the service's domain.</summary>
        static class Service
        {
            internal static void Open()
            {
                // Takes the port stored before DoCallBack and makes it that domain's port before
                // initializing, so the service listens on it.
                Settings.GetSettings().ServerConfigurationPort = (int)AppDomain.CurrentDomain.GetData("port");
                new RenroNix.StartupServerConfigurationService().Initialize();
            }
        }

        /// <summary>
        /// xUnit creates a new instance for every test, so each test starts pointed at the hosted
        /// service's port.
        /// </summary>
        public ServerConfigurationTests() => Settings.GetSettings().ServerConfigurationPort = port;

        public void Dispose() => Settings.GetSettings().ServerConfigurationPort = settingsPort;

        [Fact]
        public void PortalReadsConfigurationFromHostedService()
        {
            ServerConfiguration config = ServerConfigurationClient.GetServerConfiguration(true);

            Assert.Equal(Settings.GetSettings().DefaultInstanceName, config.DefaultInstanceName);
            Assert.Equal(Settings.GetSettings().VirtualDirectoryName, config.VirtualDirectory);
            Assert.NotEqual(0, config.HttpEndpointPort);
            Assert.Equal(new[] { config.DefaultInstanceName }, config.InstanceNames);
            Assert.False(string.IsNullOrEmpty(config.ProductTitle));
        }

        [Fact]
        public void WrongPortReportsServerDown()
        {
            // Nothing listens on a newly found free port, so the client cannot connect.
            Settings.GetSettings().ServerConfigurationPort = Tests.Server.HostJobsTests.FreePort();
            Exception ex = Assert.Throws<Exception>(() => ServerConfigurationClient.GetServerConfiguration(true));
            Assert.Equal("local decisions server is down", ex.Message);
            // With false as the second argument, the same failure is reported as null instead of
            // an exception.
            Assert.Null(ServerConfigurationClient.GetServerConfiguration(true, false));
        }
    
        [Fact]
        public void GeneratedClientAssemblyIsWrittenLoadsAndCallsItsService()
        {
            string dir = FileUtilities.CreateTempDirectory().FullName;
            Settings.GetSettings().ServiceClientDLLLocation = dir;

            // Generates client code for this one service description into the directory set above.
            ServiceClientHandling.UpdateServicesClients(new[] { new ServiceInfo("ServerConfiguration", "ZenreLia.ServerConfigurationService", typeof(IServerConfigurationService).FullName, null, null) });

            // The generated type does not exist at compile time, so it is loaded from disk and
            // driven through reflection.
            Type clientType = Assembly.LoadFrom(Path.Combine(dir, "ServicesClients.Net.dll")).GetType("ZenreLia.ServerConfigurationServiceClient", true);
            object client = Activator.CreateInstance(clientType);
            // Security is off to match the Proxy channel. The URL comes from the settings, whose
            // port the constructor set.
            clientType.GetProperty("Binding").SetValue(client, new NetTcpBinding(SecurityMode.None));
            clientType.GetProperty("Url").SetValue(client, Settings.GetSettings().GetServerConfigurationUrl());
            var config = (TorveNor.ServiceLayer.Services.ServerManagement.ServerConfiguration)clientType.GetMethod("GetConfiguration").Invoke(client, null);
            Assert.Equal(Settings.GetSettings().DefaultInstanceName, config.DefaultInstanceName);
            // No Silverlight SDK here: its code is written, its assembly is not.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(dir, "Code", "SL")));
            Assert.False(File.Exists(Path.Combine(dir, "ServicesClients.SL.dll")));
        }
    
        /// <summary>Needs the local PostgreSQL of scripts/start-db.sh.</summary>
        [Fact]
        public void ServerHostingInstanceIsReadFromServerInstances()
        {
            // A dashless GUID keeps every id and name unique, so these rows cannot clash with
            // others in the shared database.
            string id = Guid.NewGuid().ToString("N");
            HostServer server = new HostServer { EntityName = "server" + id };
            Instance instance = new Instance { InstanceId = id, InstanceName = "instance" + id };
            ServerInstances row = new ServerInstances { Id = id, ServerId = server.EntityName, InstanceId = id, Status = InstanceStatus.Running };
            new ORM<HostServer>().Store(server);
            new ORM<Instance>().Store(instance);
            new ORM<ServerInstances>().Store(row);
            try
            {
                IServerConfigurationService proxy = Proxy();
                Assert.Equal(server.EntityName, proxy.GetServerHostingInstance(null, instance.InstanceName).EntityName);
                // An instance name with no stored row gives null rather than a fault.
                Assert.Null(proxy.GetServerHostingInstance(null, "no" + id));
            }
            finally
            {
                new ORM<ServerInstances>().Delete(row);
                new ORM<Instance>().Delete(instance);
                new ORM<HostServer>().Delete(server);
            }
        }

        /// <summary>Needs the local PostgreSQL of scripts/start-db.sh.</summary>
        [Fact]
        public void AccountSeesItsRunningInstancesAndItsContextIsChecked()
        {
            string id = Guid.NewGuid().ToString("N");
            Account account = AccountService.Instance.EnsureAccount(id, id + "@localhost", "pw", null);
            HostServer server = new HostServer { EntityName = "server" + id };
            // Two instances on one server, one Running and one Stopped, show that only running
            // instances are listed.
            Instance running = new Instance { InstanceId = id, InstanceName = "running" + id }, stopped = new Instance { InstanceId = id + "s", InstanceName = "stopped" + id };
            ServerInstances[] rows = { new ServerInstances { Id = id, ServerId = server.EntityName, InstanceId = running.InstanceId, Status = InstanceStatus.Running },
                new ServerInstances { Id = id + "s", ServerId = server.EntityName, InstanceId = stopped.InstanceId, Status = InstanceStatus.Stopped } };
            new ORM<HostServer>().Store(server);
            new ORM<Instance>().Store(running);
            new ORM<Instance>().Store(stopped);
            foreach (ServerInstances row in rows) new ORM<ServerInstances>().Store(row);
            try
            {
                string[] names = Proxy().GetRunningUserInstances(null, account.EmailAddress);
                Assert.Contains(running.InstanceName, names);
                Assert.DoesNotContain(stopped.InstanceName, names);
                Assert.Empty(Proxy().GetRunningUserInstances(null, "no" + account.EmailAddress));
                // A correct password returns normally; a wrong one must come back over the channel
                // as a fault.
                Proxy().CheckUserContext(new PasswordCredentialsUserContext { UserID = account.EmailAddress, Password = "pw" });
                Assert.ThrowsAny<FaultException>(() => Proxy().CheckUserContext(new PasswordCredentialsUserContext { UserID = account.EmailAddress, Password = "wrong" }));
            }
            finally
            {
                foreach (ServerInstances row in rows) new ORM<ServerInstances>().Delete(row);
                new ORM<Instance>().Delete(running);
                new ORM<Instance>().Delete(stopped);
                new ORM<HostServer>().Delete(server);
                new ORM<Account>().Delete(account);
            }
        }

        /// <summary>
        /// Each call builds a new channel factory and channel for the configured URL.
        /// </summary>
        static IServerConfigurationService Proxy() => new ChannelFactory<IServerConfigurationService>(new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetServerConfigurationUrl()).CreateChannel();
    }
}
