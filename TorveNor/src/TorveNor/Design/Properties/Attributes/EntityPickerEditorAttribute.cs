/*
 * Holds the settings of an entity id picker as type names, so its types can be given either as
 * Type objects or as names; all values are fixed once constructed.
 */
using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits an entity id with a picker of entities of the given types (or type names), under an optional root folder.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class EntityPickerEditorAttribute : Attribute
    {
        public EntityPickerEditorAttribute(Type[] entityTypes, string title, bool allowNull, bool showShared, bool showAll)
        {
            // Types are stored by FullName; a null array gives no names, and FolderTypeName and
            // RootFolderId stay null in this form.
            EntityTypeNames = Array.ConvertAll(entityTypes ?? new Type[0], t => t.FullName);
            Title = title;
            AllowNull = allowNull;
            ShowShared = showShared;
            ShowAll = showAll;
        }

        public EntityPickerEditorAttribute(string folderTypeName, string entityTypeName, string rootFolderId, string title, bool allowNull, bool showShared, bool showAll)
            : this(new Type[0], title, allowNull, showShared, showAll)
        {
            FolderTypeName = folderTypeName;
            // Replaces the empty list set by the chained constructor with the one given name, so a
            // null name still yields a one-element array.
            EntityTypeNames = new[] { entityTypeName };
            RootFolderId = rootFolderId;
        }

        public string[] EntityTypeNames { get; private set; }
        public string FolderTypeName { get; private set; }
        public string RootFolderId { get; private set; }
        public string Title { get; private set; }
        public bool AllowNull { get; private set; }
        public bool ShowShared { get; private set; }
        public bool ShowAll { get; private set; }
    }
}
