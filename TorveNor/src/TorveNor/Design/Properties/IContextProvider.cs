using System.Collections.Generic;

namespace TorveNor.Design.Properties
{
	/// <summary>
	/// An object being edited in a property grid: its categories and properties as nodes (by path: categories, then the
	/// member's name), their values, validation issues and editor settings, sub-contexts for nested objects and list
	/// items, and the end of the edit.
	/// </summary>
	public interface IContextProvider
	{
		event ContextProviderEventHandler NodeChanged;
		event ContextProviderEditCompleteEventHandler AfterEditComplete;

		/// <summary>True when calls go to the server and must not run on the UI thread.</summary>
		bool IsAsync { get; }

		string ContextID { get; set; }
		ContextNode[] GetRootNodes();
		ContextNode[] GetChildrenNodes(string[] path);
		ValidationIssue[] GetInvalidReasons();
		ValidationIssue[] GetInvalidReasons(string[] path);
		ObjectEditorInformation GetObjectEditors();
		IContextProvider CreateContextForProperty(string[] path);
		IContextProvider CreateContextForProperty(string[] path, int index);
		IContextProvider AddValueAndCreateContext(string[] path, string itemType);
		object GetEditorConfigurationValue(string[] path, string key);
		Dictionary<string, object> GetEditorConfigurationValue(string[] path);
		object GetValue(string[] path);
		void SetValue(string[] path, object value);
		void RemoveValue(string[] path, int index);
		int MoveValueUp(string[] path, int index);
		int MoveValueDown(string[] path, int index);
		void EditComplete(EditCompleteType result);
	}
}
