/*
 * Provides two generic bases for list-style flow components whose value DT is usually an array,
 * declaring which named inputs and outputs a component has and moving data through them.
 * ConsumeData reads the list items under DataName and the current selection under
 * SelectedItemsDataName. When the selection arrives as a lone element it is wrapped into a
 * one-element array, then handed to the subclass through SetSelectedValues. OutcomeScenarios and
 * both ProduceData overloads publish the value under SelectedItemsDataName, but only for outcome
 * paths listed in RequiredOnOutputs or OptionalOnOutputs. The single-output subclass keeps the
 * same flow but declares and emits only the first non-null element of the value.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Flow.Mapping;

namespace Welnotec.Components
{
    /// <summary>
    /// Base for components whose items and selection travel as arrays; StaticListItems and
    /// StaticDefaultItem switch off the matching declared inputs, and StaticListItems also stops
    /// ConsumeData from overwriting the value.
    /// </summary>
    [WritableAttribute()]
    public abstract class ListDataContentBase<CT, DT> : 
        DataContentBase<CT, DT>
    {
        /// <summary>
        /// Overridden only to attach PropertyHidden; both accessors defer to the base unchanged.
        /// </summary>
        [PropertyHidden()]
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

        private bool staticListItems;
        /// <summary>
        /// When true, InputData declares no list-items input and ConsumeData applies neither
        /// incoming items nor DefaultValue.
        /// </summary>
        [WritableValue()]
        [PropertyClassification(5, "Static List Items", new string[]
            {"List Data"})]
        public bool StaticListItems
        {
            get
            {
                return this.staticListItems;
            }
            set
            {
                this.staticListItems = value;
                this.OnPropertyChanged("StaticListItems");
            }
        }
        private bool staticDefaultItem;
        /// <summary>
        /// When true, InputData declares no selection input, yet ConsumeData still applies a
        /// selection if the data contains one.
        /// </summary>
        [WritableValue()]
        [PropertyClassification(7, "Static Default Item", new string[]
            {"List Data"})]
        public virtual bool StaticDefaultItem
        {
            get
            {
                return this.staticDefaultItem;
            }
            set
            {
                this.staticDefaultItem = value;
                this.OnPropertyChanged("StaticDefaultItem");
            }
        }

        [WritableValue()]
        public virtual DT Items { get; set; }

        /// <summary>
        /// Shadows the base DataName with new only to attach list-specific attributes; storage
        /// stays in the base, so code typed as the base class reads the same value.
        /// </summary>
        [PropertyHiddenByValue("StaticListItems", true, true)]
        [WritableValue()]
        [PropertyClassification(6, "List Items Data Name", new string[]
            {"List Data"})]
        public new string DataName
        {
            get
            {
                return base.DataName;
            }
            set
            {
                base.DataName = value;
            }
        }

        private string selectedItemsDataName;
        /// <summary>
        /// Key under which the selection is read in ConsumeData and written by ProduceData; a null
        /// or empty name disables both.
        /// </summary>
        [WritableValue()]
        [PropertyClassification(9, "Selected Items Data Name", new string[]
            {"List Data"})]
        public string SelectedItemsDataName
        {
            get
            {
                return this.selectedItemsDataName;
            }
            set
            {
                this.selectedItemsDataName = value;
                this.OnPropertyChanged("SelectedItemsDataName");
            }
        }
        public override DataDescription[] InputData
        {
            get
            {
                // Inputs are declared only when DT is an array, typed by its element type; for any
                // other DT the result is an empty array.
                List<DataDescription> options = new List<DataDescription>();
                if (typeof(DT).IsArray)
                {
                    Type baseType = typeof(DT).GetElementType();

                    if (!this.StaticListItems && !string.IsNullOrEmpty(this.DataName))
                    {
                        options.Add(new DataDescription(baseType, this.DataName, true, false, true));
                    }

                    // The selection input needs a name and is dropped when either
                    // StaticDefaultItem or OutputOnly is set.
                    if (!this.StaticDefaultItem && !this.OutputOnly && !string.IsNullOrEmpty(this.SelectedItemsDataName))
                    {                        
                        options.Add(new DataDescription(baseType, this.SelectedItemsDataName, true, false, true));
                    }
                }
                return options.ToArray();
            }
        }

        protected abstract void SetSelectedValues(DT value);

        public override void ConsumeData(IDictionary<string, object> data)
        {
            // Items from the data take priority over DefaultValue; a stored object that is not a
            // DT makes the cast throw.
            if (!string.IsNullOrEmpty(this.DataName) && data.ContainsKey(this.DataName) && !StaticListItems)
            {
                SetValue((DT)data[this.DataName]);
            }
            else if (this.DefaultValue != null && !StaticListItems)
            {
                SetValue(this.DefaultValue);
            }

            if (!string.IsNullOrEmpty(this.SelectedItemsDataName) && data.ContainsKey(this.SelectedItemsDataName))
            {
                //Catch persistable property to unpersist
                object val = data[this.SelectedItemsDataName];

                // Stays default(DT), which is null for an array type, when the value is null,
                // neither a DT nor a matching element, and that default is still passed to
                // SetSelectedValues.
                DT unpersisted = default(DT);

                if (val is DT)
                    unpersisted = (DT)val;
                else if (typeof(DT).IsArray && val != null)
                {
                    // A lone element is wrapped: with DT = string[] and val = "a", temp becomes a
                    // string[] of length 1 holding "a", which is then cast to DT.
                    Type baseType = typeof(DT).GetElementType();
                    if (baseType.IsAssignableFrom(val.GetType()))
                    {
                        Array temp = Array.CreateInstance(baseType, 1);
                        temp.SetValue(val, 0);

                        // Array.CreateInstance with one length builds a one-dimensional array, so
                        // a DT such as a multidimensional array type fails this check and keeps
                        // its default.
                        if (typeof(DT).IsAssignableFrom(temp.GetType()))
                            unpersisted = (DT)(object)temp;
                    }
                }
                SetSelectedValues(unpersisted);
            }
        }

        public override OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

                // Required and optional paths are concatenated without removing duplicates, so a
                // path present in both lists yields two scenarios.
                if (RequiredOnOutputs != null && RequiredOnOutputs.Length > 0)
                    list.AddRange(RequiredOnOutputs);
                if (OptionalOnOutputs != null && OptionalOnOutputs.Length > 0)
                    list.AddRange(OptionalOnOutputs);

                string[] outcomes = list.ToArray();

                // No scenarios are declared without a selection name or at least one output path.
                if (string.IsNullOrEmpty(this.SelectedItemsDataName) || outcomes.Length == 0)
                    return new OutcomeScenarioData[0];

                Type returnType = typeof(DT);
                bool isList = false;

                // An array DT is described as a list of its element type; any other DT is
                // described as itself with isList false.
                if ((typeof(DT)).IsArray)
                {
                    returnType = typeof(DT).GetElementType();
                    isList = true;
                }

                return outcomes.Select(path => new OutcomeScenarioData(path, new DataDescription(returnType, this.SelectedItemsDataName, isList, false, false))).ToArray();
            }
        }

        public override Dictionary<string, object> ProduceData(string outcomePath)
        {
            Dictionary<string, object> outs = new Dictionary<string, object>();

            // Only listed outcome paths produce output; any other path returns an empty
            // dictionary, and a null value adds nothing.
            if ((this.RequiredOnOutputs != null && Array.IndexOf<string>(this.RequiredOnOutputs, outcomePath) != -1) ||
               (this.OptionalOnOutputs != null && Array.IndexOf<string>(this.OptionalOnOutputs, outcomePath) != -1))
            {
                if (this.GetValue() != null && !string.IsNullOrEmpty(this.SelectedItemsDataName))
                {
                    outs.Add(selectedItemsDataName, this.GetValue());
                }
            }

            return outs;
        }

        public override Dictionary<string, Dictionary<string, object>> ProduceData(String[] outcomePaths)
        {
            var result = new Dictionary<string, Dictionary<string, object>>();

            // A whitespace-only name yields an empty result here, while the single-path overload
            // rejects only null or empty names.
            if (!string.IsNullOrWhiteSpace(this.SelectedItemsDataName))
            {
                // The value is read once, shared by every matching path, and stored even when
                // null.
                var value = this.GetValue();

                string[] paths = (outcomePaths ?? new string[0]).Where(p => (RequiredOnOutputs ?? new string[0]).Contains(p) || (OptionalOnOutputs ?? new string[0]).Contains(p)).ToArray();

                // Iterating outcomePaths keeps the caller's order; a repeated path replaces its
                // earlier entry with an identical one.
                foreach (var path in outcomePaths ?? new string[0])
                {
                    if (!paths.Contains(path)) { continue; }
                    result[path] = new Dictionary<string, object>();
                    result[path][this.SelectedItemsDataName] = value;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Variant that exposes the selection as a single element instead of an array, while list items
    /// are still declared as a list.
    /// </summary>
    public abstract class ListSingleOutputDataContentBase<CT, DT> : ListDataContentBase<CT, DT>
    {
        public override DataDescription[] InputData
        {
            get
            {
                List<DataDescription> options = new List<DataDescription>();
                // Unlike the base, a non-array DT still gets inputs, declared with DT itself as
                // the type.
                Type baseType = typeof(DT);
                if (typeof(DT).IsArray)
                {
                    baseType = typeof(DT).GetElementType();
                }

                if (!this.StaticListItems && !string.IsNullOrEmpty(this.DataName))
                {
                    options.Add(new DataDescription(baseType, this.DataName, true, false, true));
                }
                if (!this.StaticDefaultItem && !this.OutputOnly && !string.IsNullOrEmpty(this.SelectedItemsDataName))
                {
                    // The selection input is declared as a single value rather than a list.
                    options.Add(new DataDescription(baseType, this.SelectedItemsDataName, false, false, true));
                }
                // Returns null rather than an empty array when no input applies.
                if (options.Count > 0)
                    return options.ToArray();
                
                return null;
            }
        }

        public override OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                List<string> list = new List<string>();

                if (RequiredOnOutputs != null && RequiredOnOutputs.Length > 0)
                    list.AddRange(RequiredOnOutputs);
                if (OptionalOnOutputs != null && OptionalOnOutputs.Length > 0)
                    list.AddRange(OptionalOnOutputs);

                string[] outcomes = list.ToArray();

                if (string.IsNullOrEmpty(this.SelectedItemsDataName) || outcomes.Length == 0)
                    return new OutcomeScenarioData[0];

                Type returnType = typeof(DT);
                if ((typeof(DT)).IsArray)
                    returnType = typeof(DT).GetElementType();

                // Every scenario describes one value of the element type, matching what
                // GetSingleValue emits.
                return outcomes.Select(path => new OutcomeScenarioData(path, new DataDescription(returnType, this.SelectedItemsDataName, false, false, false))).ToArray();
            }
        }


        public override Dictionary<string, object> ProduceData(string outcomePath)
        {
            Dictionary<string, object> outs = new Dictionary<string, object>();

            if ((this.RequiredOnOutputs != null && Array.IndexOf<string>(this.RequiredOnOutputs, outcomePath) != -1) ||
               (this.OptionalOnOutputs != null && Array.IndexOf<string>(this.OptionalOnOutputs, outcomePath) != -1))
            {
                // GetSingleValue is evaluated twice; a null result, such as from an empty value,
                // adds nothing.
                if (this.GetSingleValue() != null && !string.IsNullOrEmpty(this.SelectedItemsDataName))
                {
                    outs.Add(this.SelectedItemsDataName, this.GetSingleValue());
                }
            }
            return outs;
        }

        public override Dictionary<string, Dictionary<string, object>> ProduceData(String[] outcomePaths)
        {
            var result = new Dictionary<string, Dictionary<string, object>>();

            if (!string.IsNullOrWhiteSpace(this.SelectedItemsDataName))
            {
                // May be null, and is stored under every matching path even then.
                var value = this.GetSingleValue();

                string[] paths = (outcomePaths ?? new string[0]).Where(p => (RequiredOnOutputs ?? new string[0]).Contains(p) || (OptionalOnOutputs ?? new string[0]).Contains(p)).ToArray();

                foreach (var path in outcomePaths ?? new string[0])
                {
                    if (!paths.Contains(path)) { continue; }
                    result[path] = new Dictionary<string, object>();
                    result[path][this.SelectedItemsDataName] = value;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first non-null element of the value, or null when the value is not
        /// enumerable, is a string, or holds no non-null element. Example: a value of { null, "b",
        /// "c" } gives "b", because OfType&lt;object&gt; drops nulls.
        /// </summary>
        private object GetSingleValue()
        {
            if (!(this.GetValue() is System.Collections.IEnumerable items) || items is string)
                return null;

            return items.OfType<object>().FirstOrDefault();
        }
    }
}
