/*
 * Builds the Windows service installer that InstallHelper runs for an instance, taking its name,
 * description, dependencies and account from InstanceServiceUtil.InstallInfo. Before both install
 * and uninstall it appends the instance name to the service's command line. ErrorLogsForInstaller
 * writes a single exception to a log file beside the instance folder, replacing any earlier one.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;
using System.IO;
using RenroNix.Instances;
using System.Collections.Generic;
using System.Security.Principal;
using TorveNor.ServiceLayer;

namespace RenroNix
{
    [System.ComponentModel.RunInstaller(true)]
    public class InstanceServiceInstaller : Installer
    {
        private readonly ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();
        private readonly ServiceInstaller serviceInstaller = new ServiceInstaller();
        /// <summary>
        /// This is read once at construction, so InstallInfo must already be set when InstallHelper
        /// creates the installer; otherwise the constructor throws.
        /// </summary>
        private InstanceWindowsServiceInfo serviceInfo = InstanceServiceUtil.InstallInfo;

        public InstanceServiceInstaller()
        {
            if (serviceInfo == null) throw new Exception("Instance windows service information is not defined");

            serviceInstaller.ServiceName = serviceInfo.ServiceName;
            serviceInstaller.Description = serviceInfo.Description;
            serviceInstaller.ServicesDependedOn = serviceInfo.ServicesDependedOn;

            // Any of the known system account names runs the service as LocalSystem with no
            // credentials; any other name installs it under that user with the stored password.
            if (InstanceServiceUtil.IsSystemAccount(serviceInfo.AccountName))
            {
                processInstaller.Account = ServiceAccount.LocalSystem;
            }
            else
            {
                processInstaller.Account = ServiceAccount.User;
                processInstaller.Username = serviceInfo.AccountName;
                processInstaller.Password = serviceInfo.AccountPassword;
            }

            Installer[] installers ={
                processInstaller,
                serviceInstaller
            };

            Installers.AddRange(installers);
        }

        /// <summary>
        /// Example: C:\App\svc.exe with parameter Alpha becomes "C:\App\svc.exe" Alpha. A path that
        /// is already quoted is only extended, and an empty path yields " Alpha".
        /// </summary>
        protected virtual string AppendPathParameter(string path, string parameter)
        {
            if (path.Length > 0 && path[0] != '"')
            {
                path = "\"" + path + "\"";
            }
            path = path + " " + parameter;
            return path;
        }

        protected override void OnBeforeInstall(IDictionary savedState)
        {
            // ServiceInstaller registers assemblypath as the service's command line, so the
            // instance name becomes a startup argument of the installed service.
            if (!string.IsNullOrEmpty(serviceInfo?.InstanceName))
                Context.Parameters["assemblypath"] = AppendPathParameter(Context.Parameters["assemblypath"], serviceInfo.InstanceName);

            base.OnBeforeInstall(savedState);
        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            // This mirrors the install step, so the command line built for uninstall matches the
            // one built for install.
            if (!string.IsNullOrEmpty(serviceInfo?.InstanceName))
                Context.Parameters["assemblypath"] = AppendPathParameter(Context.Parameters["assemblypath"], serviceInfo.InstanceName);

            base.OnBeforeUninstall(savedState);
        }
    }

    internal static class ErrorLogsForInstaller
    {
        internal static void Write(Exception ex)
        {
            var instanceBaseDirectory = Settings.GetSettings().InstanceBaseDirectory;
            var dir = new DirectoryInfo(instanceBaseDirectory);
            if (dir != null)
            {
                // Logs is created beside the instance base directory rather than inside it; for
                // example, a base of X\Instances\One gives X\Instances\Logs.
                string logsDir = System.IO.Path.Combine(dir.Parent.FullName, "Logs");

                if (!Directory.Exists(logsDir))
                {
                    Directory.CreateDirectory(logsDir);
                }

                // Write error file to Logs directory under instance folder for troublshooting.
                string filePath = Path.Combine(logsDir, "ErrorLogsForInstaller.log");
                // Deleting the file first keeps only the latest exception. Write(ex) records the
                // exception's ToString output, which includes the message and stack trace.
                if (File.Exists(filePath))
                    File.Delete(filePath);

                TextWriter textWriter = File.CreateText(filePath);
                textWriter.Write(ex);
                textWriter.Close();
            }
        }
    }
}
