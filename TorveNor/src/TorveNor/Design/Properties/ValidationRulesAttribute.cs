using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Marks a class whose members carry rule attributes that ValidationEngine runs.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ValidationRulesAttribute : Attribute
    {
    }
}
