/*
 * Boot step that provides an RSA key pair for agent communication. The key lives in a named,
 * persisted CSP key container tied to the application domain name, so the same pair is opened on
 * every boot. The public part is written once to PortalPublicKey.key in the base directory. The
 * full key, private part included, is stored as XML in the portal settings on every run.
 */
using System;
using System.Security.Cryptography;
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using System.IO;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Services.Portal;

namespace RenroNix
{
    public class CreateInstanceKeyPairForAgentCommunication : IBootInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            string dir = Settings.InstanceSettings.BaseDirectory;
            CspParameters csp = new CspParameters()
            {
                KeyContainerName = string.Format("{0}.DecisionsPortalKey", Settings.InstanceSettings.AppDomainName)
            };
            // Opening a CSP with a named container reuses the key stored there, or creates a new
            // one on first use.
            RSACryptoServiceProvider rsaf = new RSACryptoServiceProvider(csp);
            String publicFilePath = Path.Combine(dir, "PortalPublicKey.key");
            // An existing public key file is kept as it is and never rewritten.
            if (!File.Exists(publicFilePath))
            {
                // Passing false exports only the public parameters, the modulus and exponent.
                RSAParameters pr = rsaf.ExportParameters(false);
                FileStream file = new FileStream(publicFilePath, FileMode.Create);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binfmt = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binfmt.Serialize(file, pr);
                file.Close();
            }

            // Passing true includes the private parameters in the XML.
            ModuleSettingsAccessor<PortalSettings>.GetSettings().PortalPrivateKey = rsaf.ToXmlString(true);
        }

        #endregion

        #region IInializableOrder Members


        public int Ordinal
        {
            get { return 400; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.IIS, InitializableHost.Console }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.Service; }
        }

        public string Name
        {
            get { return "Create Instance KeyPair For Agent Communication"; }
        }



        #endregion
    }
}
