using System;
using TorveNor.ServiceLayer;
using Xunit;
using ZalvoVia.Security.ServerConfiguration;
using ZenreLia;

namespace Tests.Config
{
    public class ServerConfigurationTests
    {
        static ServerConfigurationTests()
        {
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
    }
}
