using System.Collections.Generic;

namespace TorveNor.Design.Properties
{
    /// <summary>
    /// What a property grid edits: the nodes of an object by path (categories, then member names), their values,
    /// validation issues and editor settings.
    /// </summary>
    public interface IContextProvider
    {
        string ContextID { get; set; }
        ContextNode[] GetRootNodes();
        ContextNode[] GetChildrenNodes(string[] path);
        object GetValue(string[] path);
        void SetValue(string[] path, object value);
        ValidationIssue[] GetInvalidReasons();
        ValidationIssue[] GetInvalidReasons(string[] path);
        Dictionary<string, object> GetEditorConfigurationValue(string[] path);
        void EditComplete(EditCompleteType completeType);
        void RemoveValue(string[] path, int index);
        int MoveValueUp(string[] path, int index);
        int MoveValueDown(string[] path, int index);
        IContextProvider AddValueAndCreateContext(string[] path, string itemType);
        IContextProvider CreateContextForProperty(string[] path);
        IContextProvider CreateContextForProperty(string[] path, int index);
    }
}
