/*
 * Abstract base for list components that holds where the list's items come from (static strings or
 * a named input), the default selection, the output data name and how outcome scenarios split into
 * required, optional and not used. Property setters cascade into one another and raise change
 * notifications for the dependent names that the hiding attributes read, such as ShowSelectedItem,
 * InputData and OutcomeScenarios. Read and Save handle only the outcome lists, Type and
 * SelectedItemDataName, after the base class has handled its own part. Subclasses choose single or
 * multi select by overriding GetOutputType, and turn on validation rules by overriding
 * SupportsValidationRules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor;
using TorveNor.Data.DataTypes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Form.TypeFilters;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    [Writable]
    public abstract class ListBase<T> : ContentBase<T>
    {
        bool staticListItems;
        DecisionsType type;


        bool outputOnly;

        string displayField;
        string[] fields;

        string inputDataName;

        bool staticDefaultItem;

        string[] items;

        string selectedItem; //selected item, single select
        string[] selectedItems; //selected items, multi select


        /// <summary>
        /// The setters keep a path from sitting in both this list and optionalOnOutputs, but Read
        /// assigns both fields directly, so loaded data is not checked again.
        /// </summary>
        string[] requiredOnOutputs;
        string[] optionalOnOutputs;

        /// <summary>
        /// Backing store for RunCustomRulesOnValueChange; any assigned value is stored even while
        /// the getter hides it.
        /// </summary>
        string[] validationRules;

        string selectedItemDataName;


        #region ContentBase

        /// <summary>
        /// Fields are assigned directly rather than through their setters, so loading fires no
        /// cascades. SelectedItemDataName goes through its setter and is only replaced when the
        /// stream contains that key; without the key, the current value stays.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            type = stream.GetValue<DecisionsType>("Type");
            if (stream.ContainsValue("SelectedItemDataName"))
                SelectedItemDataName = stream.GetValue<string>("SelectedItemDataName");
        }
        /// <summary>
        /// Writes the same keys that Read looks for, with base.Save first, in the same order Read
        /// uses.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
            stream.Add("Type", this.Type);
            stream.Add("SelectedItemDataName", SelectedItemDataName);
        }

        #endregion


        #region Input Data

        /// <summary>
        /// True if List Items is static (hardCoded into stepview)
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("HideStaticListItems", true)]
        [PropertyClassification(2, "Static List Items", new string[] { "Input Data" })]
        public virtual bool StaticListItems
        {
            get { return staticListItems; }
            // Turning static items off discards the hard-coded items and the static default,
            // because both only apply to a static list; turning it on keeps everything.
            // ShowSelectedItem and InputData are notified because they read this flag.
            set
            {
                staticListItems = value;

                if (staticListItems == false)
                {
                    Items = null;
                    StaticDefaultItem = false;
                }

                OnPropertyChanged("StaticListItems");

                OnPropertyChanged("ShowSelectedItem");
                OnPropertyChanged("InputData");
            }
        }

        /// <summary>
        /// Type of object that makes up the list
        /// </summary>
        [WritableValue]
        [PropertyClassification(0, "Type", new string[] { "Input Data" })]
        [PropertyEditor("Welnotec.Editors.DecisionsTypePickerEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public DecisionsType Type
        {
            get { return type; }
            // A type change also notifies InputData and OutcomeScenarios so that listeners on
            // those names refresh.
            set { this.ChangeProperty<DecisionsType>(ref type, value, "Type", "InputData", "OutcomeScenarios"); }
        }


        /// <summary>
        /// True when this component cant have value from input
        /// </summary>
        [WritableValue]
        [PropertyClassification(1, "Output only", new string[] { "Output Data" })]
        public virtual bool OutputOnly
        {
            get { return outputOnly; }
            set
            {
                // When ChangeProperty returns false the setter stops here, so the cascade runs
                // only after a real assignment. Clearing OutputOnly also clears StaticDefaultItem,
                // which is the reverse of StaticDefaultItem forcing OutputOnly on.
                if (this.ChangeProperty<bool>(ref outputOnly, value, "OutputOnly", "InputData") == false)
                    return;
                if (outputOnly == false)
                {
                    StaticDefaultItem = false;
                }
            }
        }


        /// <summary>
        /// What field from Type object is used to get text
        ///  to display in select box
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("ShowDisplayMember", false)]
        [PropertyClassification(1, "Display Field", new string[] { "Input Data" })]
        [PropertyHiddenByValue("StaticListItems", true)]
        [SelectStringEditor("Fields", SelectStringEditorType.instanceMethodReturningStringArray)]
        public virtual string DisplayField
        {
            // The stored field is kept while hidden, but the getter returns an empty string
            // whenever ShowDisplayMember is false or the items are static. For example, a native
            // int type gives "".
            get { return ShowDisplayMember && !StaticListItems ? displayField : string.Empty; }
            set { this.ChangeProperty<string>(ref displayField, value, "DisplayField"); }
        }


        [WritableValue]
        [PropertyHidden]
        public string[] Fields
        {
            get { return fields; }
            set
            {
                // Notifies DisplayField, whose editor lists these Fields, and HideStaticListItems,
                // which is derived from them.
                this.ChangeProperty<string[]>(ref fields, value, "Fields", "DisplayField", "HideStaticListItems");
            }
        }


        /// <summary>
        /// Name of data object on input containing list items
        /// </summary>
        [PropertyHiddenByValue("StaticListItems", true)]
        [PropertyClassification(0, "List Items Data Name", new string[] { "Input Data" })]
        [WritableValue]
        public virtual string InputDataName
        {
            get { return inputDataName; }
            set { this.ChangeProperty<string>(ref inputDataName, value, "InputDataName", "InputData"); }
        }


        /// <summary>
        /// True if Initial (selected) value  is static (hardCoded into stepview)
        /// </summary>
        [PropertyHiddenByValue("StaticListItems", true, false)]
        [PropertyClassification(4, "Static Default Item(s)", new string[] { "Input Data" })]
        [WritableValue]
        public virtual bool StaticDefaultItem
        {
            get 
            {
                // Reads false whenever StaticListItems is false, whatever the stored flag holds.
                return StaticListItems && staticDefaultItem;
            }
            set
            {
                if (this.ChangeProperty<bool>(ref staticDefaultItem, value, "StaticDefaultItem", "ShowSelectedItem", "InputData") == false)
                    return;
                if (staticDefaultItem == true)
                {
                    // A hard-coded default forces the component to be output only.
                    OutputOnly = true;
                }
            }
        }

        [WritableValue]
        [PropertyClassification(3, "List Items", new string[] { "Input Data" })]
        [PropertyHiddenByValue("StaticListItems", true, false)]
        public virtual string[] Items
        {
            get { return items ?? new string[0]; }
            set
            {
                // A null array becomes an empty one, and each entry is turned from null to "" and
                // trimmed. For example, [" a ", null] is stored as ["a", ""]. The getter never
                // returns null either.
                this.ChangeProperty<string[]>(ref items, (value ?? new string[0]).Select(x => (x??string.Empty).Trim()).ToArray(), "Items");
            }
        }


        [PropertyHidden]
        public bool ShowSelectedItem
        {
            get { return StaticDefaultItem && StaticListItems; }
        }


        /// <summary>
        /// Value of static Initial (selected) value 
        /// Hard coded into stepview
        /// </summary>
        [PropertyClassification(5, "Default Item", new string[] { "Input Data" })]
        [WritableValue]
        [PropertyHiddenByValue("IsSingleSelect", true, false)]
        [PropertyHiddenByValue("StaticDefaultItem", true, false)]
        [SelectStringEditor("Items", SelectStringEditorType.instanceMethodReturningStringArray)]
        public string SelectedItem
        {
            get { return selectedItem ?? string.Empty; }
            set { this.ChangeProperty<string>(ref selectedItem, value ?? string.Empty, "SelectedItem"); }
        }

        [PropertyHidden]
        public bool IsSingleSelect
        {
            // Controls which default editor is visible, SelectedItem when true and SelectedItems
            // otherwise, by way of the virtual GetOutputType.
            get { return GetOutputType() == OutputSelectionType.SingleSelect; }
        }


        [PropertyClassification(5, "Default Item", new string[] { "Input Data" })]
        [PropertyHiddenByValue("IsSingleSelect", true)]
        [PropertyHiddenByValue("StaticDefaultItem", true, false)]
        [WritableValue]
        [StringList("Items")]
        public string[] SelectedItems
        {
            get { return selectedItems ?? new string[0]; }
            set { this.ChangeProperty<string[]>(ref selectedItems, value ?? new string[0], "SelectedItems"); }
        }
        #endregion


        #region ListBase

        #region Display field

        [PropertyHidden]
        public bool HideStaticListItems
        {
            // True once Fields has at least one entry; the hiding attribute on StaticListItems
            // reads it.
            get { return Fields != null && Fields.Length > 0 ; }
        }
        [PropertyHidden]
        public virtual bool ShowDisplayMember
        {
            get
            {
                // Static items are plain strings, so there is no member to pick.
                if (StaticListItems)
                    return false;

                DecisionsNativeType nativeType = Type as DecisionsNativeType;
                // Only native types with both names set are resolved. Value types and string
                // return false, so an int type gives false. Every other type, including one whose
                // resolution throws, returns true.
                if (nativeType != null &&
                    string.IsNullOrEmpty(nativeType.SilverlightAssemblyQualifiedName) == false &&
                    string.IsNullOrEmpty(nativeType.FullName) == false)
                {
                    try
                    {
                        System.Type systemType = nativeType.ToNativeType();
                        if (systemType.IsValueType || systemType == typeof(string))
                            return false;
                    }
                    catch
                    {
                        return true;
                    }
                }
                return true;
            }
        }


        #endregion

        [PropertyClassification(1, "Selected Item(s) Data Name", new string[] { "Output Data" })]
        [EmptyStringRule("You must fill in the data name.", BreakLevel.Fatal)]
        public string SelectedItemDataName
        {
            get { return selectedItemDataName; }
            // Also notifies InputData and OutcomeScenarios. The EmptyStringRule flags an empty
            // name as a fatal validation break.
            set { this.ChangeProperty<string>(ref selectedItemDataName, value, "SelectedItemDataName", "InputData", "OutcomeScenarios"); }
        }

        #endregion

        #region OutcomePath

        string[] paths;
        string[] outcomePaths;

        [PropertyHidden]
        public string[] Paths
        {
            // Readers never get null. The setter stores the array as given and notifies without an
            // equality check.
            get { return paths ?? new string[] { }; }
            set { paths = value; OnPropertyChanged("Paths"); }
        }


        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                // FillOutcomePaths runs before every read; here it has no body, so the result is
                // whatever outcomePaths holds.
                FillOutcomePaths();
                return outcomePaths;
            }
            // Assignments are discarded.
            set { }
        }


        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public virtual string[] RequiredOnOutputs
        {
            get { return requiredOnOutputs; }
            set
            {
                // Equal arrays return here. This skips redundant notifications and also ends the
                // back-and-forth calls between this setter and OptionalOnOutputs.
                if (ArrayUtilities.AreEqual<string>(requiredOnOutputs, value))
                    return;
                requiredOnOutputs = value;
                OnPropertyChanged("RequiredOnOutputs");

                // Any path that was just made required is dropped from the optional list. For
                // example, required [A,B] with optional [B,C] leaves [C]. The counts differ, so
                // OptionalOnOutputs is set to [C]; its own pass finds nothing in [A,B] to drop, so
                // it stops there.
                List<string> notInReqOutputs = new List<string>(optionalOnOutputs ?? new string[] { });

                foreach (var cp in requiredOnOutputs ?? new string[] { })
                {
                    if (notInReqOutputs.Contains(cp))
                        notInReqOutputs.Remove(cp);
                }
                // A changed count shows that something was removed, so the other setter is called
                // only when needed.
                if ((optionalOnOutputs ?? new string[] { }).Length != notInReqOutputs.Count)
                    OptionalOnOutputs = notInReqOutputs.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }
        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public virtual string[] OptionalOnOutputs
        {
            get { return optionalOnOutputs; }
            set
            {
                // This mirrors RequiredOnOutputs: when the arrays are equal it returns early, and
                // otherwise newly optional paths are removed from the required list.
                if (ArrayUtilities.AreEqual<string>(optionalOnOutputs, value))
                    return;
                optionalOnOutputs = value;
                OnPropertyChanged("OptionalOnOutputs");
                OnPropertyChanged("UseAdditionalOutputProperties");

                List<string> notInReqOutputs = new List<string>(requiredOnOutputs ?? new string[] { });

                foreach (var cp in optionalOnOutputs ?? new string[] { })
                {
                    if (notInReqOutputs.Contains(cp))
                        notInReqOutputs.Remove(cp);
                }
                if ((requiredOnOutputs ?? new string[] { }).Length != notInReqOutputs.Count)
                    RequiredOnOutputs = notInReqOutputs.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Output Data" })]
        public virtual string[] NotUsedOnOutputs
        {
            get
            {
                // A path counts as used if it is in either list, and the result keeps the order of
                // OutcomePaths. For example, paths [A,B,C] with required [A] and optional [C] give
                // [B].
                string[] usedPaths = (optionalOnOutputs ?? new string[] { }).Concat(requiredOnOutputs ?? new string[] { }).ToArray();

                return
                    (OutcomePaths ?? new string[] { })
                    .Where(p => usedPaths.Contains(p) == false)
                    .ToArray();
            }
            set
            {
                // Marking paths as not used removes them from both lists. Each list is reassigned,
                // through its setter and its cascade, only when something was removed from it, and
                // paths found in neither list are ignored.
                List<string> cps = new List<string>(requiredOnOutputs ?? new string[] { });
                List<string> cOps = new List<string>(optionalOnOutputs ?? new string[] { });
                foreach (var p in value ?? new string[] { })
                {
                    if (cps.Contains(p)) cps.Remove(p);
                    if (cOps.Contains(p)) cOps.Remove(p);
                }
                if ((requiredOnOutputs ?? new string[] { }).Length != cps.Count)
                    RequiredOnOutputs = cps.ToArray();
                if ((optionalOnOutputs ?? new string[] { }).Length != cOps.Count)
                    OptionalOnOutputs = cOps.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        #endregion

        #region Custom Validation Rules

        [PropertyHidden]
        public virtual bool SupportsValidationRules
        {
            get { return false; }
        }

        [StringList("AllRules")]
        [PropertyHiddenByValue("SupportsValidationRules", false)]
        [PropertyHiddenByValue("FormHasRules", false)]
        [PropertyClassification(8, "Run Rules On Change", new string[] { "Data" })]
        [WritableValue]
        public string[] RunCustomRulesOnValueChange
        {
            // Returns an empty array while SupportsValidationRules is false, as it is in this
            // class.
            get { return SupportsValidationRules ? validationRules : new string[0]; }
            set
            {
                validationRules = value;
                OnPropertyChanged("RunCustomRulesOnValueChange");
            }
        }
        #endregion


        #region List Items

        /// <summary>
        /// Called on every read of OutcomePaths; it has no body here.
        /// </summary>
        public void FillOutcomePaths()
        {
            // NOOP
        }

        /// <summary>
        /// Defaults to single select. Overriding it changes IsSingleSelect and therefore which
        /// default-item editor is shown.
        /// </summary>
        public virtual OutputSelectionType GetOutputType()
        {
            return OutputSelectionType.SingleSelect;
        }

        #endregion
    }
}
