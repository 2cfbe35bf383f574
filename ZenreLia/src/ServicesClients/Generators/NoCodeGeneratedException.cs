using System;

namespace ZenreLia.ServicesClients.Generators
{
    /// <summary>Thrown when an assembly gave no services clients code to compile.</summary>
    public class NoCodeGeneratedException : Exception
    {
        public NoCodeGeneratedException() : base("no services clients code was generated")
        {
        }
    }
}
