/*
 * Drives the host instance's own boot jobs end to end: the licensing loader, the push-socket
 * service with its HTTP manager, and restarting the control instance. The tests share process-wide
 * state (Settings, the license policy registry, the SocketsService singleton and the instances
 * manager's app domains). Because of that they sit in the xUnit Server collection, which keeps
 * them from running alongside one another. Each test stops or puts back what it started in a
 * finally block. FreePort hands out loopback ports, which other test classes reuse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Xml.Serialization;
using RenroNix;
using RenroNix.Instances;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ClientEvents;
using TorveNor.ServiceLayer.Services.CodeBucket;
using TorveNor.ServiceLayer.Services.ExecutionService.Context;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Server
{
    /// <summary>The host instance's own jobs: licensing, push sockets, the control instance's restart.</summary>
    [Collection("Server")]
    public class HostJobsTests
    {
        /// <summary>
        /// This is the engine path the two licensing tests control, under bin in the test's base
        /// directory. Deleting the file or copying a substitute in decides which policy
        /// LoadLicensingEngine registers.
        /// </summary>
        static readonly string licensingDll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin", "Licensing.dll");

        [Fact]
        public void LicensingLoadsTheDefaultPolicyWhenNoSignedEngineIsPresent()
        {
            // This removes any copy left by AnUnsignedLicensingDllGetsTheRestrictivePolicy, so the
            // loader finds no engine.
            File.Delete(licensingDll);
            new LoadLicensingEngine().Initialize();
            Assert.IsType<DefaultLicensePolicy>(LicensePolicyRegistry.GetLicensePolicy());
        }

        [Fact]
        public void AnUnsignedLicensingDllGetsTheRestrictivePolicy()
        {
            // The bin folder may not exist yet, and CreateDirectory does nothing when it does.
            Directory.CreateDirectory(Path.GetDirectoryName(licensingDll));
            // The test assembly is copied in under the engine's name as an unsigned dll. Overwrite
            // is on in case an earlier run left a copy behind.
            File.Copy(typeof(HostJobsTests).Assembly.Location, licensingDll, true);
            try
            {
                new LoadLicensingEngine().Initialize();
                Assert.IsType<UnsignedLicensePolicyLoadedPolicy>(LicensePolicyRegistry.GetLicensePolicy());
                // The restrictive policy refuses a module install by throwing, not by returning a
                // result.
                Assert.Throws<UnauthorizedAccessException>(() => { LicensePolicyRegistry.GetLicensePolicy().OnModuleInstall("Test.Module", "ServicesDlls"); });
            }
            finally { File.Delete(licensingDll); }
        }

        [Fact]
        public void PushSocketsAnswer()
        {
            // OpenSocket reads the instance settings, so they are first pointed at a host instance
            // in the current directory.
            Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", ".", null, InstanceType.Host, null, null, null, -1);
            // A fresh port keeps the manager's HTTP endpoint from clashing with another server's.
            Settings.GetSettings().SocketManagerPort = FreePort();
            // This starts SocketsService and its HTTP manager. The finally block stops the service
            // so a later test can open it again.
            new OpenSocket().Initialize();
            try
            {
                var factory = new ChannelFactory<IServerSocketManagerService>(new BasicHttpBinding(), string.Format("http://127.0.0.1:{0}/decisions/socketmanager", Settings.GetSettings().SocketManagerPort));
                IServerSocketManagerService manager = factory.CreateChannel();
                // GetSocketPort must report the same TCP port the service listens on, and the
                // client below connects to it.
                Assert.Equal(SocketsService.Instance.ServerPort, manager.GetSocketPort());

                using (var client = new TcpClient("127.0.0.1", SocketsService.Instance.ServerPort.Value))
                {
                    // On connect the server sends a 21-byte welcome. Byte 0 is the message type,
                    // and bytes 5 to 20 are the 16 bytes of the client's Guid.
                    byte[] welcome = Read(client, 21);
                    Assert.Equal((byte)MessageTypes.Welcome, welcome[0]);
                    byte[] id = new byte[16];
                    Array.Copy(welcome, 5, id, 0, 16);
                    // Waking that Guid through the HTTP manager must push a 5-byte message, whose
                    // first byte is Wakeup, down the same socket.
                    manager.SendWakeup(new[] { new Guid(id).ToString() });
                    Assert.Equal((byte)MessageTypes.Wakeup, Read(client, 5)[0]);
                }
                factory.Close();
            }
            finally { SocketsService.Instance.Stop(); }
        }

        /// <summary>Another server may run on this machine with the settings' ports.</summary>
        internal static int FreePort()
        {
            // Binding to port 0 lets the OS choose an unused port. The listener is stopped at once
            // so the caller can bind that port.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// This blocks until exactly count bytes arrive. It loops because one Read may return fewer
        /// bytes than asked. The 5000 ms ReceiveTimeout makes a missing message end in an
        /// IOException.
        /// </summary>
        static byte[] Read(TcpClient client, int count)
        {
            byte[] bytes = new byte[count];
            client.ReceiveTimeout = 5000;
            for (int read = 0; read < count;) read += client.GetStream().Read(bytes, read, count - read);
            return bytes;
        }

        [Fact]
        public void ControlInstanceRestartsOverItsWcfService()
        {
            // The manager type is found by name, and its non-public static appDomains dictionary
            // is read by reflection. The test keeps this reference and polls it below to see the
            // restart.
            Type manager = typeof(Program).Assembly.GetType("RenroNix.Instances.InstancesManager");
            var domains = (Dictionary<string, AppDomain>)manager.GetField("appDomains", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // The host communication service is opened on a free port before the control instance
            // starts, and closed in finally.
            Settings.GetSettings().HostInstanceCommunicationPort = FreePort();
            HostInstanceCommunicationServiceHost.Open();
            try
            {
                Directory.CreateDirectory("Modules"); // EnsureModuleDirectories makes it in the server
                new StartControlInstance().Initialize();
                // The original domain is kept so the restarted one can be told apart by reference.
                AppDomain first = domains["Decisions.CONTROLINSTANCE"];

                RestartInstanceJob.RestartInstanceOnCurrentServer(InstanceType.ControlInstance, "Decisions.CONTROLINSTANCE");
                // This polls up to 100 times at 100 ms, about ten seconds in all, until the entry
                // is present again as a different AppDomain. A timeout is not asserted here; the
                // login retries below are the check.
                for (int i = 0; i < 100 && (!domains.ContainsKey("Decisions.CONTROLINSTANCE") || domains["Decisions.CONTROLINSTANCE"] == first); i++) Thread.Sleep(100);

                // The restarted instance serves the core services again, at the port of the settings file its domain reads.
                Settings file;
                // Deserialising the file gives values untouched by the in-memory Settings, which
                // this test has altered.
                using (FileStream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.FileName))) file = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                ServiceClientFactory.BaseUrl = string.Format("http://127.0.0.1:{0}/{1}/Decisions.CONTROLINSTANCE/API/", file.HttpEndpointPort, file.VirtualDirectoryName);
                // This logs in as the default account with its fixed password. It is kept as a
                // Func so it can be retried now and expected to fail after OnStop.
                Func<SessionUserContext> login = () => new AccountServiceClient().LoginUser(new PasswordCredentialsUserContext() { UserID = file.DefaultAccountEmailAddress, Password = EnsureDefaultAccount.DEFAULT_ACCOUNT_PASSWORD });
                SessionUserContext session = null;
                // There are up to 60 attempts, one second apart, and any exception counts as not
                // answering yet.
                for (int i = 0; i < 60 && session == null; i++)
                    try { session = login(); }
                    catch (Exception) { Thread.Sleep(1000); } // still starting
                Assert.NotNull(session);

                // Stopped with the server (mono-service runs OnStop on kill): left running, it kept the process from ending.
                typeof(RenroNix.ServiceHost).GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new RenroNix.ServiceHost(), null);
                // After OnStop the same login must raise CommunicationException or one of its
                // subtypes.
                Assert.ThrowsAny<CommunicationException>(() => login());
            }
            finally
            {
                HostInstanceCommunicationServiceHost.Close();
                // StopAll is invoked on the manager's Instance singleton, also through reflection,
                // so no instance domain outlives the test.
                object instance = manager.GetProperty("Instance").GetValue(null);
                manager.GetMethod("StopAll").Invoke(instance, null);
                typeof(SocketsService).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); // OnStop's is stopped for good: a new one for the tests after
            }
        }
    }
}
