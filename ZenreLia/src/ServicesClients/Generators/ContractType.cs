/*
 * Pairs a contract interface with its hosted name, and serves as the key of the contracts
 * dictionary that AddAssemblyContracts walks.
 */
using System;

namespace ZenreLia.ServicesClients.Generators
{
    /// <summary>A service contract interface and the name its service is hosted under.</summary>
    public class ContractType
    {
        public ContractType(Type interfaceType, string name)
        {
            InterfaceType = interfaceType;
            Name = name;
        }

        public Type InterfaceType { get; private set; }

        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            ContractType other = obj as ContractType;
            // Both the interface and the name must match.
            return other != null && other.InterfaceType == InterfaceType && other.Name == Name;
        }

        public override int GetHashCode()
        {
            // Only the interface is hashed, so one interface under two names shares a hash yet
            // stays two distinct keys.
            return InterfaceType == null ? 0 : InterfaceType.GetHashCode();
        }

        public override string ToString()
        {
            return Name + " (" + InterfaceType + ")";
        }
    }
}
