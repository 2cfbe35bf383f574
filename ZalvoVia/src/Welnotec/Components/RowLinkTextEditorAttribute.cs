/*
 * Attribute that names a row link text editor and gives it a list of fields read from the edited
 * object, along with a formatting switch. The property name and the switch are fixed when the
 * attribute is applied.
 */
using TorveNor;
using TorveNor.Utilities.Data;
using TorveNor.Design.Properties;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Welnotec.Components
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    class RowLinkTextEditorAttribute : PropertyEditorDataProviderAttribute
    {
        private string fieldsPropertyName;
        private bool allowFormatting;

        public RowLinkTextEditorAttribute(string fieldsPropertyName, bool allowFormatting = false)
            : base("Welnotec.Components.Editors.RowLinkTextEditor,Welnotec.Components, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
        {
            this.fieldsPropertyName = fieldsPropertyName;
            this.allowFormatting = allowFormatting;
        }

        /// <summary>
        /// The "fields" entry is the value of the named property, read from the target at each
        /// call. The "allowFormatting" entry is false unless the attribute was given true.
        /// </summary>
        public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["fields"] = DataUtilities.GetValue(target, fieldsPropertyName, false, true);
            dictionary["allowFormatting"] = allowFormatting;
            return dictionary;
        }
    }


}
