using System;
using System.Collections.Generic;
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Web;
using TorveNor.Utilities;
using TorveNor.Design.Flow;
using System.Linq;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    /// <summary>
    /// A class to implement a timeline text box
    /// </summary>
    public sealed class SilverTextBox : DataContentBase<object, string>
    {
        /// <summary>
        /// The minimum length for the maximum number.
        /// </summary>
        public const int Minimum_Length = 0;

        /// <summary>
        /// The maximum length for the maximum number.
        /// </summary>
        public const int Maximum_Length = 65535;

        /// <summary>
        /// Backing field for StaticInput; unlike the text area, this class stores it itself.
        /// </summary>
        private bool staticinput;

        /// <summary>
        /// Gets or sets whether or not the static input value is the radio button or the Text Box.
        /// </summary>
        [WritableValue]
        [PropertyClassification(5, "Static Input", new string[] { "Timeline Data" })]
        public override bool StaticInput
        {
            get
            {
                return this.staticinput;
            }
            set
            {
                this.staticinput = value;
                this.OnPropertyChanged("StaticInput");
            }
        }

  
        [PropertyHiddenByValue("StaticInput", true)]
        [WritableValue]
        [PropertyClassification(6, "Text", new string[] { "Timeline Data" })]
        public string Text
        {
            get
            {
                return !string.IsNullOrEmpty(this.DefaultValue) ? this.DefaultValue : string.Empty;
            }
            set
            {
                // When input is not static, any text assigned is discarded and the default becomes
                // empty.
                if (!this.StaticInput) this.DefaultValue = string.Empty;
                else DefaultValue = value;
                this.OnPropertyChanged("Text");
            }
        }

        
        [PropertyHidden]
        [WritableValue]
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

        private int maximumNumber;

        /// <summary>
        /// Gets or sets the maximum number of characters that can be entered.
        /// </summary>
        [PropertyClassification(7, "Maximum Length", new string[] { "Timeline Data" })]
        [WritableValue]
        public int MaximumNumber
        {
            get
            {
                // Zero means unset and reports 65535. For example, a stored 0 returns
                // Maximum_Length, while 200 returns 200.
                if (this.maximumNumber == 0) return Maximum_Length;
                else return this.maximumNumber;
            }
            set
            {
                this.maximumNumber = value;
                this.OnPropertyChanged("MaximumNumber");
            }
        }
        
        private bool autoSelectOnFocus = true;
        
        /// <summary>
        /// Gets or sets whether the contents should Auto-selected when the control acquires focus.
        /// </summary>
        [PropertyClassification(10, "Auto Select on Focus", new string[] { "Behavior" })]
        [WritableValue]
        public bool AutoSelectOnFocus
        {
            get { return this.autoSelectOnFocus; }
            set
            {
                // No notification fires when the value is unchanged.
                if (this.autoSelectOnFocus == value) return;

                this.autoSelectOnFocus = value;
                this.OnPropertyChanged("AutoSelectOnFocus");
            }
        }


        /// <summary>
        /// Used internally.
        /// </summary>
        /// <returns>Returns a value.</returns>
        protected override string GetValue()
        {
            // A null ValueObject gives a null result, which validation counts as empty.
            return HttpUtility.UrlDecode((string)this.ValueObject);
        }

        /// <summary>
        /// Used internally.
        /// </summary>
        /// <param name="value">The value to set.</param>
        protected override void SetValue(string value)
        {
            this.ValueObject = value;
            this.ConsumeDataReturnValue = value;
        }

        private LabelAttributes labelAttributes;
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            set { this.labelAttributes = value; this.OnPropertyChanged("LabelAttributes"); }
        }
        

        /// <summary>
        /// Used internally.
        /// </summary>
        /// <returns>Returns an array of TorveNor.ValidationIssue.</returns>
        public override ValidationIssue[] GetRuntimeValidationIssues()
        {
            var issues = new List<ValidationIssue>(base.GetRuntimeValidationIssues() ?? new ValidationIssue[0]);

            // Empty input is an issue only when some output requires it; the message comes from
            // the base class.
            if (string.IsNullOrEmpty(this.GetValue()) && !this.RequiredOnOutputs.IsEmpty())
            {
                issues.Add(new ValidationIssue(this, GetRuntimeErrorMessage()));
            }
            return issues.ToArray();
        }

    }
}
