/*
 * Attribute that configures which elements a picker editor offers: the allowed element types, a
 * starting folder given either as an id or as a SystemFolder, whether shared and all-folder views
 * are shown, and an optional filter. Each public constructor supplies at most one of the two
 * folder forms, and all of them route through the protected constructor, which also sets the
 * display flags. GetEditorData flattens these settings into a keyed dictionary for the editor.
 */
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using System;
using System.Collections.Generic;

namespace Welnotec.Editors.Pickers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ElementRegistrationPickerEditorAttribute : PropertyEditorDataProviderAttribute
    {
        /// <summary>
        /// Keys of the dictionary built by GetEditorData; the text of each key is what appears in
        /// that dictionary.
        /// </summary>
        public const string ELEMENT_TYPES_KEY = "ElementTypes",
                            SYSTEM_FOLDER_KEY = "RootFolder",
                            ROOT_FOLDER_ID_KEY = "RootFolderId",
                            SHOW_SHARED_FOLDER = "ShowShared",
                            SHOW_ALL_FOLDER = "ShowAll",
                            FILTER = "Filter";

        public SystemFolder? RootFolder
        {
            get;
            private set;
        }

        public string RootFolderId
        {
            get;
            private set;
        }

        public ElementType[] ElementTypes
        {
            get;
            private set;
        }

        public BaseElementRegistrationFilter Filter { get; set; }

        /// <summary>
        /// Supplies a fixed editor class name to the protected constructor; the public constructors
        /// below only choose which folder argument is null.
        /// </summary>
        private ElementRegistrationPickerEditorAttribute(string rootFolderId, SystemFolder? rootFolder, ElementType[] elementTypes) : this("Welnotec.Editors.Pickers.ElementRegistrationPickerEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", rootFolderId, rootFolder, elementTypes)
        {
        }

        public ElementRegistrationPickerEditorAttribute(SystemFolder rootFolder, params ElementType[] elementTypes) : this(null, rootFolder, elementTypes)
        {
        }

        public ElementRegistrationPickerEditorAttribute(string rootFolderId, params ElementType[] elementTypes) : this(rootFolderId, null, elementTypes)
        {
        }

        public ElementRegistrationPickerEditorAttribute(params ElementType[] elementTypes) : this(null, null, elementTypes)
        {
        }

        protected ElementRegistrationPickerEditorAttribute(string className, string rootFolderId, SystemFolder? rootFolder, ElementType[] elementTypes) : base(className)
        {
            RootFolderId = rootFolderId;
            RootFolder = rootFolder;
            ElementTypes = elementTypes;
            // Shared folders are shown unless the root is SystemFolder.Triggers. No root, or any
            // other system folder, gives true; Triggers gives false.
            ShowSharedFolder = !RootFolder.HasValue || RootFolder.Value != SystemFolder.Triggers ;
            ShowAllFolders = true;
        }

        public bool ShowSharedFolder { get; set; }
        public bool ShowAllFolders { get; set; }

        public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
        {
            Dictionary<string, object> editorData = new Dictionary<string, object>();
            editorData[ELEMENT_TYPES_KEY] = ElementTypes;
            // A non-blank RootFolderId takes precedence over RootFolder. When neither is set, the
            // id key is written with a null or blank value. For example, the SystemFolder.Triggers
            // constructor writes the 'RootFolder' key with Triggers, while the parameterless
            // constructor writes 'RootFolderId' with null.
            if (!string.IsNullOrWhiteSpace(RootFolderId) || !RootFolder.HasValue)
                editorData[ROOT_FOLDER_ID_KEY] = RootFolderId;
            else
                editorData[SYSTEM_FOLDER_KEY] = RootFolder.Value;
            editorData[SHOW_SHARED_FOLDER] = ShowSharedFolder;
            editorData[SHOW_ALL_FOLDER] = ShowAllFolders;

            // The 'Filter' key is absent when Filter is null, so readers cannot expect it in every
            // dictionary.
            if (Filter != null) editorData[FILTER] = Filter;
            return editorData;
        }
    }
}
