/*
 * Loads one assembly, either from a path or from raw bytes, and inspects it by reflection. Parse
 * turns every named, valid contract of each service type into a ServiceInfo record, and
 * CheckORMEntities passes each concrete ORM entity type to a DynamicORM existence check. The
 * loaded assembly is kept in a field, so a LoadAssembly overload must run before either
 * inspection, and a later load replaces the earlier one. Errors are logged under the "Server"
 * category and passed on to the caller.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Utilities;

namespace RenroNix.AssemblyParser
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets an instance created in another application domain be
    /// called through a proxy, so the assembly it loads stays in that domain rather than in the
    /// caller's.
    /// </summary>
    [Serializable]
    public class RemoteAssemblyParser : MarshalByRefObject
    {
        /// <summary>
        /// Static, so it is shared by every instance in the same application domain.
        /// </summary>
        static Log log = new Log("Server");
        //This is the currently loaded assembly
        [NonSerialized]
        private Assembly _assembly = null;

        /// <summary>
        /// Loads an assembly in a incoming appdomain so thah we can parse it for services
        /// </summary>
        /// <param name="assemblyPath">Path to the assembly file</param>
        public void LoadAssembly(string assemblyPath)
        {
            if (assemblyPath == null) throw new ArgumentException("assemblyPath argument cannot be null", "assemblyPath");
            if (log.IsDebugEnabled) log.LogDebug(null, "Loading assembly {0}", assemblyPath);
            try
            {
                // LoadFrom resolves the file by its path; a repeated call simply replaces the
                // previously held assembly reference.
                _assembly = Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.LogError(this, e, "Error loading assembly " + assemblyPath);
                throw e;
            }
        }

        public void LoadAssembly(byte[] assemblyContent)
        {
            if (assemblyContent == null) throw new ArgumentException("assemblyContent argument cannot be null", "assemblyContent");
            if (log.IsDebugEnabled) log.LogDebug(null, "Loading assembly from raw content");
            try
            {
                // Loads from the in-memory image, so the content handed over by the caller needs
                // no file on disk.
                _assembly = Assembly.Load(assemblyContent);
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.LogError(this, e, "Error loading assembly");
                throw e;
            }
        }

        public void CheckORMEntities()
        {
            DynamicORM dynamicORM = new DynamicORM(); //create test dynamic orm to check tables;
            try
            {
                if (log.IsDebugEnabled) log.LogDebug(null, "checking orm entities");
                // Needs a prior LoadAssembly; GetTypes can also throw when some types in the
                // assembly fail to load, and both cases end in the wrapped exception below.
                foreach (Type mytype in this._assembly.GetTypes())
                {
                    // Only concrete classes that derive from BaseORMEntity and carry
                    // ORMEntityAttribute, directly or inherited, are checked; an exception from
                    // any one check ends the loop for the remaining types.
                    if (mytype.IsClass && !mytype.IsAbstract && typeof(BaseORMEntity).IsAssignableFrom(mytype) && mytype.GetCustomAttributes(typeof(ORMEntityAttribute), true).Length > 0)
                    {
                        log.LogDebug(null, "checking orm entity " + mytype.FullName);
                        dynamicORM.Exists(mytype, "x", false, true);
                    }
                }
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.LogError(null, e, "error checking orm entities");
                throw new Exception("error checking orm entities", e);
            }
        }

        public ZenreLia.ServiceInfo[] Parse()
        {
            List<ZenreLia.ServiceInfo> result = new List<ZenreLia.ServiceInfo>();
            try
            {
                if (_assembly == null)
                {
                    if (log.IsErrorEnabled) log.LogError(null, "No assembly was loaded. Please invoke LoadAssembly method first.");
                    throw new Exception("No assembly was loaded. Please invoke LoadAssembly method first.");
                }
                if (log.IsDebugEnabled) log.LogDebug(null, "Parsing services types");
                // Each service type can expose several contracts keyed by service name, so one
                // type may yield several records; for example, a type with contracts named "A" and
                // "B" gives two entries with the same ServiceImplementationName.
                foreach (Type serviceType in ServiceTypeUtility.FindAllServiceTypes(_assembly))
                {
                    if (log.IsDebugEnabled) log.LogDebug(null, "Service type found {0}. Getting service type interfaces", serviceType.FullName);
                    Dictionary<string, Type> interfaces = ServiceTypeUtility.GetAllInterfaces(serviceType);
                    foreach (string serviceName in interfaces.Keys)
                    {
                        // An empty name is skipped with a warning instead of failing the whole
                        // parse.
                        if (String.IsNullOrEmpty(serviceName))
                        {
                            if (log.IsWarnEnabled) log.LogWarn(null, "invalid service name. Service name cannot be empty");
                            continue;
                        }

                        Type contractType = interfaces[serviceName];
                        try
                        {
                            // A contract that fails this check is logged and left out, so one bad
                            // contract does not stop the other services from being returned.
                            ServiceTypeUtility.CheckContractType(contractType);
                        }
                        catch (Exception e)
                        {
                            if (log.IsErrorEnabled) log.LogError(null, e, "invalid contract type " + contractType.FullName + "  Cannot export contract WSDL.");
                            continue;
                        }

                        if (log.IsDebugEnabled) log.LogDebug(null, "service {0} found with contract {1}", serviceName, contractType.FullName);

                        ZenreLia.ServiceInfo o = new ZenreLia.ServiceInfo();
                        o.ServiceName = serviceName;
                        o.ServiceImplementationName = serviceType.FullName;
                        o.ServiceInterfaceName = interfaces[serviceName].FullName;
                        result.Add(o);
                    }
                }
            }
            catch (Exception e)
            {
                // Also catches the missing-assembly exception above, so that case is logged twice
                // before it reaches the caller.
                if (log.IsErrorEnabled) log.LogError(this, e, "Error parsing assembly");
                throw e;
            }
            return result.ToArray();
        }

    }
}
