/*
 * An ElementRegistrationPickerEditor subclass with an empty constructor that calls the base
 * parameterless one; FormVisibilityRule places it on RuleId.
 */
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace Decisions.Silverlight.UI.Forms
{
	public class FormRulePickerEditorAttribute : Welnotec.Editors.Attributes.ElementRegistrationPickerEditor
	{
		public FormRulePickerEditorAttribute() :base()
		{
		}
	}
}
