/*
 * An attribute, allowed once per property or field, that ties a member to a picker editor. The
 * editor is named by an assembly-qualified type string passed to the base class. Every constructor
 * chains down to the parameterless one, so each instance names the same editor whatever arguments
 * it receives.
 */
using System;
using System.Collections.Generic;
using TorveNor;
using TorveNor.Design.Flow;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Utilities;


namespace Welnotec.Editors.Attributes
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class ElementRegistrationPickerEditor : PropertyEditorDataProviderAttribute
	{
		public ElementRegistrationPickerEditor()
			: base("Welnotec.Editors.ElementRegistrationPicker,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
		{
		}

		/// <summary>
		/// A null elementTypes array becomes an empty one before it enters the filter, so the
		/// filter's Attributes is never null.
		/// </summary>
		public ElementRegistrationPickerEditor(params ElementType[] elementTypes)
			: this(new ElementTypeFilter { Attributes = elementTypes ?? new ElementType[0] } , elementTypes)
		{
		}
        public ElementRegistrationPickerEditor(BaseElementRegistrationFilter filter, params ElementType[] elementTypes)
			: this()
		{
            
		}

		public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
		{
            Dictionary<string, object> result = new Dictionary<string, object>();
			return result;
		}
	}

}
