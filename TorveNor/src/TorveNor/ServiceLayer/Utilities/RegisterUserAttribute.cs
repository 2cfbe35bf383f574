using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>Marks a service operation whose first argument is the caller's user context.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterUserAttribute : Attribute
    {
    }
}
