namespace TorveNor.Design.Properties
{
	/// <summary>
	/// An object being edited in a property grid: its categories and properties as nodes, sub-contexts for nested
	/// objects, its validation issues and the end of the edit.
	/// </summary>
	public interface IContextProvider
	{
		event ContextProviderEventHandler NodeChanged;
		event ContextProviderEditCompleteEventHandler AfterEditComplete;

		/// <summary>True when calls go to the server and must not run on the UI thread.</summary>
		bool IsAsync { get; }

		ContextNode[] GetRootNodes();
		ContextNode[] GetChildrenNodes(string[] path);
		ValidationIssue[] GetInvalidReasons();
		ObjectEditorInformation GetObjectEditors();
		IContextProvider CreateContextForProperty(string[] path);
		IContextProvider CreateContextForProperty(string[] path, int index);
		object GetEditorConfigurationValue(string[] path, string key);
		object GetValue(string[] path);
		void SetValue(string[] path, object value);
		void EditComplete(EditCompleteType result);
	}
}
