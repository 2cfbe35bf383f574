/*
 * Implements a single-output auto-complete list control that passes its items and selection to the
 * client through one shared consume-data parameter object. SetValue stores the item list in
 * ControlData and sends it as the item source. SetSelectedValues flags the same object as a
 * selection update, and each of the two assigns it to ConsumeDataReturnValue. GetValue reads the
 * raw value back and matches it against the stored items, and runtime validation uses that result
 * to enforce required outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.Utilities;
using Welnotec.Editors;

namespace Welnotec.Components
{
    [Writable]
    public class SilverAutoCompleteBox : ListSingleOutputDataContentBase<object,string[]>
    {
        /// <summary>
        /// One instance is reused and mutated by both SetValue and SetSelectedValues, so its
        /// IsSetSelectedValue flag reflects whichever ran last.
        /// </summary>
        public SilverAutoCompleteBoxConsumeDataParameter SilverAutoCompleteBoxConsumeDataParameter = new SilverAutoCompleteBoxConsumeDataParameter();
        private string[] inputItems;
        private LabelAttributes labelAttributes;

        [PropertyHidden]
        public override string[] DefaultValue
        {
            get;
            set;
        }

        [PropertyHidden]
        public override string[] Items
        {
            get;
            set;
        }

        [PropertyHidden]
        public override bool StaticDefaultItem { get; set; }

        /// <summary>
        /// ListItems Accept the String List to set the List Item for autoCompleteBox
        /// </summary>
        [PropertyClassification(6, "List Items", new string[] { "Data" })]
        [PropertyHiddenByValue("StaticListItems", true)]
        [WritableValue]
        public string[] InputItems
        {
            get { return this.inputItems; }
            set
            {
                this.inputItems = value;
                this.OnPropertyChanged("InputItems");
            }
        }

        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }

        protected override string[] GetValue()
        {
            // The raw value is cast to string, so ValueObject must hold a string or null.
            string value = (string)this.ValueObject;
            if (string.IsNullOrEmpty(value))
            {
                return new string[] { String.Empty };
            }
            // Expects the List<string> that SetValue stores. With items present the value must
            // match one exactly, ordinal and case-sensitive: items ["a","b"] with value "b" give
            // ["b"], while "B" gives [""].
            List<string> items = (List<string>)ControlData;
            if (items.Count > 0)
            {
                foreach (string item in items)
                {
                    if (String.Equals(item, value))
                    {
                        return new string[] { item };
                    }
                }

                return new string[] { String.Empty };
            }
            // With an empty item list the raw value is returned unchecked, so "c" gives ["c"].
            return new string[] { value };
        }

        protected override void SetValue(string[] value)
        {
            // A null array leaves the previous ControlData in place but is still sent as a null
            // item source.
            if (value != null)
                ControlData = value.ToList();

            this.SilverAutoCompleteBoxConsumeDataParameter.ItemSource = value;
            this.SilverAutoCompleteBoxConsumeDataParameter.IsSetSelectedValue = false;
            ConsumeDataReturnValue = this.SilverAutoCompleteBoxConsumeDataParameter;

        }
        /// <summary>
        /// When the RequiredOnOutputs will throw the error message if they didn't provide any value.
        /// </summary>
        /// <returns></returns>
        public override ValidationIssue[] GetRuntimeValidationIssues()
        {
            var issues = new List<ValidationIssue>(base.GetRuntimeValidationIssues() ?? new ValidationIssue[0]);
            // GetValue never returns an empty array, so FirstOrDefault yields "" when nothing
            // valid is selected, and that fails a required output.
            if (string.IsNullOrEmpty(GetValue().FirstOrDefault()) && RequiredOnOutputs.IsEmpty() == false)
            {
                issues.Add(new ValidationIssue(this, GetRuntimeErrorMessage()));
            }

            return issues.ToArray();
        }

        protected override void SetSelectedValues(string[] value)
        {
            this.SilverAutoCompleteBoxConsumeDataParameter.IsSetSelectedValue = true;
            this.SilverAutoCompleteBoxConsumeDataParameter.SetSelectedValue = value;
            ConsumeDataReturnValue = this.SilverAutoCompleteBoxConsumeDataParameter;
        }
    }
}
