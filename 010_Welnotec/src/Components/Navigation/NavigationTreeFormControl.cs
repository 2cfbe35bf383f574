using System;
using System.Linq;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System.Windows;

namespace Welnotec.Components.Navigation
{
    /// <summary>
    /// A NavigationTree Data Form Control
    /// </summary>
    [Writable]
    public sealed class NavigationTreeFormControl : DataContentBase<object, String>
    {
        /// <summary>
        /// Root folder editor is shown only while this is true.
        /// </summary>
        bool specifyRootFolder = false;
        /// <summary>
        /// Starts empty rather than null; equal values skip the change notification.
        /// </summary>
        String rootFolderId = String.Empty;

        /// <summary>
        /// This property does not apply to the NavigationTree.  It always provides a string from the node selected.
        /// </summary>
        [WritableValue]
        [PropertyClassification(2, "Provide Selected Node", new string[] { "Data" })]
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

        /// <summary>
        /// Gets or sets the default value of this control when the form is first constructed and StaticInput is true.
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [PropertyClassification(3, "Selected Node", new string[] { "Data" })]
        [FolderPickerEditor]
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

        /// <summary>
        /// Whether or not to specify the root folder for the tree.
        /// </summary>
        [WritableValue]
        [PropertyClassification(10, "Specify root folder", new string[] { "Navigation Tree" })]
        public bool SpecifyRootFolder
        {
            get { return specifyRootFolder; }
            set
            {
                if (specifyRootFolder == value)
                    return;
                specifyRootFolder = value;
                OnPropertyChanged("SpecifyRootFolder");
            }
        }

        /// <summary>
        /// The root folder for the tree.
        /// </summary>
        [PropertyClassification(20, "Root folder", new string[] { "Navigation Tree" })]
        [PropertyHiddenByValue("SpecifyRootFolder", true, false)]
        [WritableValue]
        [FolderPickerEditor]
        public string RootFolderId
        {
            get { return rootFolderId; }
            set
            {
                if (rootFolderId == value)
                    return;
                rootFolderId = value;
                OnPropertyChanged("RootFolderId");
            }
        }
    }
}
