namespace TorveNor.Design.Properties
{
	/// <summary>Where an object editor is shown beside the property grid.</summary>
	public enum ObjectEditorType
	{
		Taskbar,
		FullScreen,
		TabbedGrid,
		WizardGrid
	}
}
