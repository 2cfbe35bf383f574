using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using ZenreLia.Utilities;

namespace RenroNix.ServicesDomain
{
    /// <summary>
    /// The services this instance hosts (written for ServiceHostManager.GetAllServices: only IsHosted).
    /// </summary>
    public class ServiceLoader : TorveNor.ServiceLayer.IServiceLoader
    {
        private static readonly ServiceLoader instance = new ServiceLoader();
        public static ServiceLoader Instance => instance;

        /// <summary>True when the contract is hosted on an endpoint of any binding.</summary>
        public bool IsHosted(string contractName)
        {
            return Enum.GetValues(typeof(BindingType)).Cast<BindingType>().Any(b => WCFServiceManager.GetInstance().GetServiceUrl(contractName, b) != null);
        }

        /// <summary>Hosts the service class (its static Instance when it has one) on the endpoints, under its contract.</summary>
        public void Load(string serviceName, string typeName, string contractName, EndPointDefinition[] endPoints, bool replaceExisting)
        {
            Type type = TypeUtilities.FindTypeByFullName(typeName);
            Type contract = TypeUtilities.FindTypeByFullName(contractName);
            if (type == null || contract == null) throw new Exception(string.Format("service type '{0}' or contract '{1}' was not found", typeName, contractName));
            FieldInfo instance = type.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
            object service = instance != null ? instance.GetValue(null) : Activator.CreateInstance(type);
            WCFServiceManager.GetInstance().RegisterService(serviceName, service, contract, endPoints, replaceExisting);
        }

        public void CloseAllServices()
        {
            WCFServiceManager.GetInstance().UnRegisterAll(false, true);
        }

        /// <summary>
        /// Writes the known action types (<see cref="BaseActionType.GetKnownTypes"/>) into the instance's known-types folder
        /// for .NET clients (&lt;types&gt;&lt;type&gt;name&lt;/type&gt;...&lt;/types&gt;), and, while the Silverlight mapping is
        /// created, into DynamicKnownTypes.SL under their Silverlight names.
        /// </summary>
        public void UpdateDynamicKnownTypesFiles()
        {
            updated = Write(Settings.InstanceSettings.DynamicKnownTypesForDotNet, BaseActionType.GetKnownTypes().Select(t => t.FullName));
            if (SLFrontendFrameworkTypesMapping.Mapping != null)
                updated |= Write(Path.Combine(Settings.InstanceSettings.BaseDirectory, "DynamicKnownTypes.SL"), SLFrontendFrameworkTypesMapping.Mapping.Values);
        }

        private static bool updated;

        /// <summary>True when the last <see cref="UpdateDynamicKnownTypesFiles"/> changed what the files hold.</summary>
        public static bool HasDynamicKnownTypesBeenUpdated()
        {
            return updated;
        }

        /// <summary>Writes the file unless it holds these names already; true when written.</summary>
        private static bool Write(string directory, System.Collections.Generic.IEnumerable<string> names)
        {
            FileUtilities.CheckExistsAndCreateDir(directory);
            string path = Path.Combine(directory, "BaseActionType.xml");
            XElement types = new XElement("types", names.Select(n => new XElement("type", n)));
            if (File.Exists(path) && XNode.DeepEquals(XElement.Load(path), types)) return false;
            types.Save(path);
            return true;
        }
    }
}
