/*
 * Property attribute that names the ElementRegistrationPicker editor for a property or field.
 * Every constructor ends in the parameterless one, which passes the editor's type name to the base
 * attribute. GetEditorData returns a new empty dictionary.
 */
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.SupportingUI;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using System;
using System.Collections.Generic;

namespace Welnotec.Editors.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ElementRegistrationPickerEditor : PropertyEditorDataProviderAttribute
    {
        public ElementRegistrationPickerEditor() : base("Welnotec.Editors.ElementRegistrationPicker,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
        {
        }

        public ElementRegistrationPickerEditor(params ElementType[] elementTypes)
            : this(new ElementTypeFilter() { Attributes = elementTypes ?? new ElementType[] { } }, elementTypes)
        {
        }

        public ElementRegistrationPickerEditor(BaseElementRegistrationFilter filter, params ElementType[] elementTypes)
            : this()
        {
        }

        public override System.Collections.Generic.Dictionary<string, object> GetEditorData(object target, TorveNor.Design.Properties.MemberInformation member)
        {
            return new Dictionary<string, object>();
        }
    }
}
