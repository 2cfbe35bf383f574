/*
 * Implements a rich-text input form component whose value is held URL-encoded in ValueObject and
 * decoded by GetValue. Rule data can be sent either as the base class produces it or as plain text
 * converted from the custom HTML, depending on SendPlainTextToRules. The plain-text choice is
 * saved and loaded under its own key. Validation requires a non-blank value whenever any required
 * outcome is configured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities;
using TorveNor.Utilities.validation.Rules;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.Properties.Attributes;
using System.Web;
using TorveNor.Design.ConfigurationStorage;

namespace Welnotec.Components
{
    public class SilverRichTextBox : DataContentBase<Object, String>, ISilverFormRuleDataProducerEx
    {

        private String xmlText;

        [PropertyHiddenByValue("StaticInput", true, false)]
        [WritableValue()]
        [RichTextInputEditor(true)]
        [PropertyClassification(1, "RichText", "Data")]
        public String XmlText
        {
            get
            {
                return this.xmlText;
            }

            set
            {
                // Editable only when StaticInput is true, according to the hiding attribute.
                this.xmlText = value;
                this.OnPropertyChanged("XmlText");
            }
        }

        /// <summary>
        /// Plain text is sent to rules unless turned off.
        /// </summary>
        private Boolean sendPlainTextToRules = true;

        [WritableValue()]
        [PropertyClassification(2, "Send Plain Text to Rules", "Data")]
        public Boolean SendPlainTextToRules
        {
            get
            {
                return this.sendPlainTextToRules;
            }

            set
            {
                this.ChangeProperty(ref this.sendPlainTextToRules, value, "SendPlainTextToRules");
            }
        }

        private String defaultFont;

        [SelectStringEditor("EditorFonts", SelectStringEditorType.StringOnly)]
        [PropertyClassification(2, "Default Font", "Data")]
        [WritableValue()]
        public String DefaultFont
        {
            get
            {
                return this.defaultFont;
            }

            set
            {
                this.defaultFont = value;
                this.OnPropertyChanged("DefaultFont");
            }
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // The key is checked first, so data saved without it keeps the default of true.
            if (stream.ContainsValue("sendPlain"))
                this.sendPlainTextToRules = stream.GetValue<Boolean>("sendPlain");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            // Written under the same short key that Read looks for.
            stream.Add("sendPlain", this.sendPlainTextToRules);
        }

        private String defaultValue;

        [PropertyHidden()]
        public override String DefaultValue
        {
            get
            {
                return this.defaultValue;
            }

            set
            {
                this.defaultValue = value;
            }
        }

        private String[] editorFonts;

        [PropertyHidden()]
        public String[] EditorFonts
        {
            get
            {
                return this.editorFonts;
            }

            set
            {
                this.editorFonts = value;
            }
        }

        public Dictionary<String, Dictionary<String, Object>> ProduceDataForRules(String[] outcomePaths)
        {
            // With plain text off, the base output for all paths is returned unchanged.
            if (!this.SendPlainTextToRules)
                return base.ProduceData(outcomePaths);

            Dictionary<String, Dictionary<String, Object>> result = new Dictionary<String, Dictionary<String, Object>>();

            // Each path gets DataName mapped to plain text only if it is in RequiredOnOutputs or
            // OptionalOnOutputs; for paths ["Done", "Cancel"] with required ["Done"], only "Done"
            // appears in the result.
            foreach (string str in outcomePaths ?? new string[0])
            {
                Dictionary<String, Object> match = new Dictionary<String, Object>();
                if (!string.IsNullOrWhiteSpace(this.DataName) &&
                    (this.RequiredOnOutputs != null && Array.IndexOf(this.RequiredOnOutputs, str) != -1 ||
                    this.OptionalOnOutputs != null && Array.IndexOf(this.OptionalOnOutputs, str) != -1))
                {
                    String plain = this.GetValue() ?? string.Empty;
                    // The URL-decoded value from GetValue is converted from the custom HTML markup
                    // to plain text.
                    plain = StringUtils.ConvertCustomHtmlToAscii(plain);
                    match.Add(this.DataName, plain);
                }

                // Paths with no entry are left out rather than mapped to empty dictionaries.
                if (match.Count > 0)
                    result.Add(str, match);
            }

            return result;
        }

        protected override String GetValue()
        {
            // Stored text is URL-decoded on every read; null becomes an empty string.
            return this.ValueObject != null ? HttpUtility.UrlDecode(this.ValueObject.ToString()) : string.Empty;
        }

        protected override void SetValue(String value)
        {
            // Null is stored as an empty string in both places, so later reads never see null.
            this.ConsumeDataReturnValue = value ?? string.Empty;
            this.ValueObject = value ?? string.Empty;
        }

        public override ValidationIssue[] GetRuntimeValidationIssues()
        {
            // A null result from the base is treated as no issues.
            List<ValidationIssue> result = new List<ValidationIssue>(base.GetRuntimeValidationIssues()??new ValidationIssue[]{});
            // The message uses DataName, or an empty name when it is null.
            if (string.IsNullOrWhiteSpace(this.GetValue()) && !ArrayUtilities.IsEmpty(this.RequiredOnOutputs))
                result.Add(new ValidationIssue(this, string.Format("'{0}' must be specified", this.DataName ?? "")));

            return result.ToArray();
        }

    }

}
