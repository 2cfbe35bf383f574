/*
 * Drives an auto-complete box whose item list lives in ControlData and whose typed or selected
 * text lives in ValueObject. SetValue replaces the list, and GetValue reports the text as a
 * one-item selection only when it exactly matches an entry in that list. Runtime validation calls
 * GetValue and reports the control's error message when nothing valid is selected and the output
 * is required. SetSelectedValues does nothing, and the base DefaultValue, Items and
 * StaticDefaultItem settings are hidden from the designer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;

using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Indexing;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Indexing;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    [TorveNor.Design.ConfigurationStorage.Attributes.Writable]
    public class SilverAutoCompleteBox : ListSingleOutputDataContentBase<object, string[]>
    {
        string[] inputItems;
        LabelAttributes labelAttributes;

        /// <summary>
        /// Result rules: null or "" text gives null; a list entry equal to the text gives a
        /// one-item array; anything else gives an empty array. For example, text "B" with list
        /// ["A","B"] gives ["B"], while text "C" gives [].
        /// </summary>
        protected override string[] GetValue()
        {
            string resultSt = (string)ValueObject;
            // check if the current Value is null
            if (resultSt == null || resultSt == string.Empty) return null; 

            // always check if the current Value matches the current list - and always return that
            // that way the GetValue and SetValue will always be inline
            IEnumerable<string> d = (IEnumerable<string>)ControlData;
            
            foreach (string key in d)
            {
                // string.Equals is ordinal and case-sensitive, so "b" does not match a list entry
                // "B".
                if (string.Equals(key, resultSt))
                {
                    return new string[] { key };
                }

            }

            return new string[] { };
        }

        protected override void SetValue(string[] value)
        {
            // A null argument is ignored, so the previous list stays in ControlData.
            if (value != null) ControlData = value;
        }


        public override ValidationIssue[] GetRuntimeValidationIssues()
        {
            // Starts from the base class's issues and treats a null result from the base as no
            // issues.
            List<ValidationIssue> issueList = new List<ValidationIssue>(base.GetRuntimeValidationIssues() ?? new ValidationIssue[] { });
            string[] selectedValues = GetValue();
            // Covers null, empty and blank-first-entry results from GetValue alike, so text that
            // matches no list item counts as no selection.
            if (selectedValues == null || selectedValues.Length == 0 || string.IsNullOrEmpty(selectedValues[0]))
            {
                // The issue is added only when RequiredOnOutputs is not empty, so an optional
                // control without a selection passes validation.
                if (!ArrayUtilities.IsEmpty(RequiredOnOutputs))
                {
                    issueList.Add(new ValidationIssue(this, GetRuntimeErrorMessage()));
                }
            }
            return issueList.ToArray();
        }

        /// <summary>
        /// Left empty, so a selection pushed in through this method has no effect on ValueObject or
        /// ControlData.
        /// </summary>
        protected override void SetSelectedValues(string[] value)
        {
        }

        #region Hide Base Class' properties

        [PropertyHidden]
        public override string[] DefaultValue { get; set; }

        [PropertyHidden]
        public override string[] Items { get; set; }

        [PropertyHidden]
        public override bool StaticDefaultItem { get; set; }

        #endregion  //  Hide Base Class' properties

        /// <summary>
        /// The designer shows this list or hides it according to StaticListItems; the class itself
        /// does not copy it into ControlData.
        /// </summary>
        [PropertyHiddenByValue("StaticListItems", true)]
        [PropertyClassification(6, "List Items", new String[] { "Data" })]
        [WritableValue]
        public string[] InputItems
        {
            get
            {
                return inputItems;
            }
            set
            {
                inputItems = value;
                OnPropertyChanged("InputItems");
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", new String[] { "Common" })]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return labelAttributes;
            }
            set
            {
                labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
            }
        }
    }
}
