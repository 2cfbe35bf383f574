using System;
using System.ServiceModel;
using RenroNix;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Server
{
    [Collection("Server")]
    public class ActivationServiceTests
    {
        [Fact]
        public void ActivationServiceHostsARegisteredServiceWhenAskedFor()
        {
            InstanceParameters control = Settings.InstanceSettings;
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", ".", control.DatabaseConnectString, InstanceType.ControlInstance, null, null, "decisions", -1);
            new ORM<ServiceRegistration>().Store(new ServiceRegistration() { ServiceName = "Activation Echo", ServiceImplementationName = typeof(EchoService).FullName, ServiceInterfaceName = typeof(IEchoService).FullName });
            new RegisterServiceLoader().Initialize();
            new ActivationService().Initialize();

            var factory = new ChannelFactory<IActivationService>(new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetActivationServiceUrl(Settings.InstanceSettings));
            IActivationService activation = factory.CreateChannel();
            Assert.Contains("Activation Echo", activation.GetAllServices());
            Assert.Equal(HostStatus.NotFound, activation.HostService("Nothing"));
            Assert.Equal(HostStatus.Hosted, activation.HostService("ActivationEcho"));
            Assert.Contains("Activation Echo", activation.GetHostedServices());
            factory.Close();
        }
    }

    [ServiceContract]
    public interface IEchoService { [OperationContract] string Echo(string text); }

    public class EchoService : IEchoService { public string Echo(string text) => text; }
}
