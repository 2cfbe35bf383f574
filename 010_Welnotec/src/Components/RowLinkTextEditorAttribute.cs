/*
 * Provides a property editor attribute that names a row link text editor by its assembly-qualified
 * type name. It passes that editor the field list, read from the edited object by property name,
 * and a flag saying whether formatting is allowed.
 */
using System;
using System.Collections.Generic;
using TorveNor.Design.Properties;
using TorveNor.Utilities.Data;

namespace Welnotec.Components
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    class RowLinkTextEditorAttribute : PropertyEditorDataProviderAttribute
    {
        string fieldsPropertyName;
        bool allowFormatting;
        /// <summary>
        /// allowFormatting defaults to false when the attribute omits it.
        /// </summary>
        public RowLinkTextEditorAttribute(string fieldsPropertyName, bool allowFormatting = false)
            : base("Welnotec.Components.Editors.RowLinkTextEditor,Welnotec.Components, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
        {
            this.fieldsPropertyName = fieldsPropertyName;
            this.allowFormatting = allowFormatting;
        }
        public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
        {

            Dictionary<string, object> retVal = new Dictionary<string, object>();
            // The field list is read from the target when the editor asks, not when the attribute
            // is constructed.
            retVal["fields"] = DataUtilities.GetValue(target, fieldsPropertyName, false);
            retVal["allowFormatting"] = this.allowFormatting;
            return retVal;
        }
    }
}
