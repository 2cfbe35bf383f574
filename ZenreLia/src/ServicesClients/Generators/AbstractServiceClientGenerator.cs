/*
 * Turns WCF contract descriptions into C# client source and then into an assembly. A caller first
 * supplies known types (at construction or through AddKnownTypes), then calls AddAssemblyContracts
 * once per service assembly, and finally Compile. Each AddAssemblyContracts call writes one
 * data-types file and one file per contract into the code directory. It also adds the data types
 * it wrote to knownTypes, so a later assembly's call skips them. Subclasses fix the target
 * platform and its reference assemblies, which steer both the generated code and the compilation.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Description;
using Microsoft.CSharp;
using TorveNor;
using TorveNor.Utilities;
using ZenreLia.ServicesClients.Utilities;

namespace ZenreLia.ServicesClients.Generators
{
    /// <summary>
    /// Writes the client code of service contracts into a code directory and compiles it: client
    /// copies of the data types the contracts use (unless known), and for each contract its
    /// interface, its WCF client and a facade named after the contract ("IFolderService" gives
    /// FolderServiceClient), in the contract's namespace.
    /// </summary>
    public abstract class AbstractServiceClientGenerator
    {
        /// <summary>
        /// Handed to FaccadeCodeHelper as the factory the facade class is built around.
        /// </summary>
        private const string ServiceClientFactoryFullName = "TorveNor.ServiceClientFactory";

        protected readonly Log log;
        private readonly string codeDirectory;
        /// <summary>
        /// Full type names that must not be written again; it grows after each AddAssemblyContracts
        /// call.
        /// </summary>
        private readonly HashSet<string> knownTypes;
        private readonly string[] references;

        /// <summary>
        /// A null knownTypes or references becomes an empty array, while an empty codeDirectory
        /// throws before anything is set.
        /// </summary>
        protected AbstractServiceClientGenerator(string codeDirectory, string[] knownTypes, string[] references)
        {
            if (string.IsNullOrEmpty(codeDirectory)) throw new ArgumentException("codeDirectory cannot be null nor empty", "codeDirectory");
            log = new Log(GetType());
            this.codeDirectory = codeDirectory;
            this.knownTypes = new HashSet<string>(knownTypes ?? new string[0]);
            this.references = references ?? new string[0];
        }

        public bool IncludeDebugInfo { get; set; }

        protected abstract TargetFramework Platform { get; }

        /// <summary>
        /// Only meaningful for Silverlight targets; it is passed straight through to
        /// DataContractGenerator.
        /// </summary>
        protected virtual string SilverlightLibsDirectory { get { return null; } }

        /// <summary>The assemblies the generated code compiles against, besides the given references.</summary>
        protected abstract string[] GetPlatformReferences();

        /// <summary>
        /// A null array adds nothing; duplicates collapse in the set.
        /// </summary>
        public void AddKnownTypes(string[] types)
        {
            knownTypes.UnionWith(types ?? new string[0]);
        }

        /// <summary>
        /// Every contract in the dictionary is written under its ContractType key, so all of them
        /// must belong to this assembly's data-types file.
        /// </summary>
        public void AddAssemblyContracts(Dictionary<ContractType, ContractDescription> contracts, Assembly assembly)
        {
            string assemblyName = assembly.GetName().Name;

            HashSet<Type> dataTypes = new HashSet<Type>();
            // Walks every body part and the return value of every message. ReturnValue can be null
            // (for example on request messages), hence the null check below.
            foreach (ContractDescription contract in contracts.Values)
                foreach (OperationDescription operation in contract.Operations)
                    foreach (MessageDescription message in operation.Messages)
                        foreach (MessagePartDescription part in message.Body.Parts.Concat(new[] { message.Body.ReturnValue }))
                            if (part != null && part.Type != null)
                                foreach (Type type in Unwrap(part.Type))
                                    dataTypes.UnionWith(DataContractHelper.ParseKnownTypes(type));

            DataContractGenerator dataContractGenerator = new DataContractGenerator();
            dataContractGenerator.KnownTypes = knownTypes.ToArray();
            dataContractGenerator.Platform = Platform;
            dataContractGenerator.SilverlightLibsDirectory = SilverlightLibsDirectory;
            string[] generatedTypes;
            // Types from the global assembly cache (string, framework types) and classes without
            // [DataContract] are left out; only enums and data contracts get client copies.
            dataContractGenerator.GenerateCode(dataTypes.Where(t => !t.Assembly.GlobalAssemblyCache && (t.IsEnum || DataContractHelper.HasDataContractAttribute(t))).ToArray(),
                Path.Combine(codeDirectory, assemblyName + ".DataTypes.cs"), out generatedTypes);
            // Recording what was just written keeps a second assembly's call from writing the same
            // type again, which would give duplicate definitions when the whole directory is
            // compiled.
            AddKnownTypes(generatedTypes);

            foreach (KeyValuePair<ContractType, ContractDescription> contract in contracts)
            {
                log.LogDebug("generating client code for contract {0}", contract.Key);
                WriteClientCode(contract.Key, contract.Value, Path.Combine(codeDirectory, contract.Key.InterfaceType.FullName + ".cs"));
            }
        }

        private void WriteClientCode(ContractType contractType, ContractDescription contract, string file)
        {
            string ns = contractType.InterfaceType.Namespace;
            CodeCompileUnit unit = new CodeCompileUnit();
            ServiceContractGenerator generator = new ServiceContractGenerator(unit);
            // The "*" mapping puts every generated type into the contract interface's own CLR
            // namespace, whatever its XML namespace.
            generator.NamespaceMappings.Add("*", ns);
            generator.Options = ServiceContractGenerationOptions.ClientClass;
            // Silverlight clients also get the Begin/End asynchronous operation pairs.
            if (Platform == TargetFramework.Silverlight)
                generator.Options |= ServiceContractGenerationOptions.AsynchronousMethods;
            CodeTypeReference contractTypeRef = generator.GenerateServiceContractType(contract);
            // Warnings are tolerated, but any error aborts with all messages, warnings included,
            // joined by "; ".
            if (generator.Errors.Any(e => !e.IsWarning))
                throw new Exception("error generating client of contract " + contractType + ": " + string.Join("; ", generator.Errors.Select(e => e.Message)));

            // First throws if no namespace received a type.
            CodeNamespace codeNamespace = unit.Namespaces.Cast<CodeNamespace>().First(n => n.Types.Count > 0);
            // A leading "I" is dropped before "Client" is appended, so "IFolderService" gives
            // "FolderServiceClient" and "Folder" gives "FolderClient".
            string faccadeClassName = contractType.InterfaceType.Name.Substring(contractType.InterfaceType.Name.StartsWith("I") ? 1 : 0) + "Client";
            // The first class is the WCF client produced by the ClientClass option. Renaming it to
            // FolderServiceClientWcf frees the plain name for the facade.
            CodeTypeDeclaration clientTypeDecl = codeNamespace.Types.Cast<CodeTypeDeclaration>().First(t => t.IsClass);
            clientTypeDecl.Name = faccadeClassName + "Wcf";
            codeNamespace.Types.Add(FaccadeCodeHelper.CreateFaccadeTypeDeclaration(codeNamespace.Name, contractType.Name, contractTypeRef, clientTypeDecl, ServiceClientFactoryFullName, faccadeClassName, Platform == TargetFramework.Silverlight));
            codeNamespace.Imports.Add(new CodeNamespaceImport("System"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("System.ServiceModel"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("TorveNor.Utilities.Profiler"));

            using (StreamWriter writer = new StreamWriter(file))
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
                provider.GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());
        }

        /// <summary>
        /// Flattens arrays and generic arguments recursively: List&lt;Dictionary&lt;string,
        /// Foo[]&gt;&gt; goes to Dictionary&lt;string, Foo[]&gt;, then to string and Foo[], then to
        /// Foo, giving {string, Foo}.
        /// </summary>
        private static IEnumerable<Type> Unwrap(Type type)
        {
            if (type.IsArray)
                return Unwrap(type.GetElementType());
            if (type.IsGenericType)
                return type.GetGenericArguments().SelectMany(Unwrap);
            return new[] { type };
        }

        public void Compile(string outputAssemblyPath)
        {
            log.LogDebug("compiling {0} into {1}", codeDirectory, outputAssemblyPath);
            // Platform references come first, then the given ones, and Distinct drops repeated
            // paths.
            TorveNor.Utilities.CodeCompiler.CompileFromDirectory(codeDirectory, outputAssemblyPath, IncludeDebugInfo, Platform, GetPlatformReferences().Concat(references).Distinct().ToArray());
        }
    }
}
