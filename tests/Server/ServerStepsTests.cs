/*
 * Checks single boot steps of the host and control instances against the shared test database: the
 * activation service hosting a registered service on request, native type registration, the
 * instance key pair, and the server's own registration. Each test switches the process-wide
 * Settings to the instance kind its step runs in. EchoService and its contract give the activation
 * test a small service to register and host.
 */
using System;
using System.ServiceModel;
using RenroNix;
using TorveNor.Data.ORMapper;
using TorveNor.Design.DataStructure;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Server
{
    [Collection("Server")]
    /// <summary>Boot steps of the host and control instances: the activation service, the server's registration, the native types.</summary>
    public class ServerStepsTests
    {
        [Fact]
        public void ActivationServiceHostsARegisteredServiceWhenAskedFor()
        {
            // Only the current connection string is reused. The instance becomes a control
            // instance in the current directory.
            InstanceParameters control = Settings.InstanceSettings;
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", ".", control.DatabaseConnectString, InstanceType.ControlInstance, null, null, "decisions", -1);
            // The ServiceName contains a space. GetAllServices and GetHostedServices report the
            // name with the space, while HostService is asked for it without the space.
            new ORM<ServiceRegistration>().Store(new ServiceRegistration() { ServiceName = "Activation Echo", ServiceImplementationName = typeof(EchoService).FullName, ServiceInterfaceName = typeof(IEchoService).FullName });
            new RegisterServiceLoader().Initialize();
            new ActivationService().Initialize();

            // The activation service is reached over NetTcpBinding with no security, at the URL
            // the settings derive for this instance.
            var factory = new ChannelFactory<IActivationService>(new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetActivationServiceUrl(Settings.InstanceSettings));
            IActivationService activation = factory.CreateChannel();
            Assert.Contains("Activation Echo", activation.GetAllServices());
            // An unknown name returns NotFound rather than throwing.
            Assert.Equal(HostStatus.NotFound, activation.HostService("Nothing"));
            Assert.Equal(HostStatus.Hosted, activation.HostService("ActivationEcho"));
            Assert.Contains("Activation Echo", activation.GetHostedServices());
            factory.Close();
        }

        [Fact]
        public void NativeTypesAreRegisteredFromTheCommonTypesAndTheCoreAssembly()
        {
            System.IO.Directory.CreateDirectory("Modules"); // EnsureModuleDirectories makes it in the server
            // Registration covers common types such as string as well as the core assembly's
            // types. Server is one of the latter, and it must be flagged IsDataContract.
            new RegisterNativesTypes().Initialize();
            var natives = new ORM<NativeDataType>();
            Assert.True(natives.Exists(typeof(string).FullName, false, true));
            Assert.True(natives.Fetch(typeof(TorveNor.ServiceLayer.Services.ServerManagement.Server).FullName).IsDataContract);
        }

        [Fact]
        public void TheInstancesKeyPairIsMadeAndItsPublicKeyWritten()
        {
            // A unique temp folder per run keeps a key file from an earlier run from satisfying
            // the check.
            string dir = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "keypair_" + Guid.NewGuid().ToString("N"))).FullName;
            Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", dir, Settings.InstanceSettings.DatabaseConnectString, InstanceType.Host, null, null, "decisions", -1);
            new CreateInstanceKeyPairForAgentCommunication().Initialize();
            using (var file = System.IO.File.OpenRead(System.IO.Path.Combine(dir, "PortalPublicKey.key")))
            {
                // The file holds RSAParameters written with BinaryFormatter. A filled Modulus with
                // a null private exponent D shows that only the public half was written.
                var publicKey = (System.Security.Cryptography.RSAParameters)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(file);
                Assert.NotEmpty(publicKey.Modulus);
                Assert.Null(publicKey.D);
            }
            System.IO.Directory.Delete(dir, true);
        }

        [Fact]
        public void TheServerNamedBySettingsIsRegistered()
        {
            // A unique name shows that the step registered this server rather than finding an old
            // row. ServerName goes back to null in finally.
            string name = "server-" + Guid.NewGuid().ToString("N");
            Settings.GetSettings().ServerName = name;
            try
            {
                new EnsureServerIsRegistered().Initialize();
                // The server must be visible through ServersService and also stored as a
                // PlatformServer keyed by its name.
                Assert.True(ServersService.Instance.Exists(null, name));
                Assert.Equal(name, new ORM<PlatformServer>().Fetch(name).EntityName);
            }
            finally { Settings.GetSettings().ServerName = null; }
        }
    }

    [ServiceContract]
    public interface IEchoService { [OperationContract] string Echo(string text); }

    /// <summary>
    /// Echo returns its argument unchanged. The activation test registers this type and its
    /// contract by full name.
    /// </summary>
    public class EchoService : IEchoService { public string Echo(string text) => text; }
}
