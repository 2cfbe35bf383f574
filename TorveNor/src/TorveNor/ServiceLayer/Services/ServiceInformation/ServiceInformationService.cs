/*
 * Describes the services of the core assembly by reflection: a service name is matched
 * case-insensitively to an AutoRegisterService attribute, that attribute's contract interface is
 * read, and its operation methods are listed in name order. Every operation first passes the user
 * context to AccountService.CheckUserContext. Unknown services, methods or types fail with a plain
 * Exception. The one shared instance keeps no state between calls.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    /// <summary>Describes the core's hosted services from their contracts, and hands out the named sessions.</summary>
    [AutoRegisterService("ServiceInformationService", typeof(IServiceInformationService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ServiceInformationService : IServiceInformationService
    {
        public static readonly ServiceInformationService Instance = new ServiceInformationService();

        /// <summary>
        /// Scans only the assembly that defines AutoRegisterServiceAttribute, and the first type
        /// whose attribute name matches wins. Two services whose names differ only in case resolve
        /// to whichever is found first.
        /// </summary>
        private static Type GetContract(string serviceName)
        {
            foreach (Type type in ServiceTypeUtility.FindAllServiceTypes(typeof(AutoRegisterServiceAttribute).Assembly))
                foreach (AutoRegisterServiceAttribute attribute in type.GetCustomAttributes(typeof(AutoRegisterServiceAttribute), false))
                    if (string.Equals(attribute.Name, serviceName, StringComparison.OrdinalIgnoreCase))
                        return attribute.GetInterfaceFor(type);
            throw new Exception("no service named " + serviceName);
        }

        private static MethodInfo[] GetOperations(Type contract)
        {
            // Keeps only methods marked OperationContract directly (inherit false) and sorts them
            // by name, so callers see a stable order. OrderBy is stable, so overloads keep the
            // order GetMethods gave them.
            return contract.GetMethods().Where(m => m.IsDefined(typeof(OperationContractAttribute), false)).OrderBy(m => m.Name).ToArray();
        }

        [RegisterUser]
        public DecisionsServiceInfo GetServiceInfo(AbstractUserContext userContext, string serviceName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new DecisionsServiceInfo() { ServiceName = serviceName, MethodNames = GetOperations(GetContract(serviceName)).Select(m => m.Name).ToArray() };
        }

        [RegisterUser]
        public ServiceMethodInfo GetMethodInfo(AbstractUserContext userContext, string serviceName, string methodName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Method names are compared case-sensitively, unlike the service lookup, and with
            // overloads only the first of that name is described.
            MethodInfo method = GetOperations(GetContract(serviceName)).FirstOrDefault(m => m.Name == methodName);
            if (method == null) throw new Exception(string.Format("service {0} has no method {1}", serviceName, methodName));
            ParameterInfo[] parameters = method.GetParameters();
            // Type.Name drops the namespace, so a List<string> parameter is reported as List`1.
            return new ServiceMethodInfo()
            {
                MethodName = method.Name,
                ParameterNames = parameters.Select(p => p.Name).ToArray(),
                ParameterTypeNames = parameters.Select(p => p.ParameterType.Name).ToArray(),
                ReturnTypeName = method.ReturnType.Name
            };
        }

        /// <summary>The hosted service with its operations; its WSDL is read at its BasicHttp address.</summary>
        [RegisterUser]
        public ServiceInformation GetServiceInformation(AbstractUserContext userContext, string serviceName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The URL is built from the name alone, before the service is resolved. An unknown
            // name still throws in GetContract on the next line.
            string wsdlUrl = new ServiceManagement.BasicHTTPEndPointDefinition() { Port = Settings.GetSettings().GetHttpEndPointPort() }.GetUrl(serviceName) + "?wsdl";
            return new ServiceInformation() { Name = serviceName, WsdlUrl = wsdlUrl, MethodsInformation = GetOperations(GetContract(serviceName)).Select(m => new ServiceMethodInformation() { Name = m.Name }).ToArray() };
        }

        /// <summary>The type (by full name) and the composite types of its properties, each with its properties.</summary>
        [RegisterUser]
        public ServiceUsedDataType[] GetServiceUsedDataTypes(AbstractUserContext userContext, string typeName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Type type = TypeUtilities.FindTypeByFullName(typeName, true);
            if (type == null) throw new Exception("no type named " + typeName);
            var used = new System.Collections.Generic.List<Type>();
            // Breadth-first walk from the requested type. The used list doubles as the visited
            // set, so repeated or cyclic property types are listed once and the loop ends.
            var pending = new System.Collections.Generic.Queue<Type>(new[] { type });
            while (pending.Count > 0)
            {
                Type next = pending.Dequeue();
                if (used.Contains(next)) continue;
                used.Add(next);
                foreach (PropertyInfo property in next.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Arrays are followed through their element type. Collections such as List<T>
                    // come from the core library and so are not followed.
                    Type propertyType = property.PropertyType.IsArray ? property.PropertyType.GetElementType() : property.PropertyType;
                    // Types from the assembly of object, such as String or DateTime, are never
                    // walked, even when IsComposite accepts them.
                    if (TorveNor.Utilities.Data.DataUtilities.IsComposite(propertyType) && propertyType.Assembly != typeof(object).Assembly) pending.Enqueue(propertyType);
                }
            }
            // Example: for type A with properties B[] Items and string Name, the result is A then
            // B, and A reports the property type names B[] and String.
            return used.Select(t => new ServiceUsedDataType() {
                TypeName = t.FullName,
                PropertyNames = t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(p => p.Name).ToArray(),
                PropertyTypeNames = t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(p => p.PropertyType.Name).ToArray() }).ToArray();
        }

        [RegisterUser]
        public NamedSession[] GetAllNamedSession(AbstractUserContext userContext)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<NamedSession>().Fetch(false, true);
        }
    }
}
