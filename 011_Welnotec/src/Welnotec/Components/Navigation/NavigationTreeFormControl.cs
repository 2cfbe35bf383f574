/*
 * Holds a folder selection as a designer-configured string value for a navigation tree. Two
 * property pairs shape the designer panel: StaticInput controls whether the "Selected Node" folder
 * picker is shown, and SpecifyRootFolder controls whether the "Root folder" picker is shown.
 * SetValue writes an incoming value to both ValueObject and ConsumeDataReturnValue, and GetValue
 * reads it back from ValueObject, so the two accessors stay in step.
 */
using System;
using System.Web;

using TorveNor.ServiceLayer;


using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties;
using System.ServiceModel.Syndication;
using Decisions.Silverlight.UI.Forms;
using System.Security.Principal;
using TorveNor.Utilities;
using TorveNor.Data.ORMapper;

using System.ServiceModel;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow;

namespace Welnotec.Components.Navigation
{
    public sealed class NavigationTreeFormControl : DataContentBase<object, string>
    {
        /// <summary>
        /// Backing field for SpecifyRootFolder; it only changes which designer property is shown
        /// and is not read elsewhere in this class.
        /// </summary>
        bool specifyRootFolder = false;
        /// <summary>
        /// Starts empty rather than null, so RootFolderId returns "" until a folder is picked.
        /// </summary>
        string rootFolderId = string.Empty;

        [WritableValue]
        [PropertyClassification(2, "Provide Selected Node", new string[] { "Navigation Data" })]
        public override bool StaticInput
        {
            get
            {
                return base.StaticInput;
            }
            set
            {
                base.StaticInput = value;
            }
        }

        [WritableValue]
        [PropertyClassification(3, "Selected Node", new string[] { "Navigation Data" })]
        [FolderPickerEditor()]
        [PropertyHiddenByValue("StaticInput", false)]
        public override string DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                base.DefaultValue = value;
            }
        }

        [PropertyClassification(10, "Specify root folder", new String[] { "Navigation Tree" })]
        [WritableValue]
        public bool SpecifyRootFolder
        {
            get
            {
                return specifyRootFolder;
            }
            set
            {
                // Returning early on an equal value means PropertyChanged is raised only for real
                // changes.
                if (specifyRootFolder == value) return;
                specifyRootFolder = value;
                this.OnPropertyChanged("SpecifyRootFolder");
            }
        }

        [FolderPickerEditor()]
        [PropertyClassification(20, "Root folder", new String[] { "Navigation Tree" })]
        [WritableValue]
        [PropertyHiddenByValue("SpecifyRootFolder", false)]
        public string RootFolderId
        {
            get
            {
                return rootFolderId;
            }
            set
            {
                if (rootFolderId == value) return;
                rootFolderId = value;
                this.OnPropertyChanged("RootFolderId");
            }
        }

        /// <summary>
        /// A direct cast: a null ValueObject gives null, and any non-string value throws
        /// InvalidCastException.
        /// </summary>
        protected override string GetValue()
        {
            return (string)this.ValueObject;
        }

        /// <summary>
        /// Writing ConsumeDataReturnValue as well as ValueObject makes the new selection both the
        /// control's own value and the value it hands on as consumed data.
        /// </summary>
        protected override void SetValue(string value)
        {
            this.ValueObject = value;
            this.ConsumeDataReturnValue = value;
        }
    }
}
