/*
 * Declares a property attribute that points the designer at an element picker editor and passes
 * that editor its settings as a dictionary. The public constructors take a system folder, a folder
 * id or neither, plus element types, and all pass through a private constructor that fixes the
 * editor's type name before the protected one stores the values. Filter, ShowSharedFolder and
 * ShowAllFolders can be changed after construction, and GetEditorData builds a new dictionary from
 * the stored state on each call.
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
        public const string ELEMENT_TYPES_KEY = "ElementTypes";
        public const string SYSTEM_FOLDER_KEY = "RootFolder";
        public const string ROOT_FOLDER_ID_KEY = "RootFolderId";
        public const string SHOW_SHARED_FOLDER = "ShowShared";
        public const string SHOW_ALL_FOLDER = "ShowAll";
        public const string FILTER = "Filter";

        public SystemFolder? RootFolder { get; private set; }

        public string RootFolderId { get; private set; }

        public ElementType[] ElementTypes { get; private set; }

        public BaseElementRegistrationFilter Filter { get; set; }

        /// <summary>
        /// Supplies the fixed editor type string; subclasses can call the protected constructor to
        /// name a different editor.
        /// </summary>
        private ElementRegistrationPickerEditorAttribute(string rootFolderId, SystemFolder? rootFolder, ElementType[] elementTypes)
            : this("Welnotec.Editors.Pickers.ElementRegistrationPickerEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", rootFolderId, rootFolder, elementTypes)
        {
        }

        public ElementRegistrationPickerEditorAttribute(SystemFolder rootFolder, params ElementType[] elementTypes)
            : this(rootFolderId: null, rootFolder: rootFolder, elementTypes: elementTypes)
        {
        }

        public ElementRegistrationPickerEditorAttribute(string rootFolderId, params ElementType[] elementTypes)
            : this(rootFolderId: rootFolderId, rootFolder: null, elementTypes: elementTypes)
        {
        }

        public ElementRegistrationPickerEditorAttribute(params ElementType[] elementTypes)
            : this(rootFolderId: null, rootFolder: null, elementTypes: elementTypes)
        {
        }

        protected ElementRegistrationPickerEditorAttribute(string className, string rootFolderId, SystemFolder? rootFolder, ElementType[] elementTypes)
            : base(className)
        {
            this.RootFolderId = rootFolderId;
            this.RootFolder = rootFolder;
            this.ElementTypes = elementTypes;
            // The shared folder is shown by default except when the root is
            // SystemFolder.ShareableFolder itself.
            this.ShowSharedFolder = !this.RootFolder.HasValue || this.RootFolder.Value != SystemFolder.ShareableFolder;
            this.ShowAllFolders = true;
        }

        public bool ShowSharedFolder { get; set; }

        public bool ShowAllFolders { get; set; }

        public override Dictionary<string, object> GetEditorData(object target, TorveNor.Design.Properties.MemberInformation member)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[ELEMENT_TYPES_KEY] = this.ElementTypes;
            // The folder id wins when it is non-blank or when no system folder was given, so with
            // neither given the ROOT_FOLDER_ID_KEY entry is still present with a null value.
            // Example: a new attribute built from SystemFolder.ShareableFolder has a null id and a
            // system folder, so only the SYSTEM_FOLDER_KEY entry is set.
            if (!string.IsNullOrWhiteSpace(this.RootFolderId) || !this.RootFolder.HasValue)
                data[ROOT_FOLDER_ID_KEY] = this.RootFolderId;
            else
                data[SYSTEM_FOLDER_KEY] = this.RootFolder.Value;
            data[SHOW_SHARED_FOLDER] = this.ShowSharedFolder;
            data[SHOW_ALL_FOLDER] = this.ShowAllFolders;
            if (this.Filter != null)
                data[FILTER] = this.Filter;

            return data;
        }
    }
}
