namespace Torsanix
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;

    internal class Verifier
    {
		[DllImport("mscoree.dll", CharSet=CharSet.Unicode)]
        static extern bool StrongNameSignatureVerificationEx(string path, bool forceVerification, ref bool wasVerified);

		internal bool IsAssemblySignedByTorsanix(string targetAssemblyFile)
        {
            // This stays false when the assembly cannot be loaded, so only a result where both
            // checks pass returns true.
            bool retValue = false;
			FileInfo fileInfo = new FileInfo(targetAssemblyFile);
			string directoryName = fileInfo.DirectoryName;
            // The reflection-only load reads the metadata without running any code from the
            // assembly.
            Assembly targetAssembly = Assembly.ReflectionOnlyLoadFrom(targetAssemblyFile);

            if (targetAssembly != null)
            {
                bool retVerifyStrongNamed = IsAssemblyStrongNamed(targetAssembly);
                bool retVerifySignedWith = IsAssemblySignedWith(targetAssembly);

                retValue = (retVerifyStrongNamed && retVerifySignedWith);
            }

			return retValue;
        }

		private bool IsAssemblyStrongNamed(Assembly asmbly)
        {
#if MONO
            // Mono has no mscoree.dll: its own strong-name verifier checks the signature against the assembly's public key.
            byte[] key = asmbly.GetName().GetPublicKey();
            return key != null && key.Length > 0 && new Mono.Security.StrongName(key).Verify(asmbly.Location);
#else
            bool wasVerified = false;
            // Passing false for force verification lets the runtime skip the check when the
            // assembly is listed as exempt from verification.
            bool isStrongNamed = StrongNameSignatureVerificationEx(asmbly.Location, false, ref wasVerified);
            return isStrongNamed;
#endif
        }
		private bool IsAssemblySignedWith(Assembly asmbly)
        {
			// Example: a token of bytes AB-CD becomes "abcd", matching the lowercase, dash-free
			// form of the constant below.
			string publicKey = System.BitConverter.ToString(asmbly.GetName().GetPublicKeyToken()).Replace("-", string.Empty).ToLowerInvariant();
			return "5da0309f838a40a7".Equals(publicKey);
        }


		private byte[] ReadPublicKeyInFile(string keyFile)
        {
            byte[] publicKey = null;
            using (FileStream file = File.Open(keyFile,
                FileMode.Open))
            {
                var snkp = new System.Reflection.StrongNameKeyPair(file);
                publicKey = snkp.PublicKey;
                file.Close();
            }
            return publicKey;
        }
    }
}
