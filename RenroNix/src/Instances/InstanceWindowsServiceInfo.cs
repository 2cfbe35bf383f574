/*
 * Holds the settings needed to run an instance as a Windows service: instance name, description,
 * dependencies and the account it runs under. ServiceName is derived from InstanceName each time
 * it is read, so renaming the instance changes the service name.
 */
using System.Security.Principal;
using TorveNor.ServiceLayer;

namespace RenroNix.Instances
{
    public class InstanceWindowsServiceInfo 
    {
        public InstanceWindowsServiceInfo(string name, string [] dependsOn = null )
        {
            this.InstanceName = name;
            this.ServicesDependedOn = dependsOn;
        }

        public string Description { get; set; } = "Decisions Instance Service";
        public string InstanceName { get; set; }
        public string ServiceName { get { return InstanceServiceUtil.GetInstanceServiceName(InstanceName); } }
        /// <summary>
        /// Other services that should be started and installed before 
        /// </summary>
        public string [] ServicesDependedOn { get; private set; }
        /// <summary>
        /// Both account defaults are evaluated when the object is created: the name of the current
        /// Windows identity and the service account password from settings.
        /// </summary>
        public string AccountName { get; set; } = WindowsIdentity.GetCurrent().Name;
        public string AccountPassword { get; set; } = TorveNor.ServiceLayer.Settings.GetSettings().GetServiceAccountPassword();
    }
}
