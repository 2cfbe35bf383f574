/*
 * Attribute placed on a field or property that names a grid column editor and supplies the data it
 * needs. The constructor stores the names of two properties on the edited object. When editing
 * starts, GetEditorData reads their current values from the target and returns them with fixed
 * editor settings in one dictionary.
 */
using TorveNor;
using TorveNor.Utilities.Data;
using TorveNor.Design.Properties;
using System;
using System.Collections.Generic;
using TorveNor.Design.Properties.Attributes;
using Newtonsoft.Json;

namespace Welnotec.Components
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    class GridColumnEditorAttribute : PropertyEditorDataProviderAttribute
    {
        private string fieldsPropertyName;
        private string fieldTypesPropertyName;

        public GridColumnEditorAttribute(string fieldsPropertyName, string fieldTypesPropertyName)
            : base("Welnotec.Components.Editors.GridColumnEditor,Welnotec.Components, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
        {
            this.fieldsPropertyName = fieldsPropertyName;
            this.fieldTypesPropertyName = fieldTypesPropertyName;
        }

        /// <summary>
        /// All four "Disable" flags are false, so adding, deleting, editing and moving items stay
        /// enabled, and items keep a manual order. The "fields" and "types" entries hold the
        /// current values of the named properties on the target, which are read at each call.
        /// </summary>
        public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["DisableAdd"] = false;
            dictionary["DisableDelete"] = false;
            dictionary["DisableEdit"] = false;
            dictionary["DisableMoveUpDown"] = false;
            dictionary["SortOrder"] = ArraySortOrder.Manual;
            dictionary["fields"] = DataUtilities.GetValue(target, fieldsPropertyName, false, true);
            dictionary["types"] = DataUtilities.GetValue(target, fieldTypesPropertyName, false, true);
            return dictionary;
        }
    }


}
