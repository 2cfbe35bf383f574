/*
 * A subclass of ElementRegistrationPickerEditor whose only member is an empty constructor that
 * runs the base parameterless constructor.
 */
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace Decisions.Silverlight.UI.Forms
{
	public class FormDataFlowPickerEditorAttribute : Welnotec.Editors.Attributes.ElementRegistrationPickerEditor
	{
		public FormDataFlowPickerEditorAttribute()
		{
		}
	}
}
