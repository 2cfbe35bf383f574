using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a folder id with a folder picker, optionally limited to folders of an entity type under a root folder.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class FolderPickerEditorAttribute : Attribute
    {
        public FolderPickerEditorAttribute() : this(null, null, null, PickerFolderVisibility.All) { }

        public FolderPickerEditorAttribute(string entityTypeName, string rootFolderId, string title, PickerFolderVisibility visibility)
        {
            EntityTypeName = entityTypeName;
            RootFolderId = rootFolderId;
            Title = title;
            Visibility = visibility;
        }

        public string EntityTypeName { get; private set; }
        public string RootFolderId { get; private set; }
        public string Title { get; private set; }
        public PickerFolderVisibility Visibility { get; private set; }
    }
}
