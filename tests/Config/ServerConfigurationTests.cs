using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using TorveNor;
using TorveNor.ServiceLayer;
using Xunit;
using ZalvoVia.Security.ServerConfiguration;
using ZenreLia;
using ZenreLia.ServicesClients;

namespace Tests.Config
{
    public class ServerConfigurationTests
    {
        static ServerConfigurationTests()
        {
            Settings.GetSettings().ServerConfigurationPort = 18734;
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
    }
}
