/*
 * Holds one editable override entry for an action button: the action it targets, by original
 * category and action name, and optional replacement display settings (type, sort index, name and
 * category). Each property setter compares the new value with its backing field and returns early
 * when they are equal. Otherwise it stores the value and raises PropertyChanged with the property
 * name, so listeners hear only of real changes.
 */
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Utilities;
using System;

namespace Welnotec.Components.Page
{
    /// <summary>
    /// The two class-level category attributes give the order numbers 10 and 20 to the groups that
    /// the PropertyClassification attributes on the properties refer to by name.
    /// </summary>
    [Writable]
    [CategoryClassification(10, "Specify Action")]
    [CategoryClassification(20, "Display Information")]
    public sealed class ActionButtonOverride : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Together with OriginalActionName this names the action the entry targets; the backing
        /// field starts as an empty string rather than null.
        /// </summary>
        [WritableValue]
        [PropertyClassification(10, "Category", "Specify Action")]
        public string OriginalCategory
        {
            get { return originalCategory; }
            set
            {
                // String equality here compares contents, so assigning an equal string from
                // another source raises no event.
                if (originalCategory == value) return;
                originalCategory = value;
                OnPropertyChanged("OriginalCategory");
            }
        }

        [PropertyClassification(20, "Action name", "Specify Action")]
        [WritableValue]
        public string OriginalActionName
        {
            get { return originalActionName; }
            set
            {
                if (originalActionName == value) return;
                originalActionName = value;
                OnPropertyChanged("OriginalActionName");
            }
        }

        /// <summary>
        /// The properties after this one carry PropertyHiddenByValue attributes naming this flag
        /// with false. Changing this flag never touches their stored values.
        /// </summary>
        [PropertyClassification(10, "Override display info", "Display Information")]
        [WritableValue]
        public bool OverrideDisplayInfo
        {
            get { return overrideDisplayInfo; }
            set
            {
                if (overrideDisplayInfo == value) return;
                overrideDisplayInfo = value;
                OnPropertyChanged("OverrideDisplayInfo");
            }
        }

        /// <summary>
        /// Starts as ActionButtonOverrideType.KeepOriginal through the field initializer.
        /// </summary>
        [PropertyClassification(20, "Display type", "Display Information")]
        [PropertyHiddenByValue("OverrideDisplayInfo", false)]
        [WritableValue]
        public ActionButtonOverrideType OverridedType
        {
            get { return overridedType; }
            set
            {
                if (overridedType == value) return;
                overridedType = value;
                OnPropertyChanged("OverridedType");
            }
        }

        [WritableValue]
        [PropertyClassification(25, "Sort index", "Display Information")]
        [PropertyHiddenByValue("OverrideDisplayInfo", false)]
        public int OverridedSortIndex
        {
            get { return overridedSortIndex; }
            set
            {
                if (overridedSortIndex == value) return;
                overridedSortIndex = value;
                OnPropertyChanged("OverridedSortIndex");
            }

        }
        [PropertyHiddenByValue("OverrideDisplayInfo", false)]
        [PropertyClassification(30, "Action name", "Display Information")]
        [WritableValue]
        public string OverridedActionName
        {
            get { return overridedActionName; }
            set
            {
                if (overridedActionName == value) return;
                overridedActionName = value;
                OnPropertyChanged("OverridedActionName");
            }
        }

        [WritableValue]
        [PropertyClassification(40, "Show in category", "Display Information")]
        [PropertyHiddenByValue("OverrideDisplayInfo", false)]
        public bool ShowInCategory
        {
            get { return showInCategory; }
            set
            {
                if (showInCategory == value) return;
                showInCategory = value;
                OnPropertyChanged("ShowInCategory");
            }
        }

        /// <summary>
        /// This is the only property that names two flags in PropertyHiddenByValue,
        /// OverrideDisplayInfo and ShowInCategory, each with false.
        /// </summary>
        [WritableValue]
        [PropertyClassification(50, "Category name", "Display Information")]
        [PropertyHiddenByValue("OverrideDisplayInfo", false)]
        [PropertyHiddenByValue("ShowInCategory", false)]
        public string OverridedCategory
        {
            get { return overridedCategory; }
            set
            {
                if (overridedCategory == value) return;
                overridedCategory = value;
                OnPropertyChanged("OverridedCategory");
            }
        }

        /// <summary>
        /// Field initializers give a new entry its defaults: empty strings, both flags false, sort
        /// index 0 and type KeepOriginal.
        /// </summary>
        private string originalCategory = string.Empty;
        private string originalActionName = string.Empty;
        private bool overrideDisplayInfo = false;
        private int overridedSortIndex = 0;
        private bool showInCategory = false;
        private string overridedCategory = string.Empty;
        private string overridedActionName = string.Empty;
        private ActionButtonOverrideType overridedType = ActionButtonOverrideType.KeepOriginal;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter calls this helper. The name string must match the property exactly, because
        /// listeners receive only that text. The null-conditional call does nothing when no handler
        /// is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
