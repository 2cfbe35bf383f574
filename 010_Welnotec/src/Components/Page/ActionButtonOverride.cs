/*
 * Describes one override of an action button. It names the targeted action by its original
 * category and action name. When OverrideDisplayInfo is set, it also carries a replacement display
 * type, sort index, action name and category. The class implements INotifyPropertyChanged itself
 * and has no base class. Every setter returns early on an unchanged value and otherwise raises
 * PropertyChanged with the property's name. The attributes place the properties into the two
 * declared categories and key the display properties' visibility to OverrideDisplayInfo.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using System.ComponentModel;
using Decisions.Forms.Design;

namespace Welnotec.Components.Page
{
    /// <summary>
    /// The two category orders, 10 and 20, place "Specify Action" before "Display Information".
    /// These names must match the ones used in the PropertyClassification attributes below.
    /// </summary>
    [Writable]
    [CategoryClassification(10, new[] { "Specify Action" })]
    [CategoryClassification(20, new[] { "Display Information" })]
    public sealed class ActionButtonOverride : INotifyPropertyChanged
    {
        

        // The string fields start as empty strings rather than null, so the equality checks and
        // any reader see "" for an unset value.
        private string originalCategory=string.Empty;
        [WritableValue]
        [PropertyClassification(10, "Category", new[] { "Specify Action" })]
        public string OriginalCategory { 
            get {
                return originalCategory;
            } 
            set 
            {
                if (originalCategory == value)
                    return;
                originalCategory = value;
                OnPropertyChanged("OriginalCategory");
            }
        }
        private string originalActionName = string.Empty;
        [WritableValue]
        [PropertyClassification(20, "Action name", new[] { "Specify Action" })]
        public string OriginalActionName
        {
            get
            {
                return originalActionName;
            }
            set
            {
                if (originalActionName == value)
                    return;
                originalActionName = value;
                OnPropertyChanged("OriginalActionName");
            }
        }

        
        private bool overrideDisplayInfo = false;
        [PropertyClassification(10, "Override display info", new[] { "Display Information" })]
        [WritableValue]
        public bool OverrideDisplayInfo { 
            get {
                return overrideDisplayInfo;
            }
            set {
                if (overrideDisplayInfo == value)
                    return;
                overrideDisplayInfo = value;
                OnPropertyChanged("OverrideDisplayInfo");
            }
        }
        private int overridedSortIndex = 0;
        [PropertyHiddenByValue("OverrideDisplayInfo", false, true)]
        [WritableValue]
        [PropertyClassification(20, "Display type", new[] { "Display Information" })]
        public ActionButtonOverrideType OverridedType { 
            // Backed by overridedType, which is declared near the end of the class with
            // KeepOriginal as its default.
            get {
                return overridedType;
            }
            set {
                if (overridedType == value)
                    return;
                overridedType = value;
                OnPropertyChanged("OverridedType");
            } 
        }

        [PropertyHiddenByValue("OverrideDisplayInfo", false, true)]
        [WritableValue]
        [PropertyClassification(25, "Sort index", new[] { "Display Information" })]
        public int OverridedSortIndex { 
            // The default is 0, and the setter accepts any int without a range check.
            get {
                return overridedSortIndex;
            }
            set {
                if (overridedSortIndex == value)
                    return;
                overridedSortIndex = value;
                OnPropertyChanged("OverridedSortIndex");
            } 
        }

        
        private string overridedActionName = string.Empty;
        [WritableValue]
        [PropertyHiddenByValue("OverrideDisplayInfo", false, true)]
        [PropertyClassification(30, "Action name", new[] { "Display Information" })]
        public string OverridedActionName { 
            get {
                return overridedActionName;
            }
            set {
                if (overridedActionName == value)
                    return;
                overridedActionName = value;
                OnPropertyChanged("OverridedActionName");
            }
        }


        private bool showInCategory =false;
        [PropertyHiddenByValue("OverrideDisplayInfo", false, true)]
        [WritableValue]
        [PropertyClassification(40, "Show in category", new[] { "Display Information" })]
        public bool ShowInCategory { 
            get {
                return showInCategory;
            }
            set {
                if (showInCategory == value)
                    return ;
                showInCategory = value;
                OnPropertyChanged("ShowInCategory");
            }
        }

        
        private string overridedCategory=string.Empty;
        // Carries two hiding attributes, keyed to OverrideDisplayInfo and to ShowInCategory, so
        // its visibility depends on both flags.
        [PropertyHiddenByValue("OverrideDisplayInfo", false, true)]
        [PropertyClassification(50, "Category name", new[] { "Display Information" })]
        [PropertyHiddenByValue("ShowInCategory", false, true)]
        [WritableValue]
        public string OverridedCategory{ 
            get {
                return overridedCategory;
            }
            set {
                if (overridedCategory == value)
                    return;
                overridedCategory = value;
                OnPropertyChanged("OverridedCategory");
            }
        }


        private ActionButtonOverrideType overridedType = ActionButtonOverrideType.KeepOriginal;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
