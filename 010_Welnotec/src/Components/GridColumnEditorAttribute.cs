/*
 * Provides a property editor attribute that names a grid column editor type by its
 * assembly-qualified name. It hands that editor a settings dictionary in which add, delete, edit
 * and move up/down are all enabled. The same dictionary carries the field names and field types,
 * read from the edited object through the two property names given to the constructor.
 */
using System;
using System.Collections.Generic;
using TorveNor.Design.Properties;
using TorveNor.Utilities.Data;

namespace Welnotec.Components
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    class GridColumnEditorAttribute : PropertyEditorDataProviderAttribute
    {
        string fieldsPropertyName;
        string fieldTypesPropertyName;
        public GridColumnEditorAttribute(string fieldsPropertyName, string fieldTypesPropertyName)
            : base("Welnotec.Components.Editors.GridColumnEditor,Welnotec.Components, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
        {
            this.fieldsPropertyName = fieldsPropertyName;
            this.fieldTypesPropertyName = fieldTypesPropertyName;
        }
        public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>();
            retVal["DisableAdd"] = false;
            retVal["DisableDelete"] = false;
            retVal["DisableEdit"] = false;
            retVal["DisableMoveUpDown"] = false;
            // Values are looked up on the target by property name at the time the editor asks, so
            // they reflect the target's current state.
            retVal["fields"] = DataUtilities.GetValue(target, fieldsPropertyName, false);
            retVal["types"] = DataUtilities.GetValue(target, fieldTypesPropertyName, false);
            return retVal;
        }
    }
}
