/*
 * A multi-line text component whose design-time Text is stored as DefaultValue, and turning static
 * input off clears that default. Runtime values come from ValueObject with URL decoding.
 * Validation appends an issue when the decoded value is empty while RequiredOnOutputs is not
 * empty.
 */
using System.Collections.Generic;
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Web;
using TorveNor.Utilities;


namespace Welnotec.Components
{
    public class SilverTextArea : DataContentBase<object, string>
    {
     
     

        [PropertyHiddenByValue("StaticInput", true)]
        [LongTextPropertyEditor(70)]
        [PropertyClassification(5, "Text", new string[] { "Data" })]
        public string Text
        {
            get
            {
                // Null and empty defaults both come back as string.Empty, so Text never returns
                // null.
                return !string.IsNullOrEmpty(this.DefaultValue) ? this.DefaultValue : string.Empty;
            }
            set
            {
                this.DefaultValue = value;
            }
        }
        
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
                base.DefaultValue = value;
            }
        }
        [PropertyClassification(0, "Static Input", new string[] { "Data" })]
        [WritableValue]
        public override bool StaticInput
        {
            get
            {
                return base.StaticInput;
            }
            set
            {
                base.StaticInput = value;
                // Switching static input off drops any typed default by setting it to null;
                // switching it on keeps the current default.
                if (!value)
                {
                    this.DefaultValue = null;
                }
            }
        }

        protected override string GetValue()
        {
            // ValueObject is cast to string, so a non-string value throws InvalidCastException;
            // the text is then URL-decoded, e.g. "a%20b" becomes "a b".
            return HttpUtility.UrlDecode((string)this.ValueObject);
        }

        protected override void SetValue(string value)
        {
            this.ValueObject = value;
            this.ConsumeDataReturnValue = value;
        }

        public override ValidationIssue[] GetRuntimeValidationIssues()
        {
            // A null base result is treated as no issues before this component's own check is
            // appended.
            var issues = new List<ValidationIssue>(base.GetRuntimeValidationIssues() ?? new ValidationIssue[0]);

            if (string.IsNullOrEmpty(this.GetValue()) && !this.RequiredOnOutputs.IsEmpty())
                issues.Add(new ValidationIssue(this, string.Format("'{0}' must be specified", this.DataName ?? "")));
            return issues.ToArray();
        }

    }
}
