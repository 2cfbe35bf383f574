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
using System.Text.RegularExpressions;

namespace Welnotec.Components
{
    /// <summary>
    /// The advanced masked textbox with Custom mask and predefined ones also
    /// </summary>
    public class SilverAdvancedMaskedTextBox : DataContentBase<object, string>
    {

        /// <summary>
        /// Zero is also the stored value that MaximumNumber reads as "no limit set".
        /// </summary>
        public const int Minimum_Length = 0;
        /// <summary>
        /// The length used when no maximum is set: 65535 characters.
        /// </summary>
        public const int Maximum_Length = 65535;

        private bool staticinput = false;
        private TextType textType;
        private string customRegex;
        private int maximumNumber;

        private LabelAttributes labelAttributes;

        /// <summary>
        /// The value Type defines the predefind validationMask to the textbox
        /// </summary>
        [PropertyClassification(4, "Value Type", new string[] { "Mask Data" })]
        [WritableValue]
        public TextType TextType
        {
            get { return textType; }
            set
            {
                textType = value;
                OnPropertyChanged("TextType");
            }
        }

        /// <summary>
        /// The custom regex for validation. Specify Your own Mask values to the textbox
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("TextType", TextType.Custom, false)]
        [PropertyClassification(5, "Custom Mask", new string[] { "Mask Data" })]
        public string CustomRegex
        {
            get { return customRegex; }
            set
            {
                customRegex = value;
                OnPropertyChanged("CustomRegex");
            }
        }


        /// <summary>
        /// Represents Whether the textbox value is static or not.
        /// </summary>
        [WritableValue]
        [PropertyClassification(6, "Static Input", new string[] { "Data" })]
        public override bool StaticInput
        {
            get { return staticinput; }
            set
            {
                staticinput = value;
                OnPropertyChanged("StaticInput");
            }
        }

        /// <summary>
        /// When the Static Input is true, user have to provide the required value (default value).
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [PropertyClassification(7, "Text", new string[] { "Data" })]
        public string Text
        {
            get
            {
                // Never returns null, even if the base value is null.
                return this.DefaultValue ?? string.Empty;
            }
            set
            {
                // When StaticInput is off, any assigned text is discarded and replaced with an
                // empty default, so set StaticInput before Text.
                if (!this.StaticInput)
                {
                    this.DefaultValue = string.Empty;
                }
                else
                {
                    this.DefaultValue = value;
                }
                this.OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// The defaultValue of the textbox. If the StaticInput is set to true means it behaves as text.
        /// </summary>
        [WritableValue]
        [PropertyHidden]
        public override string DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                // Null is stored as an empty string, so readers do not need to check for null.
                base.DefaultValue = value ?? string.Empty;
            }
        }

        /// <summary>
        /// The maximum Length of the character in the textbox.
        /// </summary>
        [PropertyClassification(8, "Maximum Length", new string[] { "Data" })]
        [WritableValue]
        public int MaximumNumber
        {
            get
            {
                // A stored 0 reads back as 65535, so assigning 0 returns the full limit. Negative
                // values are returned as they are.
                if (this.maximumNumber == 0)
                    return SilverAdvancedMaskedTextBox.Maximum_Length;
                else
                    return this.maximumNumber;
            }
            set
            {
                this.maximumNumber = value;
                this.OnPropertyChanged("MaximumNumber");
            }
        }


        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }

        protected override string GetValue()
        {
            // The stored value is URL-decoded on every read, so "a%20b" reads as "a b". Null reads
            // as empty.
            return ValueObject != null ? HttpUtility.UrlDecode(ValueObject.ToString()) : string.Empty;
        }

        protected override void SetValue(string value)
        {
            ValueObject = value;
            // The raw value is stored and also returned to consumers without encoding; only reads
            // decode it.
            ConsumeDataReturnValue = value;
        }

        /// <summary>
        /// When the RequiredOnOutputs will throw the error message if they didn't provide any value.
        /// </summary>
        /// <returns></returns>
        public override ValidationIssue[] GetRuntimeValidationIssues()
        {
            // Stays false unless the current TextType's pattern matches. Custom types bypass it
            // and report their own issue.
            bool result = false;
            var issues = new List<ValidationIssue>(base.GetRuntimeValidationIssues() ?? new ValidationIssue[0]);

            // An empty value is an error only when some output requires this field.
            if (String.IsNullOrEmpty(GetValue()) && RequiredOnOutputs.IsEmpty() == false)
                issues.Add(new ValidationIssue(this, string.Format("'{0}' must be specified", this.DataName ?? "")));

            if (textType == TextType.Custom)
            {
                // A missing custom mask is fatal and is tied to the CustomRegex property. An
                // invalid pattern is treated as a non-matching value; an empty value is not checked.
                if (String.IsNullOrEmpty(this.CustomRegex))
                {
                    issues.Add(new ValidationIssue(this, "Please Provide the valid custom mask", null, BreakLevel.Fatal, "CustomRegex"));
                }
                else if (!String.IsNullOrEmpty(this.GetValue()) && !IsCustomMatch(this.GetValue(), this.CustomRegex))

                    issues.Add(new ValidationIssue(this, string.Format("Please enter valid text"), null, BreakLevel.Fatal, "Text"));
            }
            else
            {
                // Check is the provided value is matched with the required TextType
                if (this.TextType == TextType.Number && Regex.IsMatch(this.GetValue(), "^\\d*[0-9]?$"))
                {
                    result = true;
                }
                else if (this.TextType == TextType.EmailAddress && Regex.IsMatch(this.GetValue(), @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$"))
                {
                    result = true;
                }
                else if (this.TextType == TextType.Decimal && Regex.IsMatch(this.GetValue(), "^\\d*[0-9](|\\.\\d*[0-9]|,\\d*[0-9])?$"))
                {
                    result = true;
                }
                else if (this.TextType == TextType.Currency && Regex.IsMatch(this.GetValue(), "^\\$?\\d+(\\.(\\d{2}))?$"))
                {
                    result = true;
                }
                else if (this.TextType == TextType.SSN && Regex.IsMatch(this.GetValue(), @"^\d{3}-\d{2}-\d{4}$"))
                {
                    result = true;
                }
                else if (this.TextType == TextType.General)
                {
                    result = true;
                }

                // Also catches any TextType without a branch above; the message shows the enum
                // name, e.g. "Please enter valid SSN".
                if (!result && !String.IsNullOrEmpty(this.GetValue()))
                    issues.Add(new ValidationIssue(this, string.Format("Please enter valid {0}", (this.TextType).ToString()), null, BreakLevel.Fatal, "Text"));
            }
            return issues.ToArray();
        }

        private static bool IsCustomMatch(string input, string pattern)
        {
            try
            {
                return Regex.IsMatch(input, pattern);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
