/*
 * Holds the shared design-time settings and data contract for list components: whether items come
 * from a static string list or from named input data of a chosen Type, and under which outcome
 * paths the selection is emitted. Property setters keep related settings consistent:
 * StaticListItems, StaticDefaultItem and OutputOnly switch one another, and the required and
 * optional outcome lists are kept disjoint, with NotUsedOnOutputs derived from OutcomePaths.
 * InputData and OutcomeScenarios turn the settings into DataDescription lists. ProduceData
 * packages the selection, taken from the overridable GetValue, under SelectedItemDataName. Read
 * and Save persist the outcome lists, Type and SelectedItemDataName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Flow.Mapping;
using System.Collections;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Controls.DataProviders;
using Decisions.Silverlight.UI.Controls.DataProviders.Browse_Panel_Data_Provider;
using TorveNor.Design.Project;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities.UI;
using System.Windows;
using TorveNor;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.DataEditors.Grid.Columns;
using TorveNor.ServiceLayer;
using Decisions.Browse.Interfaces;
using Decisions.Browse;
using Decisions.Silverlight.UI.Controls.DataProviders.Tree_Data_Provider;
using System.Windows.Documents;
using TorveNor.Utilities.Data;
using Decisions.Silverlight.UI.Controls.Adapters.Data_Objects;
using Decisions.Silverlight.DataEditors.Grid.Configuration;
using Decisions.Silverlight.DataEditors.Grid.Configuration.Columns;
using Decisions.Silverlight.DataEditors.Grid.Columns.CustomColumns;
using TorveNor.Design.ProjectStorage;
using TorveNor.Design.ComponentModel;
using System.Windows.Markup;
using Decisions.Silverlight.DataEditors.Grid.Configuration.Properties;
using Decisions.Silverlight.UI.Core.Templates;
using Decisions.Silverlight.UI.Forms.RichTextEditor;
using Decisions.Silverlight.UI.Controls.DynamicCanvas.Serialization;
using Decisions.Silverlight.UI.Controls.DynamicCanvas;
using TorveNor.Design;
using TorveNor.Design.FormsEngine;
using TorveNor.Utilities.UI.Data;
using Decisions.Silverlight.UI.Forms.Serialization.Panels;
using TorveNor.Design.Form.Validation;
using TorveNor.Design.Form.Validation.ClientRules;
using TorveNor.Utilities.validation.Rules;
using Decisions.Silverlight.UI.Core.Style;
using TorveNor.Utilities.Editors;
using TorveNor.Utilities.UI.Design.Configuration;
using TorveNor.Utilities;
using TorveNor.Design.Common;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Design.ExpressionLanguage;
using Decisions.StringTemplates;
using Decisions.Browse.Serialization;

namespace Welnotec.Components
{
    /// <summary>
    /// Abstract base for list components that consume form data (the item list and a default
    /// selection) and produce it (the selection under chosen outcome paths). Its defaults are
    /// single-select output, an empty GetValue, no validation issues and a SelectionChanged event,
    /// so subclasses override GetValue and GetOutputType to supply real selections.
    /// </summary>
    [Writable]
    public abstract class ListBase<T> : ContentBase<T>,
        ISilverFormDataProducer,
        ISilverFormDataConsumer,
        IRuntimeValidationProvider, IRuntimeValidationRulesProvider, ISilverFormEventsProvider,
        IFormComponent
    {
        /// <summary>
        /// Backing fields for the properties below; Read and Save in this class handle only type,
        /// requiredOnOutputs, optionalOnOutputs and selectedItemDataName.
        /// </summary>
        private bool staticListItems;
        private DecisionsType type;
        private bool outputOnly;
        private string displayField;
        private string[] fields;
        private string inputDataName;
        private bool staticDefaultItem;
        private string[] items;
        private string selectedItem;
        private string[] selectedItems;
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;
        private string[] validationRules;
        private string selectedItemDataName;

        #region Serialization

        /// <summary>
        /// Runs the base reader first, then loads the outcome lists and Type straight into their
        /// fields. The setters' required/optional reconciliation and their change notices therefore
        /// do not run while loading.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            this.type = stream.GetValue<DecisionsType>("Type");
            // SelectedItemDataName is read only when its key is present, leaving the current value
            // otherwise, and unlike the fields above it goes through its setter.
            if (stream.ContainsValue("SelectedItemDataName")) this.SelectedItemDataName = stream.GetValue<string>("SelectedItemDataName");
        }

        /// <summary>
        /// Writes under the same key names Read expects, so renaming a key on only one side breaks
        /// round-tripping; SelectedItemDataName is written unconditionally.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
            stream.Add("Type", this.Type);
            stream.Add("SelectedItemDataName", this.SelectedItemDataName);

        }

        #endregion

        /// <summary>
        /// Gets or sets whether to have static list items or to have list of items based on input data
        /// </summary>
        [WritableValue]
        [PropertyClassification(2, "Static List Items", new string[] { "Input Data" })]
        [PropertyHiddenByValue("HideStaticListItems", true)]
        public virtual bool StaticListItems
        {
            get { return staticListItems; }
            set
            {
                staticListItems = value;

                // Turning static items off clears Items (stored as an empty array) and
                // StaticDefaultItem. Because staticListItems is already false here, the
                // StaticDefaultItem setter skips its branch that resets OutputOnly, so OutputOnly
                // keeps its value.
                if (!staticListItems)
                {
                    this.Items = null;
                    this.StaticDefaultItem = false;
                }


                // ShowSelectedItem and InputData both read StaticListItems, so they are announced
                // together with it.
                OnPropertyChanged("StaticListItems");
                OnPropertyChanged("ShowSelectedItem");
                OnPropertyChanged("InputData");
            }
        }

        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        [WritableValue]
        [PropertyClassification(0, "Type", new string[] { "Input Data" })]
        [DecisionsTypePickerEditor]
        public DecisionsType Type
        {
            get { return type; }
            // InputData and OutcomeScenarios are both built from Type, so their names go to
            // ChangeProperty alongside Type.
            set { this.ChangeProperty(ref this.type, value, "Type", "InputData", "OutcomeScenarios"); }
        }

        /// <summary>
        /// Gets or sets whether the data configured is for output only.
        /// </summary>
        [PropertyClassification(1, "Output only", new string[] { "Output Data" })]
        [WritableValue]
        public virtual bool OutputOnly
        {
            get { return outputOnly; }
            set
            {
                // With static list items, OutputOnly and StaticDefaultItem move together. Setting
                // OutputOnly true turns StaticDefaultItem on, and setting it false turns it off
                // only when ChangeProperty returns true for this call. Without static items
                // neither branch runs.
                if (this.ChangeProperty(ref this.outputOnly, value, "OutputOnly", "InputData") &&
                    !value && this.StaticListItems)
                {
                    this.StaticDefaultItem = false;
                }
                else if (value && this.StaticListItems)
                {
                    this.StaticDefaultItem = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the field that the component will display.
        /// </summary>
        [SelectStringEditor("Fields")]
        [PropertyClassification(1, "Display Field", new string[] { "Input Data" })]
        [WritableValue]
        [PropertyHiddenByValue("ShowDisplayMember", false)]
        [PropertyHiddenByValue("StaticListItems", true)]
        public virtual string DisplayField
        {
            // Returns empty whenever ShowDisplayMember is false, so EvaluateDataSource then shows
            // each item as itself; the stored displayField is kept and returns once
            // ShowDisplayMember is true again.
            get { return this.ShowDisplayMember && !this.StaticListItems ? this.displayField : string.Empty; }
            set { this.ChangeProperty(ref this.displayField, value, "DisplayField"); }
        }

        /// <summary>
        /// Gets or sets the name of the input data.
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("StaticListItems", true)]
        [PropertyClassification(0, "List Items Data Name", new string[] { "Input Data" })]
        public virtual string InputDataName
        {
            get { return this.inputDataName; }
            set { this.ChangeProperty(ref this.inputDataName, value, "InputDataName", "InputData"); }
        }

        /// <summary>
        /// Gets or sets whether the component should have a static value as the default/selected item
        /// </summary>
        [PropertyHiddenByValue("StaticListItems", true, IgnoreCase = false)]
        [PropertyClassification(4, "Static Default Item(s)", new string[] { "Input Data" })]
        [WritableValue]
        public virtual bool StaticDefaultItem
        {
            // Reads false whenever StaticListItems is off, regardless of the stored flag.
            get { return StaticListItems && this.staticDefaultItem; }
            set
            {
                bool itemChanged = this.ChangeProperty(ref this.staticDefaultItem, value, "StaticDefaultItem", "ShowSelectedItem",
                      "InputData");

                // Mirrors the OutputOnly setter: switching the default item on forces OutputOnly
                // true, and switching it off while static items are used forces OutputOnly false.
                // Setting true calls OutputOnly = true, whose static-items branch sets
                // StaticDefaultItem = true again.
                if (itemChanged && value)
                {
                    this.OutputOnly = true;
                }
                else if (!value && this.StaticListItems)
                {
                    this.OutputOnly = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a delimited array of string values to be used in the ListComponent as options when this.StaticListItems is set to true
        /// </summary>         
        [WritableValue]
        [PropertyClassification(3, "List Items", new string[] { "Input Data" })]
        [PropertyHiddenByValue("StaticListItems", true, IgnoreCase = false)]
        public virtual string[] Items
        {
            get { return this.items ?? new string[0]; }
            // Null becomes an empty array, and each entry is trimmed, with null entries becoming
            // empty strings; for example { " a ", null } is stored as { "a", "" }.
            set { this.ChangeProperty(ref this.items, (value ?? new string[0]).Select(x => (x ?? string.Empty).Trim()).ToArray(), "Items"); }
        }

        /// <summary>
        /// Gets whether to show the select item.
        /// </summary>
        /// <value>
        /// true - show the select default item ; false - do not show the select default item
        /// </value>
        [PropertyHidden]
        public bool ShowSelectedItem
        {
            get { return StaticDefaultItem && StaticListItems; }
        }

        /// <summary>
        /// Gets or sets the default item selected.
        /// </summary>
        [PropertyHiddenByValue("IsSingleSelect", true, IgnoreCase = false)]
        [WritableValue]
        [PropertyClassification(5, "Default Item", new string[] { "Input Data" })]
        [PropertyHiddenByValue("StaticDefaultItem", true, IgnoreCase = false)]
        [SelectStringEditor("Items")]
        public string SelectedItem
        {
            // Null is normalised to an empty string on both read and write.
            get { return this.selectedItem ?? string.Empty; }
            set { ChangeProperty(ref this.selectedItem, value ?? string.Empty, "SelectedItem"); }
        }

        /// <summary>
        /// Follows GetOutputType. It decides whether SelectedItem or SelectedItems is offered and
        /// flips the third argument of the DataDescriptions built in OutcomeScenarios and
        /// InputData.
        /// </summary>
        [PropertyHidden]
        public bool IsSingleSelect { get { return this.GetOutputType() == OutputSelectionType.SingleSelect; } }

        /// <summary>
        /// Gets or sets the default selected items.
        /// </summary>
        [WritableValue]
        [PropertyClassification(5, "Default Item", new string[] { "Input Data" })]
        [PropertyHiddenByValue("IsSingleSelect", true)]
        [PropertyHiddenByValue("StaticDefaultItem", true, IgnoreCase = false)]
        [StringList("Items")]
        public string[] SelectedItems
        {
            // Null is stored and returned as an empty array; unlike Items, entries are not
            // trimmed.
            get { return this.selectedItems ?? new string[] { }; }
            set { this.ChangeProperty(ref this.selectedItems, value ?? new string[] { }, "SelectedItems"); }
        }

        /// <summary>
        /// True once Fields holds at least one name; StaticListItems names this property in its
        /// PropertyHiddenByValue attribute.
        /// </summary>
        [PropertyHidden]
        public bool HideStaticListItems { get { return this.Fields != null && this.Fields.Length > 0; } }

        [PropertyHidden()]
        public virtual bool ShowDisplayMember
        {
            get
            {
                // Static items are plain strings, so there is no member to pick a display field
                // from.
                if (this.StaticListItems)
                {
                    return false;
                }

                DecisionsNativeType decisionsNativeType = Type as DecisionsNativeType;

                if (decisionsNativeType != null)
                {
                    // Only a native type with both names set is resolved. A value type or string
                    // is shown as itself, so the display member is hidden, while a resolution
                    // failure shows it. Any other type also shows it.
                    if (!string.IsNullOrEmpty(decisionsNativeType.SilverlightAssemblyQualifiedName) && !string.IsNullOrEmpty(decisionsNativeType.FullName))
                    {
                        Type type;

                        try
                        {
                            type = decisionsNativeType.ToNativeType();

                            if (type.IsValueType || type == typeof(string))
                            {
                                return false;
                            }
                        }
                        catch
                        {
                            return true;
                        }
                    }
                }

                return true;
            }
        }


        /// <summary>
        /// Changing Fields also affects DisplayField and HideStaticListItems, so their names go to
        /// ChangeProperty too.
        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public string[] Fields { get { return this.fields; } set { ChangeProperty(ref this.fields, value, "Fields", "DisplayField", "HideStaticListItems"); } }

        /// <summary>
        /// Keys the selection in ProduceData and names the DataDescriptions in OutcomeScenarios and
        /// InputData. Those two leave the selection out when this is null, empty or whitespace,
        /// while ProduceData skips it only when null or empty.
        /// </summary>
        [EmptyStringRule("You must fill in the data name.", TorveNor.BreakLevel.Facilitator)]
        [PropertyClassification(1, "Selected Item(s) Data Name", new string[] { "Output Data" })]
        public string SelectedItemDataName
        {
            get { return this.selectedItemDataName; }
            set { this.ChangeProperty(ref this.selectedItemDataName, value, "SelectedItemDataName", "InputData", "OutcomeScenarios"); }
        }

        /// <summary>
        /// The getter never returns null; the setter stores the value without an equality check and
        /// always raises a change notice.
        /// </summary>
        [PropertyHidden]
        public string[] Paths { get { return this.paths ?? new string[] { }; } set { paths = value; OnPropertyChanged("Paths"); } }

        private string[] paths;
        private string[] outcomePaths;

        [PropertyHidden]
        public string[] OutcomePaths
        {
            // NotUsedOnOutputs and the outcome-list editors read this. The getter calls
            // FillOutcomePaths before returning the outcomePaths field, and assigning the property
            // leaves the field unchanged.
            get
            {
                this.FillOutcomePaths();
                return outcomePaths;
            }
            set
            {

            }
        }

        public void FillOutcomePaths()
        {

        }

        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Output Data" })]
        public virtual string[] RequiredOnOutputs
        {
            get { return this.requiredOnOutputs; }
            set
            {
                // Keeps required and optional disjoint: any path just made required is removed
                // from the optional list, which is reassigned only if its count changed. Example:
                // required { A }, optional { B, C }; setting required { A, B } gives optional { C
                // }. The OptionalOnOutputs setter then finds no overlap with { A, B } and does not
                // call back.
                if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value)) return;
                this.requiredOnOutputs = value;

                OnPropertyChanged("RequiredOnOutputs");
                List<string> toRequired = new List<string>(this.optionalOnOutputs ?? new string[] { });
                string s;

                foreach (string path in this.requiredOnOutputs ?? new string[] { })
                {
                    s = path;
                    if (toRequired.Contains(s)) toRequired.Remove(s);
                }
                if (!((this.optionalOnOutputs ?? new string[] { }).Length == toRequired.Count)) this.OptionalOnOutputs = toRequired.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public virtual string[] OptionalOnOutputs
        {
            get { return this.optionalOnOutputs; }
            set
            {
                // Same reconciliation in the other direction: newly optional paths leave the
                // required list, and RequiredOnOutputs is reassigned only when its count changes.
                if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value)) return;
                this.optionalOnOutputs = value;

                OnPropertyChanged("OptionalOnOutputs");
                OnPropertyChanged("UseAdditionalOutputProperties");
                List<string> toRequired = new List<string>(this.requiredOnOutputs ?? new string[] { });
                string s;

                foreach (string path in this.optionalOnOutputs ?? new string[] { })
                {
                    s = path;
                    if (toRequired.Contains(s)) toRequired.Remove(s);
                }
                if (!((this.requiredOnOutputs ?? new string[] { }).Length == toRequired.Count)) this.RequiredOnOutputs = toRequired.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public virtual string[] NotUsedOnOutputs
        {
            get
            {
                // Every outcome path in neither list; for example OutcomePaths { A, B, C },
                // required { A }, optional { B } gives { C }.
                string[] usedPaths = (this.optionalOnOutputs ?? new string[] { }).Concat(this.requiredOnOutputs ?? new string[] { }).ToArray();
                return (OutcomePaths ?? new string[] { }).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Paths assigned here are removed from both lists; unnamed paths stay where they
                // were, and each list's setter runs only when its count changes.
                List<string> required = new List<string>(this.requiredOnOutputs ?? new string[] { });
                List<string> optional = new List<string>(this.optionalOnOutputs ?? new string[] { });
                foreach (string path in value ?? new string[] { })
                {
                    if (required.Contains(path)) required.Remove(path);
                    if (optional.Contains(path)) optional.Remove(path);
                }
                if (!((this.requiredOnOutputs ?? new string[] { }).Length == required.Count)) this.RequiredOnOutputs = required.ToArray();
                if (!((this.optionalOnOutputs ?? new string[] { }).Length == optional.Count)) this.OptionalOnOutputs = optional.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyHidden]
        public virtual bool SupportsValidationRules { get { return false; } }

        [WritableValue]
        [PropertyHiddenByValue("SupportsValidationRules", false)]
        [PropertyHiddenByValue("FormHasRules", false)]
        [PropertyClassification(8, "Run Rules On Change", new string[] { "List Data" })]
        [StringList("AllRules")]
        public string[] RunCustomRulesOnValueChange
        {
            // Reads as empty unless SupportsValidationRules, which this class answers false. The
            // setter stores the value either way, so a subclass returning true exposes what was
            // set.
            get { return SupportsValidationRules ? validationRules : new string[] { }; }
            set
            {
                validationRules = value;
                OnPropertyChanged("RunCustomRulesOnValueChange");
            }
        }

        #region ISilverFormEventsProvider items

        public virtual SilverFormEvent[] ProvidedEvents
        {
            get
            {
                // A new array on each call, holding only SelectionChanged.
                return new SilverFormEvent[] { SilverFormEvents.SelectionChanged };
            }
        }

        #endregion

        #region IDataProducer items

        /// <summary>
        /// Base output is single select; IsSingleSelect and every multi-select branch in
        /// ProduceData, OutcomeScenarios and InputData follow this override.
        /// </summary>
        public virtual OutputSelectionType GetOutputType()
        {
            return OutputSelectionType.SingleSelect;
        }

        public virtual OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                // No scenarios without a Type and a non-blank SelectedItemDataName.
                if (this.Type == null || string.IsNullOrWhiteSpace(this.SelectedItemDataName))
                    return new OutcomeScenarioData[] { };

                // The HashSet merges required and optional paths, so a path listed twice yields
                // one scenario. Each carries one DataDescription of Type named
                // SelectedItemDataName; the third argument is true for multi-select and the fourth
                // true when the path is not required. Example, single select with required { A }
                // and optional { B }: A gets (false, false) and B gets (false, true).
                HashSet<string> names = new HashSet<string>((this.RequiredOnOutputs ?? new string[] { }).Concat
                    (this.OptionalOnOutputs ?? new string[] { }));
                return names.Select(path => new OutcomeScenarioData(path,
                        new DataDescription[]{
                            new DataDescription(this.Type, this.SelectedItemDataName, !this.IsSingleSelect, 
                                !(this.RequiredOnOutputs ?? new string[] { }).Contains(path), 
                                false) }))
                        .ToArray();
            }
        }

        /// <summary>
        /// Produces the specified data that's assigned to an outcome.
        /// </summary>
        /// <param name="outcomePath">The outcome path to evaluate.</param>
        /// <returns>The output value</returns>
        public virtual Dictionary<string, object> ProduceData(string outcomePath)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            HashSet<string> names = new HashSet<string>((this.RequiredOnOutputs ?? new string[] { }).Concat
                    (this.OptionalOnOutputs ?? new string[] { }));

            // Only paths listed as required or optional produce data; any other outcome path gets
            // an empty dictionary.
            if (!names.Contains(outcomePath))
                return data;

            if (!string.IsNullOrEmpty(this.SelectedItemDataName))
            {
                // A null result from GetValue is treated as no values.
                Tuple<string, object>[] nameValues = this.GetValue() ?? new Tuple<string, object>[] { };
                // Single select stores only the first value's Item2, or null when there are none;
                // the display text in Item1 is dropped.
                if (this.IsSingleSelect)
                    data.Add(SelectedItemDataName, nameValues != null && nameValues.Length > 0 ? nameValues[0].Item2 : null);
                else
                {
                    // Null tuples are skipped. The array's element type is the most derived type
                    // shared by all non-null values, or object when none fits.
                    var values = (nameValues ?? new Tuple<string, object>[] { }).Where(s => s != null).Select(s => s.Item2).ToArray();
                    if (values != null && values.Length > 0)
                    {
                        // Examples: { "a", "b" } gives string[]. { "a", 5 } starts at String,
                        // fails on 5, climbs to Object and gives object[]. { 1, null } starts at
                        // Int32, and because a value-type array cannot hold null, the next line
                        // switches it to object[].
                        Type realType = values.Where(v => v != null).Select(v => v.GetType()).FirstOrDefault() ?? typeof(object);
                        while (values.Any(v => v != null && !realType.IsInstanceOfType(v))) realType = realType.BaseType ?? typeof(object);
                        if (realType.IsValueType && values.Contains(null)) realType = typeof(object);
                        // Array.Copy can fill the array because every non-null value is an
                        // instance of realType, and nulls remain only when realType is a reference
                        // type.
                        Array newArr = System.Array.CreateInstance(realType, values.Length);
                        Array.Copy(values, newArr, values.Length);
                        data.Add(SelectedItemDataName, newArr);
                    }
                    else
                    {
                        // With no values, the element type comes from the configuration: object
                        // when Type is null, the native type when Type is native, DynamicObject
                        // otherwise. The result is a zero-length array rather than null.
                        Type realType = (Type == null ? typeof(object) : Type is DecisionsNativeType ? ((DecisionsNativeType)Type).ToNativeType() : typeof(DynamicObject));
                        data.Add(SelectedItemDataName, System.Array.CreateInstance(realType, 0));
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// The base returns no values, so unless overridden, ProduceData yields null for single
        /// select and an empty typed array for multi-select. Tuples pair display text with a value,
        /// as EvaluateDataSource builds them.
        /// </summary>
        public virtual Tuple<string, object>[] GetValue()
        {
            return new Tuple<string, object>[] { };
        }

        #endregion

        #region IDataConsumer items

        /// <summary>
        /// Incoming data is ignored unless a subclass overrides this.
        /// </summary>
        public virtual void ConsumeData(IDictionary<string, object> data)
        { }

        public virtual DataDescription[] InputData
        {
            get
            {
                List<DataDescription> datas = new List<DataDescription>();
                // Static items are strings, so a set Type is replaced with a string native type.
                // The assignment goes through the Type setter on every read of this property while
                // static items are on.
                if (this.StaticListItems && this.Type != null)
                    Type = new DecisionsNativeType(typeof(string));
                // The item list is an input only when items are not static and Type and
                // InputDataName are set.
                if (!this.StaticListItems && this.Type != null && !string.IsNullOrWhiteSpace(this.InputDataName))
                    datas.Add(new DataDescription(this.Type, this.InputDataName, true, false, true));
                // The selection is also an input unless a static default is used, OutputOnly is
                // set, or Type or the name is missing.
                if (!this.StaticDefaultItem && this.Type != null && !string.IsNullOrWhiteSpace(this.SelectedItemDataName) && !this.OutputOnly)
                {
                    datas.Add(new DataDescription(this.Type, this.SelectedItemDataName, !IsSingleSelect, false, true));
                }
                return datas.ToArray();
            }
        }

        #endregion

        #region IRuntimeValidationProvider members

        /// <summary>
        /// Base reports no issues.
        /// </summary>
        public virtual ValidationIssue[] GetRuntimeValidationIssues()
        {
            return new ValidationIssue[0];
        }

        #endregion

        /// <summary>
        /// Evaluates the data source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The display text and value of each item.</returns>
        protected Tuple<string, object>[] EvaluateDataSource(System.Collections.IEnumerable source)
        {
            List<Tuple<string, object>> items = new List<Tuple<string, object>>();
            // A null source yields an empty array.
            if (source != null)
            {
                string displayText;

                foreach (object item in source)
                {
                    // Without a display field, the item itself is formatted; otherwise the value
                    // DataUtilities.GetValue reads for DisplayField is formatted, and
                    // string.Format turns null into an empty string. Example: with DisplayField
                    // empty, item 42 becomes ("42", 42).
                    displayText = string.Format("{0}", string.IsNullOrWhiteSpace(this.DisplayField) ?
                        item : DataUtilities.GetValue(item, this.DisplayField, false, true));

                    items.Add(new Tuple<string, object>(displayText, item));
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Does nothing in the base class.
        /// </summary>
        public virtual void PerformFlowSearch(string text, Dictionary<string, object> CurrentFormData,
            Dictionary<string, object> FormData)
        { }
    }
}
