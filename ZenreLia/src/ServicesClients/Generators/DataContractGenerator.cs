/*
 * Builds one C# file of client-side copies of enum and [DataContract] types with CodeDOM.
 * GenerateCode groups the types by CLR namespace and skips known, nested, generic and repeated
 * ones. It then writes enums through CreateEnum and classes through CreateClass, and reports the
 * full names it wrote. DataContractOf supplies the shared attribute that keeps the wire contract
 * name and namespace of the server type.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.CSharp;
using TorveNor.Utilities;

namespace ZenreLia.ServicesClients.Generators
{
    /// <summary>
    /// Writes client copies of data types (enums and [DataContract] classes): same names, namespaces
    /// and contract names, their data members as public fields. Types that KnownTypes names are
    /// already defined in a client library and are not written.
    /// </summary>
    internal class DataContractGenerator
    {
        public string[] KnownTypes { get; set; }

        public TargetFramework Platform { get; set; }

        public string SilverlightLibsDirectory { get; set; }

        /// <summary>generatedTypeNames: the full names of the types written, which later generators must treat as known.</summary>
        public void GenerateCode(Type[] types, string outputFile, out string[] generatedTypeNames)
        {
            // A fresh set is taken per call, so types written in this call are tracked separately
            // in generated.
            HashSet<string> known = new HashSet<string>(KnownTypes ?? new string[0]);
            List<string> generated = new List<string>();
            CodeCompileUnit unit = new CodeCompileUnit();
            // Keyed by namespace, with null mapped to "", so all global-namespace types share one
            // CodeNamespace.
            Dictionary<string, CodeNamespace> namespaces = new Dictionary<string, CodeNamespace>();
            foreach (Type type in types)
            {
                // Nested and generic types have no client copy of their own.
                if (type.IsNested || type.IsGenericType || known.Contains(type.FullName) || generated.Contains(type.FullName))
                    continue;
                CodeNamespace ns;
                if (!namespaces.TryGetValue(type.Namespace ?? "", out ns))
                {
                    ns = new CodeNamespace(type.Namespace);
                    namespaces.Add(type.Namespace ?? "", ns);
                    unit.Namespaces.Add(ns);
                }
                ns.Types.Add(type.IsEnum ? CreateEnum(type) : CreateClass(type));
                generated.Add(type.FullName);
            }

            // The file is written even when every type was skipped; it then holds an empty compile
            // unit.
            using (StreamWriter writer = new StreamWriter(outputFile))
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
                provider.GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());
            generatedTypeNames = generated.ToArray();
        }

        /// <summary>
        /// Explicit Name and Namespace always appear in the copy. Without an attribute value, they
        /// default to the type name and the serializer's default schema prefix plus the CLR
        /// namespace. For example, type Docs.Folder without explicit values gets Name "Folder" and
        /// the prefix followed by "Docs". The client copy therefore serializes under the same
        /// contract as the server type.
        /// </summary>
        private static CodeAttributeDeclaration DataContractOf(Type type)
        {
            DataContractAttribute attr = (DataContractAttribute)type.GetCustomAttributes(typeof(DataContractAttribute), false).FirstOrDefault();
            return new CodeAttributeDeclaration(new CodeTypeReference(typeof(DataContractAttribute)),
                new CodeAttributeArgument("Name", new CodePrimitiveExpression(attr != null && attr.Name != null ? attr.Name : type.Name)),
                new CodeAttributeArgument("Namespace", new CodePrimitiveExpression(attr != null && attr.Namespace != null ? attr.Namespace : "http://schemas.datacontract.org/2004/07/" + type.Namespace)));
        }

        private static CodeTypeDeclaration CreateEnum(Type type)
        {
            CodeTypeDeclaration decl = new CodeTypeDeclaration(type.Name) { IsEnum = true };
            // The enum copy gets [DataContract] only when the original has it, and EnumMember
            // marks are copied only in that case.
            bool isContract = type.IsDefined(typeof(DataContractAttribute), false);
            if (isContract)
                decl.CustomAttributes.Add(DataContractOf(type));
            if (type.IsDefined(typeof(FlagsAttribute), false))
                decl.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(FlagsAttribute))));
            // Public static fields are exactly the enum's members; the instance value field is
            // excluded.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                CodeMemberField member = new CodeMemberField(type.Name, field.Name);
                // The raw value is written as a literal through Int64, so a member whose raw value
                // is 4 becomes "= 4" whatever the underlying type.
                member.InitExpression = new CodeSnippetExpression(Convert.ToInt64(field.GetRawConstantValue()).ToString());
                if (isContract && field.IsDefined(typeof(EnumMemberAttribute), false))
                    member.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(EnumMemberAttribute))));
                decl.Members.Add(member);
            }
            return decl;
        }

        private static CodeTypeDeclaration CreateClass(Type type)
        {
            // Partial, so client code can add members in another file.
            CodeTypeDeclaration decl = new CodeTypeDeclaration(type.Name) { IsClass = true, IsPartial = true };
            if (type.IsAbstract)
                decl.TypeAttributes |= TypeAttributes.Abstract;
            decl.CustomAttributes.Add(DataContractOf(type));
            // Only KnownType attributes that carry a Type are copied.
            foreach (KnownTypeAttribute knownType in type.GetCustomAttributes(typeof(KnownTypeAttribute), false))
                if (knownType.Type != null)
                    decl.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(KnownTypeAttribute)), new CodeAttributeArgument(new CodeTypeOfExpression(knownType.Type))));
            // The base class is kept only when it is itself a data contract; otherwise the copy
            // derives from object.
            if (type.BaseType != null && type.BaseType.IsDefined(typeof(DataContractAttribute), false))
                decl.BaseTypes.Add(new CodeTypeReference(type.BaseType));

            // DeclaredOnly leaves inherited members to the base class copy, and NonPublic catches
            // private data members.
            const BindingFlags declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            IEnumerable<MemberInfo> members = type.GetProperties(declared).Cast<MemberInfo>().Concat(type.GetFields(declared));
            foreach (MemberInfo member in members)
            {
                DataMemberAttribute dataMember = (DataMemberAttribute)member.GetCustomAttributes(typeof(DataMemberAttribute), false).FirstOrDefault();
                if (dataMember == null)
                    continue;
                Type memberType = member is PropertyInfo ? ((PropertyInfo)member).PropertyType : ((FieldInfo)member).FieldType;
                // Every data member, whether property or field, public or private, becomes a
                // public field of the same type and name.
                CodeMemberField field = new CodeMemberField(new CodeTypeReference(memberType), member.Name) { Attributes = MemberAttributes.Public };
                // Name defaults to the member name, and Order, IsRequired and EmitDefaultValue are
                // copied, so the wire shape matches the server's.
                field.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(DataMemberAttribute)),
                    new CodeAttributeArgument("Name", new CodePrimitiveExpression(dataMember.Name ?? member.Name)),
                    new CodeAttributeArgument("Order", new CodePrimitiveExpression(dataMember.Order)),
                    new CodeAttributeArgument("IsRequired", new CodePrimitiveExpression(dataMember.IsRequired)),
                    new CodeAttributeArgument("EmitDefaultValue", new CodePrimitiveExpression(dataMember.EmitDefaultValue))));
                decl.Members.Add(field);
            }
            return decl;
        }
    }
}
