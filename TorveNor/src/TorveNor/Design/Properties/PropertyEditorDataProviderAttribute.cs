using System;
using System.Collections.Generic;

namespace TorveNor.Design.Properties
{
    /// <summary>An editor attribute that also hands its editor the data it needs (choices, settings) for a target object.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public abstract class PropertyEditorDataProviderAttribute : PropertyEditorAttribute
    {
        protected PropertyEditorDataProviderAttribute(string editorTypeName) : base(editorTypeName) { }

        public abstract Dictionary<string, object> GetEditorData(object target, MemberInformation member);
    }
}
