/*
 * Runs assembly inspection inside a short-lived application domain, so the inspected assembly is
 * discarded afterwards by unloading the whole domain. Each public entry point takes a static lock
 * and creates the domain. It prepares the domain through AssemblyParserAppDomainSetup and obtains
 * a RemoteAssemblyParser proxy. It then loads the assembly through that proxy, runs the parse or
 * ORM check, and unloads the domain in a finally block. Because the domain and proxy live in
 * static fields, the lock allows one call at a time, and CreateParserDomain refuses to run while a
 * domain still exists. Inside the new domain, a resolve handler looks for missing dependencies in
 * the configured service DLL folder.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix.AssemblyParser
{
    public static class ServiceAssemblyParser
    {
        static Log log = new Log("Server");
        /// <summary>
        /// Guards the static domain and proxy fields; all three entry points hold it for the whole
        /// create, use and unload cycle.
        /// </summary>
        private static object lockThis = new object();
        private const string PARSER_DOMAIN_NAME = "Assembly Parser AppDomain";
        //This is a special domain for the AssemblyParser class to run in
        private static AppDomain _appDomain = null;
        /// <summary>
        /// Proxy to the parser living in the current parser domain; null whenever no domain exists.
        /// </summary>
        private static RemoteAssemblyParser _parser = null;

        /// <summary>
        /// Parse an assembly from its raw content
        /// </summary>
        /// <param name="content">raw content of the assembly</param>
        /// <returns>list of services found in the assembly</returns>
        public static ZenreLia.ServiceInfo[] ParseAssembly(byte[] content)
        {
            // The lock keeps a second caller from reaching CreateParserDomain while a domain
            // exists, which would otherwise throw.
            lock (lockThis)
            {

                //create appdomain
                if (log.IsDebugEnabled) log.LogDebug(null, "Creating Parser AppDomain");
                CreateParserDomain();

                try
                {
                    //load assembly into appdomain
                    if (log.IsDebugEnabled) log.LogDebug(null, "Loading Assembly into Parser AppDomain");
                    _parser.LoadAssembly(content);

                    //parse assembly
                    if (log.IsDebugEnabled) log.LogDebug(null, "Parsing Assembly");
                    // The array is produced in the parser domain and handed back across the domain
                    // boundary before the finally block unloads that domain.
                    return _parser.Parse();
                }
                finally { //make sure app domain gets unloaded even if error
                    if (log.IsDebugEnabled) log.LogDebug(null, "Unloading Parser AppDomain");
                    // Unloading here releases the loaded assembly; if this throws, that exception
                    // replaces any exception or return value from the try block.
                    UnLoadParserDomain();
                }
            }
        }

        public static void CheckORMEntities(byte[] content)
        {
            lock (lockThis)
            {

                //create appdomain
                if (log.IsDebugEnabled) log.LogDebug(null, "Creating Parser AppDomain");
                CreateParserDomain();

                try
                {
                    //load assembly into appdomain
                    if (log.IsDebugEnabled) log.LogDebug(null, "Loading Assembly into Parser AppDomain");
                    _parser.LoadAssembly(content);

                    //check orm entities
                    if (log.IsDebugEnabled) log.LogDebug(null, "Checking ORM Entities");
                    // Same cycle as ParseAssembly, but runs the ORM entity check instead of
                    // parsing; nothing is returned, and any failure propagates after the domain is
                    // unloaded.
                    _parser.CheckORMEntities();
                }
                finally
                { //make sure app domain gets unloaded even if error
                    if (log.IsDebugEnabled) log.LogDebug(null, "Unloading Parser AppDomain");
                    UnLoadParserDomain();
                }
            }
        }

        public static ZenreLia.ServiceInfo[] ParseAssemblyFile(string path)
        {
            lock (lockThis)
            {

                //create appdomain
                if (log.IsDebugEnabled) log.LogDebug(null, "Creating Parser AppDomain");
                CreateParserDomain();

                try
                {
                    //load assembly into appdomain
                    if (log.IsDebugEnabled) log.LogDebug(null, "Loading Assembly into Parser AppDomain");
                    // The file is loaded by path inside the parser domain, so the caller's domain
                    // never loads it.
                    _parser.LoadAssembly(path);

                    //parse assembly
                    if (log.IsDebugEnabled) log.LogDebug(null, "Parsing Assembly");
                    return _parser.Parse();
                }
                finally
                { //make sure app domain gets unloaded even if error
                    if (log.IsDebugEnabled) log.LogDebug(null, "Unloading Parser AppDomain");
                    UnLoadParserDomain();
                }
            }
        }

        /// <summary>
        /// Precondition: no parser domain exists. On success both _appDomain and _parser are set;
        /// on a failed setup or proxy creation both are reset to null.
        /// </summary>
        private static void CreateParserDomain()
        {
            // Enforces the one-domain-at-a-time rule that the static fields depend on.
            if (_appDomain != null)
            {
                if (log.IsErrorEnabled) log.LogError(null, "Appdomain is already created");
                throw new Exception("AppDomain is already created");
            }

            //create the new app domain
            if (log.IsDebugEnabled) log.LogDebug(null, "Creating Parser AppDomain");
            _appDomain = AppDomain.CreateDomain(PARSER_DOMAIN_NAME);

            try
            {
                //setup the app domain
                if (log.IsDebugEnabled) log.LogDebug(null, "Setting up new AppDomain");
                // The setup object is created first, so the resolve handlers and user context are
                // in place before the parser is created and loads any assembly.
                AssemblyParserAppDomainSetup appDomainSetup = (AssemblyParserAppDomainSetup)_appDomain.CreateInstanceAndUnwrap(typeof(AssemblyParserAppDomainSetup).Assembly.FullName, typeof(AssemblyParserAppDomainSetup).FullName);
                // The current user context is passed as an argument to the setup call in the new
                // domain, where Setup registers it.
                appDomainSetup.Setup(UserContextHolder.GetCurrent()); //pass current context from this appdomain to the new appdomain

                //create parser instance in the new app domain
                if (log.IsDebugEnabled) log.LogDebug(null, "Creating RemoteAssemblyParser instance");
                _parser = (RemoteAssemblyParser)_appDomain.CreateInstanceAndUnwrap(typeof(RemoteAssemblyParser).Assembly.FullName, typeof(RemoteAssemblyParser).FullName);
                // A plain object here would mean the parser runs in the caller's domain, so the
                // assembly would be loaded there and not released by unloading the parser domain.
                if (!RemotingServices.IsTransparentProxy(_parser))
                {
                    if (log.IsErrorEnabled) log.LogError(null, "remoting proxy could not been created. Instance returned was not transparent proxy.");
                    throw new Exception("remoting proxy could not been created. Instance returned was not transparent proxy.");
                }
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.LogError(null, e, "Error trying to create appdomain");
                try
                {
                    if (log.IsDebugEnabled) log.LogDebug(null, "Unloading assembly parser AppDomain");
                    // When this unload succeeds, the original error is logged and not thrown
                    // again; only a failed unload produces an exception, carrying the unload
                    // message with the original error as its inner exception.
                    AppDomain.Unload(_appDomain);
                    _appDomain = null;
                    _parser = null;
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled) log.LogError(null, ex, "Error unloading AppDomain after AppDomain creation failed.");
                    throw new Exception(ex.Message, e);
                }
            }
        }

        private static void UnLoadParserDomain()
        {
            // Guards against unloading when no domain exists.
            if (_appDomain == null)
            {
                if (log.IsErrorEnabled) log.LogError(null, "Assembly Parser AppDomain has not been created.");
                throw new Exception("Assembly Parser App has not been created.");
            }

            try
            {
                if (log.IsDebugEnabled) log.LogDebug(null, "Unloading assembly parser AppDomain");
                // The fields are cleared only after a successful unload; on failure they keep
                // their values and the wrapped exception is thrown.
                AppDomain.Unload(_appDomain);
                _parser = null;
                _appDomain = null;
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.LogError(null, e, "Error unloading assembly parser AppDomain.");
                throw new Exception("Error unloading assembly parser AppDomain.", e);
            }
        }
    }

    //This guy gets set up in the app domain so the AssemblyParser inherits our dynamically loaded assemblies
    [Serializable]
    class AssemblyParserAppDomainSetup : MarshalByRefObject
    {
        /// <summary>
        /// Runs inside the parser domain because it is called through a proxy. It copies the log
        /// size setting and registers both resolve handlers, the library's first and then this
        /// class's own. It also registers the given user context for code running in that domain.
        /// </summary>
        public void Setup(AbstractUserContext userContext)
        {
            Log.LogFileMaxSize = Settings.GetSettings().LogFileMaxSize;
            Log log = new Log("Server");
            if (log.IsDebugEnabled) log.LogDebug(null, "Setting up Assembly Resolve for AppDomain " + AppDomain.CurrentDomain.FriendlyName);
            AppDomain.CurrentDomain.AssemblyResolve += TorveNor.AssemblyHandling.AssembyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += AssembyResolve;
            //register user context
            UserContextHolder.Register(userContext);
        }


        /// <summary>
        /// Looks for a missing dependency as a DLL in the configured service DLL folder, and
        /// returns null when it is absent or fails to load, leaving resolution to other handlers or
        /// to the runtime.
        /// </summary>
        public static System.Reflection.Assembly AssembyResolve(object sender, ResolveEventArgs args)
        {
            string name = args.Name.Split(',')[0];
            name = name.ToLower().EndsWith(".dll") ? name : name + ".dll";

            string sFilepath = System.IO.Path.Combine(Settings.GetSettings().ServiceDLLLocation, name);
            if (!System.IO.File.Exists(sFilepath))
            {
                return null;
            }
            else
            {
                // Path.Combine returns the second path unchanged when it is rooted, so an absolute
                // folder stays as it is and a relative one is resolved against the current
                // directory; LoadFile needs an absolute path.
                sFilepath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), sFilepath);
                try
                {
                    Assembly oAssembly = Assembly.LoadFile(sFilepath);
                    return oAssembly;
                }
                catch { 
                    // Any load failure yields null rather than an exception out of the resolve
                    // event.
                    return null;
                }
            }
        }
    }
}
