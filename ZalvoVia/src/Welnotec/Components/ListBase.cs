/*
 * Implements an abstract list form component that shows a list of items in a ListBoxControl and
 * passes the selected items on to outcome paths. Designer properties choose whether the items come
 * from the fixed Items array or from an input data name, whether selection is single or multi, and
 * which outcome paths require or allow the selection. At runtime ConsumeData builds display/value
 * tuples with EvaluateDataSource and loads them through SetItemsSource. It then applies a
 * selection with SetSelectedItems, taken from the static defaults or from incoming data. GetValue
 * reads the selection back from ValueObject and ControlData, and ProduceData returns it under
 * SelectedItemDataName for an outcome path. Read and Save persist the outcome path lists, Type and
 * SelectedItemDataName.
 */
namespace Welnotec.Components
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Linq;

   using TorveNor;
   using TorveNor.Design.ConfigurationStorage;
   using TorveNor.Design.ConfigurationStorage.Attributes;
   using TorveNor.Design.Flow.Mapping;
   using TorveNor.Design.Properties;
   using TorveNor.Design.Properties.Attributes;
   using TorveNor.Utilities;
   using TorveNor.Utilities.Data;
   using TorveNor.Utilities.validation.Rules;

   using Decisions.Silverlight.UI.Core.FormDesignerModel;
   using Decisions.Silverlight.UI.Forms;
   using Decisions.Silverlight.UI.Properties.Attributes;

   /// <summary>
   /// Base for list-style components whose output mode comes from GetOutputType. RequiredOnOutputs
   /// and OptionalOnOutputs are kept disjoint by their setters, and several boolean options
   /// (StaticListItems, StaticDefaultItem, OutputOnly) change one another when set.
   /// </summary>
   [Writable]
   public abstract class ListBase<T> : ContentBase<T>, ISilverFormDataProducer, IDataProducer, ISilverFormDataConsumer, IDataConsumer, IRuntimeValidationProvider, IRuntimeValidationRulesProvider, ISilverFormEventsProvider, IFormComponent
   {
      /// <summary>
      /// This one control instance is shared by every runtime method. SetItemsSource replaces its
      /// rows, GetValue and SetSelectedItems change its selection, and ConsumeDataReturnValue and
      /// ControlData both point back to it or its rows.
      /// </summary>
      public ListBoxControl TypedContent = new ListBoxControl();
      /// <summary>
      /// ConsumeData reads this backing field directly, not through the property.
      /// </summary>
      private bool staticListItems;
      [PropertyClassification(0, "Type", new [] { "Input Data" })]
      [DecisionsTypePickerEditor]
      [WritableValue]
      public DecisionsType Type
      {
         get
         {
            return this.type;
         }

         set
         {
            // The names passed after the value are the derived properties InputData and
            // OutcomeScenarios, which are both built from Type.
            this.ChangeProperty(ref this.type, value, "Type", "InputData", "OutcomeScenarios");
         }
      }

      private DecisionsType type;

      [PropertyClassification(2, "Static List Items", new[] { "Input Data" })]
      [PropertyHiddenByValue("HideStaticListItems", true)]
      [WritableValue]
      public virtual bool StaticListItems
      {
         get
         {
            return this.staticListItems;
         }

         set
         {
            // The field is assigned before the dependent setters run. As a result, setting
            // StaticDefaultItem to false below already sees StaticListItems off and leaves
            // OutputOnly unchanged.
            this.staticListItems = value;

            if (!this.staticListItems)
            {
               // Passing null through the Items setter stores an empty array, so Items reads as
               // empty after static items are turned off.
               this.Items = null;
               this.StaticDefaultItem = false;
            }

            // ShowSelectedItem and InputData both depend on StaticListItems, so their
            // notifications are raised along with this one.
            this.OnPropertyChanged("StaticListItems");
            this.OnPropertyChanged("ShowSelectedItem");
            this.OnPropertyChanged("InputData");
         }
      }

      #region Output

      [PropertyClassification(1, "Output only", new[] { "Output Data" })]
      [WritableValue]
      public virtual bool OutputOnly
      {
         get
         {
            return this.outputOnly;
         }

         set
         {
            // While StaticListItems is on, this setter and the StaticDefaultItem setter call each
            // other, so the two flags move together. Turning OutputOnly off clears the default
            // only when the value actually changed.
            if (this.ChangeProperty(ref this.outputOnly, value, "OutputOnly", "InputData") && !value && this.StaticListItems)
            {
               this.StaticDefaultItem = false;
            }
            else if (value && this.StaticListItems)
            {
               this.StaticDefaultItem = true;
            }
         }
      }

      private bool outputOnly;

      #endregion

      #region Input

      [PropertyClassification(1, "Display Field", new[] { "Input Data" })]
      [SelectStringEditor("Fields")]
      [PropertyHiddenByValue("ShowDisplayMember", false, true)]
      [PropertyHiddenByValue("StaticListItems", true, true)]
      [WritableValue]
      public virtual string DisplayField
      {
         get
         {
            // A stored field name is kept but ignored whenever the type has no members to display
            // or the list is static. EvaluateDataSource then falls back to each item's ToString
            // text.
            return this.ShowDisplayMember && !this.StaticListItems ? this.displayField : string.Empty;
         }

         set
         {
            this.ChangeProperty(ref this.displayField, value, "DisplayField");
         }
      }

      private string displayField;

      [PropertyHidden]
      [WritableValue]
      public string[] Fields
      {
         get
         {
            return this.fields;
         }

         set
         {
            // HideStaticListItems is computed from Fields, and DisplayField's editor offers Fields
            // as its choices, so both are notified.
            this.ChangeProperty(ref this.fields, value, "Fields", "DisplayField", "HideStaticListItems");
         }
      }

      private string[] fields;

      [PropertyHiddenByValue("StaticListItems", true, true)]
      [WritableValue]
      [PropertyClassification(0, "List Items Data Name", new[] { "Input Data" })]
      public virtual string InputDataName
      {
         get
         {
            return this.inputDataName;
         }

         set
         {
            this.ChangeProperty(ref this.inputDataName, value, "InputDataName", "InputData");
         }
      }

      private string inputDataName;

      #endregion

      #region Static List

      [PropertyClassification(4, "Static Default Item(s)", new [] { "Input Data" })]
      [PropertyHiddenByValue("StaticListItems", true, false)]
      [WritableValue]
      public virtual bool StaticDefaultItem
      {
         get
         {
            // This reads false whenever StaticListItems is off, even if the backing field still
            // holds true.
            return this.StaticListItems && this.staticDefaultItem;
         }

         set
         {
            // Setting a default on forces OutputOnly on. Turning it off while the list is static
            // turns OutputOnly off, which keeps the pair matched with the OutputOnly setter.
            if (this.ChangeProperty(ref this.staticDefaultItem, value, "StaticDefaultItem", "ShowSelectedItem", "InputData") && value)
            {
               this.OutputOnly = true;
            }
            else if (!value && this.StaticListItems)
            {
               this.OutputOnly = false;
            }
         }
      }

      private bool staticDefaultItem;

      [WritableValue]
      [PropertyClassification(3, "List Items", new[] { "Input Data" })]
      [PropertyHiddenByValue("StaticListItems", true, false)]
      public virtual string[] Items
      {
         get
         {
            // The getter never returns null, so callers can enumerate it without a check.
            return this.items ?? new string[0];
         }

         set
         {
            // The value is normalised before storing: a null array becomes empty, and each entry
            // is trimmed with nulls turned into empty strings. For example, { " Red ", null } is
            // stored as { "Red", "" }.
            this.ChangeProperty(ref this.items, (value ?? new string[0]).Select(x => (x ?? string.Empty).Trim()).ToArray(), "Items");
         }
      }

      private string[] items;

      [PropertyHidden]
      public bool ShowSelectedItem
      {
         get
         {
            // StaticDefaultItem already requires StaticListItems, so this has the same value as
            // StaticDefaultItem.
            return this.StaticDefaultItem && this.StaticListItems;
         }
      }

      [SelectStringEditor("Items")]
      [PropertyHiddenByValue("StaticDefaultItem", true, false)]
      [PropertyHiddenByValue("IsSingleSelect", true, false)]
      [WritableValue]
      [PropertyClassification(5, "Default Item", new[] { "Input Data" })]
      public string SelectedItem
      {
         get
         {
            return this.selectedItem ?? String.Empty;
         }

         set
         {
            this.ChangeProperty(ref this.selectedItem, value ?? String.Empty, "SelectedItem");
         }
      }

      private string selectedItem;

      [PropertyHidden]
      public bool IsSingleSelect
      {
         get
         {
            // Derived from GetOutputType, which returns SingleSelect in this class unless a
            // subclass overrides it.
            return this.GetOutputType() == OutputSelectionType.SingleSelect;
         }
      }

      [PropertyClassification(5, "Default Item", new[] { "Input Data" })]
      [StringList("Items")]
      [PropertyHiddenByValue("IsSingleSelect", true, true)]
      [PropertyHiddenByValue("StaticDefaultItem", true, false)]
      [WritableValue]
      public string[] SelectedItems
      {
         get
         {
            return this.selectedItems ?? new string[0];
         }

         set
         {
            this.ChangeProperty(ref this.selectedItems, value ?? new string[0], "SelectedItems");
         }
      }

      private string[] selectedItems;

      [PropertyHidden]
      public bool HideStaticListItems
      {
         get
         {
            // Becomes true as soon as Fields has at least one entry.
            return this.Fields != null && this.Fields.Length > 0;
         }
      }
      
      [PropertyHidden]
      public virtual bool ShowDisplayMember
      {
         get
         {
            // A static list holds plain strings, so there is no member to choose as the display
            // field.
            if (this.StaticListItems)
            {
               return false;
            }

            var dnt = this.Type as DecisionsNativeType;

            // This check applies only when Type is a native type with both names filled in. Any
            // other type, or missing names, falls through to true.
            if (dnt != null 
               && !string.IsNullOrEmpty(dnt.SilverlightAssemblyQualifiedName) 
               && !string.IsNullOrEmpty(dnt.FullName))
            {
               try
               {
                  Type nativeType = dnt.ToNativeType();

                  // Value types and strings have no fields to pick, so for example an int or
                  // string list shows no Display Field choice.
                  if (nativeType.IsValueType || nativeType == typeof(string))
                  {
                     return false;
                  }
               }
               catch
               {
                  // If the type cannot be resolved, the Display Field option is still shown.
                  return true;
               }
            }

            return true;
         }
      }

      [EmptyStringRule("You must fill in the data name.")]
      [PropertyClassification(1, "Selected Item(s) Data Name", new [] { "Output Data" })]
      public string SelectedItemDataName
      {
         get
         {
            return this.selectedItemDataName;
         }

         set
         {
            this.ChangeProperty(ref this.selectedItemDataName, value, "SelectedItemDataName", "InputData", "OutcomeScenarios");
         }
      }

      private string selectedItemDataName;

      [PropertyHidden]
      public string[] Paths
      {
         get
         {
            return this.paths ?? new string[0];
         }

         set
         {
            // Unlike most setters here, this one stores the value with no equality check and
            // raises the notification on every assignment.
            this.paths = value;
            this.OnPropertyChanged("Paths");
         }
      }

      private string[] paths;

      [PropertyHidden]
      public string[] OutcomePaths
      {
         get
         {
            this.FillOutcomePaths();
            // The field may be null. NotUsedOnOutputs therefore substitutes an empty array when it
            // reads this property.
            return this.outcomePaths;
         }

         set
         {
            // ignore
         }
      }

      private string[] outcomePaths;

      [PropertyClassification(3, "Required Outcome Scenarios", new[] { "Output Data" })]
      [StringList("OutcomePaths")]
      public virtual string[] RequiredOnOutputs
      {
         get
         {
            return this.requiredOnOutputs;
         }

         set
         {
            // Returning early on an equal array stops the mutual calls between this setter and
            // OptionalOnOutputs.
            if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
            {
               return;
            }

            // The field is stored first so that OptionalOnOutputs, if called below, already sees
            // the new required list. This is what ends the back-and-forth between the two setters.
            this.requiredOnOutputs = value;
            this.OnPropertyChanged("RequiredOnOutputs");

            var newOptional = new List<string>(this.optionalOnOutputs ?? new string[0]);

            foreach (var path in this.requiredOnOutputs ?? new string[0])
            {
               if (newOptional.Contains(path))
               {
                  newOptional.Remove(path);
               }
            }
           
            // OptionalOnOutputs is reassigned only when something was removed. For example, with
            // required set to {A} and optional {A,B}, optional becomes {B}. That setter then finds
            // nothing of B in required and does not call back.
            if ((this.optionalOnOutputs ?? new string[0]).Length != newOptional.Count)
            {
               this.OptionalOnOutputs = newOptional.ToArray();
            }

            this.OnPropertyChanged("NotUsedOnOutputs");
            this.OnPropertyChanged("OutcomeScenarios");
         }
      }

      private string[] requiredOnOutputs;

      [StringList("OutcomePaths")]
      [PropertyClassification(4, "Optional Outcome Scenarios", new[] { "Output Data" })]
      public virtual string[] OptionalOnOutputs
      {
         get
         {
            return this.optionalOnOutputs;
         }

         set
         {
            if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
            {
               return;
            }

            this.optionalOnOutputs = value;
            this.OnPropertyChanged("OptionalOnOutputs");
            this.OnPropertyChanged("UseAdditionalOutputProperties");
            // This mirrors RequiredOnOutputs: paths newly marked optional are removed from the
            // required list, so a path is never in both lists.
            var newRequired = new List<string>(this.requiredOnOutputs ?? new string[0]);

            foreach (var path in this.optionalOnOutputs ?? new string[0])
            {
               if (newRequired.Contains(path))
               {
                  newRequired.Remove(path);
               }
            }

            if ((this.requiredOnOutputs ?? new string[0]).Length != newRequired.Count)
            {
               this.RequiredOnOutputs = newRequired.ToArray();
            }

            this.OnPropertyChanged("NotUsedOnOutputs");
            this.OnPropertyChanged("OutcomeScenarios");
         }
      }

      private string[] optionalOnOutputs;

      [StringList("OutcomePaths")]
      [PropertyClassification(5, "Not Used Outcome Scenarios", new[] { "Output Data" })]
      public virtual string[] NotUsedOnOutputs
      {
         get
         {
            // A path counts as used when it is in either list. The result is every outcome path
            // not in them, for example paths {P,Q,R} with required {P} give {Q,R}.
            var usedPaths = (this.optionalOnOutputs ?? new string[0])
               .Concat(this.requiredOnOutputs ?? new string[0])
               .ToArray();

            return
               (this.OutcomePaths ?? new string[0])
                  .Where(p => !usedPaths.Contains(p))
                  .ToArray();
         }

         set
         {
            // The setter keeps no list of its own. It only removes each given path from the
            // required and optional lists through their setters, and a null value removes nothing.
            var newRequired = new List<string>(this.requiredOnOutputs ?? new string[0]);
            var newOptional = new List<string>(this.optionalOnOutputs ?? new string[0]);
            foreach (var path in value ?? new string[0])
            {
               if (newRequired.Contains(path))
               {
                  newRequired.Remove(path);
               }

               if (newOptional.Contains(path))
               {
                  newOptional.Remove(path);
               }
            }

            // Each list is reassigned only if its count changed, which avoids needless
            // notifications.
            if ((this.requiredOnOutputs ?? new string[0]).Length != newRequired.Count)
            {
               this.RequiredOnOutputs = newRequired.ToArray();
            }

            if ((this.optionalOnOutputs ?? new string[0]).Length != newOptional.Count)
            {
               this.OptionalOnOutputs = newOptional.ToArray();
            }

            this.OnPropertyChanged("NotUsedOnOutputs");
            this.OnPropertyChanged("OutcomeScenarios");
         }
      }

      #endregion

      #region Rules

      [PropertyHidden]
      public virtual bool SupportsValidationRules
      {
         get
         {
            // Because this returns false, RunCustomRulesOnValueChange reads as an empty array
            // here, although its setter still stores the value.
            return false;
         }
      }

      [PropertyClassification(8, "Run Rules On Change", new[] { "List Data" })]
      [StringList("AllRules")]
      [PropertyHiddenByValue("FormHasRules", false, true)]
      [PropertyHiddenByValue("SupportsValidationRules", false, true)]
      [WritableValue]
      public string[] RunCustomRulesOnValueChange
      {
         get
         {
            return this.SupportsValidationRules
                      ? this.validationRules
                      : new string[0];
         }

         set
         {
            this.validationRules = value;
            this.OnPropertyChanged("RunCustomRulesOnValueChange");
         }
      }

      private string[] validationRules;

      #endregion

      #region ISilverlightFormEventsProvider

      public virtual SilverFormEvent[] ProvidedEvents
      {
         get
         {
            // SelectionChanged is the only event this class provides.
            return new[] { SilverFormEvents.SelectionChanged };
         }
      }

      #endregion

      public void FillOutcomePaths()
      {
      }

      #region Input Methods

      public virtual OutputSelectionType GetOutputType()
      {
         // Subclasses override this to switch the component to another selection mode.
         // IsSingleSelect, GetValue, ProduceData and SetSelectedItems all follow it.
         return OutputSelectionType.SingleSelect;
      }

      //----- data context interfaces

      #region ISilverlightPortsMappable

      public virtual OutcomeScenarioData[] OutcomeScenarios
      {
         get
         {
            // Without a Type or a data name there is nothing to describe, so no outcome scenarios
            // are listed.
            if (this.Type == null || string.IsNullOrWhiteSpace(this.SelectedItemDataName))
            {
               return new OutcomeScenarioData[0];
            }

            // The HashSet merges the two lists and removes duplicates, so each path yields one
            // scenario.
            var paths = new HashSet<string>(
               (this.RequiredOnOutputs ?? new string[0])
                  .Concat(this.OptionalOnOutputs ?? new string[0]));
            return
               paths
                  .Select(
                     path =>
                     new OutcomeScenarioData(
                        path,
                        new[]
                           {
                              new DataDescription(this.Type, this.SelectedItemDataName, !this.IsSingleSelect, !(this.RequiredOnOutputs ?? new string[0]).Contains(path), false)
                           }))
                  .ToArray();
         }
      }

      public virtual Dictionary<string, object> ProduceData(string outcomePath)
      {
         var result = new Dictionary<string, object>();
         var paths = new HashSet<string>((this.RequiredOnOutputs ?? new string[0]).Concat(this.OptionalOnOutputs ?? new string[0]));

         // An outcome path in neither list gets an empty dictionary, so nothing is passed out on
         // it.
         if (!paths.Contains(outcomePath))
         {
            return result;
         }

         if (!string.IsNullOrEmpty(this.SelectedItemDataName))
         {
            var items = this.GetValue() ?? new Tuple<string, object>[0];

            if (this.IsSingleSelect)
            {
               // In single-select mode the key is always added, with a null value when nothing is
               // selected.
               result.Add(this.SelectedItemDataName, items != null && items.Length > 0 ? items[0].Item2 : null);
            }
            else
            {
               // Null entries and null values are dropped. If nothing remains, no key is added at
               // all.
               var selectedItems = (items ?? new Tuple<string, object>[0])
                  .Where(s => s != null && s.Item2 != null).Select(s => s.Item2).ToArray();

               if (selectedItems != null && selectedItems.Length > 0)
               {
                  // The array's element type is taken from the first value, so selections "a" and
                  // "b" give a string[2]. Array.Copy throws if a later value cannot be stored in
                  // that type.
                  var firstType = selectedItems[0].GetType();
                  var array = Array.CreateInstance(firstType, selectedItems.Length);
                  Array.Copy(selectedItems, array, selectedItems.Length);

                  result.Add(this.SelectedItemDataName, array);
               }
            }
         }

         return result;
      }
      #endregion
      #region ISilverlightFormIO

      /// <summary>
      /// Gets an array of data items which contain the current selection and keys.
      /// Each entry in the array is a tuple containing the text entry and associated value.
      /// If single select, this method will return a collection with either one value or no value.
      /// If multi-select this method will return a collection containing the selected items or an empty collection if no items are selected.
      /// </summary>
      /// <returns></returns>
      public virtual Tuple<string, object>[] GetValue()
      {
         var control = this.TypedContent;

         if (control == null)
         {
            throw new NotSupportedException();
         }

         Tuple<string, object>[] result;

         if (this.IsSingleSelect)
         {
            // In single-select mode ValueObject holds the selected row index as text. An empty
            // value maps to -1, which clears the selection.
            var index = Convert.ToInt32(string.IsNullOrEmpty(
               (string)this.ValueObject)
                  ? "-1"
                  : (string)this.ValueObject);

            // Besides reading, this branch writes the control's selection from ValueObject. An
            // index of -2 leaves the current selection as it is.
            if (index == -1)
            {
               control.SelectedItem = null;
            }
            else if (index != -2)
            {
               // The index is used directly against ItemsSource, so it must lie within the rows
               // set by SetItemsSource.
               control.SelectedItem = control.ItemsSource[index];
            }

            var selectedItem = control.SelectedItem;
            
            result = selectedItem == null
               ? new Tuple<string, object>[0]
               : new[] { selectedItem };
         }
         else
         {
            List<string> indexes;
            try
            {
               // In multi-select mode ValueObject holds comma-separated row indexes, such as
               // "2,0". A null or non-string value makes this line throw, and the catch returns an
               // empty selection.
               indexes = ((string)this.ValueObject).Split(',').ToList();
            }
            catch (Exception)
            {
               return new Tuple<string, object>[0];
            }

            // ControlData must be the list that SetItemsSource stored. Before any items are loaded
            // it is null, and the result is empty.
            var textPair = ((List<Tuple<string, object>>)this.ControlData);

            if (textPair == null)
            {
               return new Tuple<string, object>[0];
            }

            var list = new List<Tuple<string, object, int>>();

            for (var i = 0; i < textPair.Count; i++)
            {
               // Each row's position in the index list is recorded so the result can follow the
               // order given in ValueObject.
               var index = indexes.IndexOf(i.ToString());

               if (index > -1)
               {
                  var selectedItem = textPair[i];
                  list.Add(new Tuple<string, object, int>(selectedItem.Item1, selectedItem.Item2, index));
               }
            }

            // The results are sorted by that recorded position. For rows [A,B,C] and "2,0", the
            // result is C then A, not list order.
            result = list.OrderBy(s => s.Item3).Select((t, i) => new Tuple<string, object>(t.Item1, t.Item2)).ToArray();
         }

         return result;
      }

      /// <summary>
      /// Gets the data mapping entries defined by metadata entries.
      /// </summary>
      /// <remarks>
      /// When IsOutput contains nulls, you should use OnlyOnOutcomePath or NotOnOutcomePath.
      /// When IsRequired is null, then DanglingMappingEntryCheck should not be enabled (the user will have no way of hiding the mapping).
      /// </remarks>
      public virtual DataDescription[] InputData
      {
         get
         {
            var result = new List<DataDescription>();

            // Assigning through the Type setter raises the Type, InputData and OutcomeScenarios
            // notifications while InputData is being read.
            if (this.StaticListItems && this.Type != null)
            {
               // Just in case it was somehow set to !textOnly after making static.
               this.Type = new DecisionsNativeType(typeof(string));
            }

            // The list source input is requested only for data-bound lists that have a name.
            if (!this.StaticListItems && this.Type != null && !string.IsNullOrWhiteSpace(this.InputDataName))
            {
               result.Add(new DataDescription(this.Type, this.InputDataName, true, false, true));
            }

            // The selected item is taken as an input only when it is not fixed by a static default
            // and the component is not output-only.
            if (!this.StaticDefaultItem && this.Type != null && !string.IsNullOrWhiteSpace(this.SelectedItemDataName) && !this.OutputOnly )
            {
               result.Add(new DataDescription(this.Type, this.SelectedItemDataName, !this.IsSingleSelect, false, true));
            }

            return result.ToArray();
         }
      }

      #endregion
      #region IRuntimeValidator

      /// <summary>
      /// Runs the validation rules for the form that this data facade represents and returns the validation issues.
      /// If there were no issues, an empty array is returned.
      /// </summary>
      /// <returns>A <see cref="ValidationIssue"/> collection with the runtime issues.</returns>
      public virtual ValidationIssue[] GetRuntimeValidationIssues()
      {
         return new ValidationIssue[0];
      }

     

      #endregion

      /// <summary>
      /// Evaluates the data source and adds the corresponding items to a
      /// list of tuples. Each tuple contains a pair of text (ie. what gets
      /// displayed) and the underlying selected object. If a display field
      /// was not set, the display text is calculated by creating a string
      /// using the ToString() method.
      /// </summary>
      /// <param name="source"></param>
      /// <returns></returns>
      protected Tuple<string, object>[] EvaluateDataSource(IEnumerable source)
      {
         var result = new List<Tuple<string, object>>();
         if (source != null)
         {
            foreach (var currentValue in source)
            {
               // string.Format with "{0}" turns a null item or a null display value into an empty
               // string instead of throwing.
               var displayText = string.Format(
                  "{0}",
                  string.IsNullOrWhiteSpace(this.DisplayField)
                     ? currentValue
                     : DataUtilities.GetValue(currentValue, this.DisplayField, false, true));
               result.Add(new Tuple<string, object>(displayText, currentValue));
            }
         }

         // A null source gives an empty array, which SetSelectedItems treats as no selection.
         return result.ToArray();
      }

      #endregion

      /// <summary>
      /// SetItemsSource sets this to the list control after each load.
      /// </summary>
      public object ConsumeDataReturnValue { get; set; }

      #region ISilverlightDataFormFunctionality

      public virtual void ConsumeData(IDictionary<string, object> data)
      {
         // data must not be null, because ContainsKey is called on it. A value under the input
         // name that is not enumerable loads an empty list.
         if (!this.StaticListItems && !string.IsNullOrEmpty(this.InputDataName) && data.ContainsKey(this.InputDataName))
         {
            var items = data[this.InputDataName] as IEnumerable;
            this.SetItemsSource(this.EvaluateDataSource(items ?? new object[0]));
         }
         else if (this.StaticListItems)
         {
            // Static items are shown as their own text and value. If neither branch applies, the
            // current rows are kept.
            this.SetItemsSource(this.EvaluateDataSource(this.Items ?? new string[0]));
         }

         // Stop when the data producers are probing for data.
         // __component(!) components (i.e. List, Calendar, etc) should not attempt to 
         // meddle with the data during a producer data request.
         if (!data.ContainsKey("__fromDataFlows"))
         {
            // If we set default items to be static, there are no DataSources to consume,
            // so we should start the process by ensuring that SelectedItem(s) are valid.
            this.UpdateDefaultSelectedItems();

            // The selection mode is read once and reused for both the static-default and
            // data-driven branches below.
            var isSingle = this.GetOutputType() == OutputSelectionType.SingleSelect;
            if (this.staticListItems && this.staticDefaultItem)
            {
               // In this event we're going to set the selected items to values we already ensured
               // to be valid - EvaluateDataSource() will escape without Items or selected values.
               this.SetSelectedItems(this.EvaluateDataSource(isSingle ? new[] { this.selectedItem } : this.selectedItems));
            }
            else if (!this.OutputOnly)
            {
               IEnumerable items = null;
               if (!string.IsNullOrWhiteSpace(this.SelectedItemDataName) && data.ContainsKey(this.SelectedItemDataName))
               {
                  if (isSingle)
                  {
                     var item = data[this.SelectedItemDataName];
                     // Null values and blank strings both count as no selection in single-select
                     // mode.
                     if (item != null && (!(item is string) || !string.IsNullOrWhiteSpace((string)item)))
                     {
                        items = new[] { item };
                     }
                  }
                  else
                  {
                     // A value that is not enumerable becomes null, which EvaluateDataSource turns
                     // into an empty selection.
                     items = data[this.SelectedItemDataName] as IEnumerable;
                  }
               }

               // When the selected-item data name is missing or absent from data, items stays null
               // and the selection is cleared.
               this.SetSelectedItems(this.EvaluateDataSource(items));
            }
         }
      }

      /// <summary>
      /// Applies the designer defaults to the control: SelectedItem in single-select mode (only if
      /// it is not blank) and SelectedItems otherwise. The defaults are matched to rows by their
      /// text.
      /// </summary>
      private void UpdateDefaultSelectedItems()
      {
         var selectedItems = default(IEnumerable);
         if (this.IsSingleSelect)
         {
            var selectedItem = this.SelectedItem;
            if (!string.IsNullOrWhiteSpace(selectedItem))
            {
               selectedItems = new[] { selectedItem };
            }
         }
         else
         {
            selectedItems = this.SelectedItems;
         }

         this.SetSelectedItems(this.EvaluateDataSource(selectedItems));
      }

      /// <summary>
      /// Sets the items source of the representing control and takes care of some other house keeping.
      /// </summary>
      /// <param name="source">New source of the control</param>
      public virtual void SetItemsSource(Tuple<string, object>[] source)
      {
         // Rows are tuples, so Item1 is the text shown for each row.
         this.TypedContent.DisplayMemberPath = "Item1";
         this.TypedContent.ItemsSource = source.ToList();
         this.ConsumeDataReturnValue = this.TypedContent;
         // GetValue casts ControlData back to List<Tuple<string, object>>, so ItemsSource must
         // stay the List created on the line above.
         this.ControlData = this.TypedContent.ItemsSource;
      }

      /// <summary>
      /// Sets the selected designated items of a checkbox list control to the given
      /// set of display text and underlying data if those exist within the control.
      /// Any non-existent items will be silently ignored.
      /// </summary>
      /// <param name="items"></param>
      public virtual void SetSelectedItems(Tuple<string, object>[] items)
      {
         var control = this.TypedContent;

         if (control == null)
         {
            throw new NotSupportedException();
         }

         var isSingle = this.IsSingleSelect;
         if (!isSingle)
         {
            // Multi-select needs Extended mode. The old selection is cleared so only the given
            // items remain selected.
            if (control.SelectionMode != SelectionMode.Extended)
            {
               control.SelectionMode = SelectionMode.Extended;
            }

            control.SelectedItems.Clear();
         }

         var itemList = control.ItemsSource;
         if (itemList != null && itemList.Any())
         {
            foreach (var item in items ?? new Tuple<string, object>[0])
            {
               foreach (var itemInControl in itemList)
               {
                  // Rows are matched by display text only, not by value. If two rows share the
                  // same text, the first one wins.
                  if (item.Item1 == itemInControl.Item1)
                  {
                     if (isSingle)
                     {
                        control.SelectedItem = itemInControl;
                        // In single-select mode the first match is selected and the method returns
                        // early, skipping the reset below.
                        return;
                     }

                     control.SelectedItems.Add(itemInControl);
                     break;
                  }
               }
            }
         }

         if (isSingle)
         {
            // Reaching this point in single-select mode means nothing matched or the list was
            // empty, so the selection is cleared.
            control.SelectedItem = null;
         }
      }

      #endregion

      /// <summary>
      /// Reads common __component data.
      /// </summary>
      /// <param name="stream"></param>
      public override void Read(ReadStream stream)
      {
         base.Read(stream);
         // These fields are assigned directly, bypassing the setters, so loading raises no
         // notifications and does not rebalance the outcome lists.
         this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
         this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
         this.type = stream.GetValue<DecisionsType>("Type");

         // SelectedItemDataName goes through its setter, and only when the stream has that key;
         // otherwise the current value is kept.
         if (stream.ContainsValue("SelectedItemDataName"))
         {
            this.SelectedItemDataName = stream.GetValue<string>("SelectedItemDataName");
         }
      }

      /// <summary>
      /// Writes common __component data.
      /// </summary>
      /// <param name="stream"></param>
      public override void Save(WriteStream stream)
      {
         base.Save(stream);
         // Writes the same four keys that Read loads, so the outcome lists, Type and data name
         // round-trip.
         stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
         stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
         stream.Add("Type", this.Type);
         stream.Add("SelectedItemDataName", this.SelectedItemDataName);
      }
   }
}
