using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using HostServer = TorveNor.ServiceLayer.Services.ServerManagement.Server;
using Xunit;
using ServerConfiguration = ZalvoVia.Security.ServerConfiguration.ServerConfiguration;
using ServerConfigurationClient = ZalvoVia.Security.ServerConfiguration.ServerConfigurationClient;
using ZenreLia;
using ZenreLia.ServicesClients;

namespace Tests.Config
{
    [Collection("Server")]
    public class ServerConfigurationTests
    {
        static ServerConfigurationTests()
        {
            Settings.GetSettings().ServerConfigurationPort = Tests.Server.HostJobsTests.FreePort();
            ServerConfigurationServiceHost.Open();
        }

        [Fact]
        public void PortalReadsConfigurationFromHostedService()
        {
            ServerConfiguration config = ServerConfigurationClient.GetServerConfiguration(true);

            Assert.Equal(Settings.GetSettings().DefaultInstanceName, config.DefaultInstanceName);
            Assert.Equal(Settings.GetSettings().VirtualDirectoryName, config.VirtualDirectory);
            Assert.Equal(Settings.GetSettings().GetHttpEndPointPort(), config.HttpEndpointPort);
            Assert.Equal(new[] { config.DefaultInstanceName }, config.InstanceNames);
            Assert.False(string.IsNullOrEmpty(config.ProductTitle));
        }

        [Fact]
        public void WrongPortReportsServerDown()
        {
            int port = Settings.GetSettings().ServerConfigurationPort;
            Settings.GetSettings().ServerConfigurationPort = port + 1;
            try
            {
                Exception ex = Assert.Throws<Exception>(() => ServerConfigurationClient.GetServerConfiguration(true));
                Assert.Equal("local decisions server is down", ex.Message);
                Assert.Null(ServerConfigurationClient.GetServerConfiguration(true, false));
            }
            finally
            {
                Settings.GetSettings().ServerConfigurationPort = port;
            }
        }
    
        [Fact]
        public void GeneratedClientAssemblyIsWrittenLoadsAndCallsItsService()
        {
            string dir = FileUtilities.CreateTempDirectory().FullName;
            Settings.GetSettings().ServiceClientDLLLocation = dir;

            ServiceClientHandling.UpdateServicesClients(new[] { new ServiceInfo("ServerConfiguration", "ZenreLia.ServerConfigurationService", typeof(IServerConfigurationService).FullName, null, null) });

            Type clientType = Assembly.LoadFrom(Path.Combine(dir, "ServicesClients.Net.dll")).GetType("ZenreLia.ServerConfigurationServiceClient", true);
            object client = Activator.CreateInstance(clientType);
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
            string id = Guid.NewGuid().ToString("N");
            HostServer server = new HostServer { EntityName = "server" + id };
            Instance instance = new Instance { InstanceId = id, InstanceName = "instance" + id };
            ServerInstances row = new ServerInstances { Id = id, ServerId = server.EntityName, InstanceId = id, Status = InstanceStatus.Running };
            new ORM<HostServer>().Store(server);
            new ORM<Instance>().Store(instance);
            new ORM<ServerInstances>().Store(row);
            try
            {
                IServerConfigurationService proxy = new ChannelFactory<IServerConfigurationService>(new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetServerConfigurationUrl()).CreateChannel();
                Assert.Equal(server.EntityName, proxy.GetServerHostingInstance(null, instance.InstanceName).EntityName);
                Assert.Null(proxy.GetServerHostingInstance(null, "no" + id));
            }
            finally
            {
                new ORM<ServerInstances>().Delete(row);
                new ORM<Instance>().Delete(instance);
                new ORM<HostServer>().Delete(server);
            }
        }
    }
}
