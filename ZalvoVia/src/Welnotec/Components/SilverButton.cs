/*
 * Implements a form button that exposes a single outcome path and shows text taken either from a
 * form data value or from its own Text. Text, OutcomePathName and ComponentName feed into each
 * other. While SyncTextAndPath is on, text and outcome copy each other. Changing the outcome
 * renames the component to "Button: <outcome>" when the name still follows the old outcome.
 * Setting a name with that prefix sets the outcome. Read and Save persist the text, the outcome,
 * the sync flag and translation. At run time, InputData declares the values the form must supply,
 * and ConsumeData applies them to TypedContent, which it returns through ConsumeDataReturnValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.validation.Rules;


namespace Welnotec.Components
{
    [Writable]
    public sealed class SilverButton : ContentBase<Object>,
        ISilverFormOutcomePathProvider,
        ISilverFormDataConsumer,
        IDataConsumer {

        LabelAttributes buttonFontAttributes;
        /// <summary>
        /// The same control instance is reused across ConsumeData calls, so anything a call does
        /// not assign keeps its earlier value.
        /// </summary>
        public ButtonControl TypedContent = new ButtonControl();

        private string dataName;
        private bool dataNameRequired;

        private bool specifyVisibility;
        private string visiblityDataName;

        private bool syncTextAndPath = true;
        private bool translate = true;

        private string outcomePathName;
        private string text;

        [PropertyHiddenByValue("DataNameRequired", true, true)]
        [PropertyClassificationAttribute(30, "Text", "Data")]
        [EmptyStringRule(BreakLevel.Moderate)]
        [WritableValue]
        public string Text {
            get {
                // In the designer this shows a placeholder built from the data name, for example
                // "[Total]", or "[n/a]" when the name is blank.
                if (dataNameRequired) return String.Format("[{0}]", String.IsNullOrWhiteSpace(dataName) ? "n/a" : dataName);
                // Falls back to OutcomePathName, which in turn falls back to ComponentName.
                if (String.IsNullOrWhiteSpace(text)) return OutcomePathName;
                return text;
            }
            set {
                // While sync is on, Text and OutcomePathName set each other. The ChangeProperty
                // result decides whether each step goes on.
                if (ChangeProperty<string>( ref text, value, "Text") && SyncTextAndPath) {
                    OutcomePathName = text;
                }
            }
        }

        [PropertyClassificationAttribute(40, "Translate Text", "Data")]
        public bool Translate
        {
            get { return translate; }
            set { ChangeProperty<bool>(ref translate, value, "Translate"); }
        }

        [WritableValue]
        [PropertyClassificationAttribute(30, "Data Name", "Data")]
        [PropertyHiddenByValue("DataNameRequired", true, false)]
        public string DataName {
            get { return dataName ?? String.Empty; }
            // Also raises a change for Text, because the Text getter displays the data name.
            set { ChangeProperty<string>(ref dataName, value ?? string.Empty, "DataName", "Text"); }
        }

        [WritableValue]
        [PropertyClassificationAttribute(20, "Text from Data Name", "Data")]
        public bool DataNameRequired {
            get { return dataNameRequired; }
            // Also raises a change for Text, because this flag switches the Text getter to the
            // data-name placeholder.
            set { ChangeProperty<bool>(ref dataNameRequired, value, "DataNameRequired", "Text"); }
        }

        [WritableValue]
        [PropertyClassificationAttribute(50, "Specify Visibility", "Data")]
        public bool SpecifyVisibility {
            get { return specifyVisibility; }
            set { ChangeProperty<bool>(ref specifyVisibility, value, "SpecifyVisibility"); }
        }

        [PropertyClassificationAttribute(60, "Visibility Data Name", "Data")]
        [PropertyHiddenByValue("SpecifyVisibility", true, false)]
        [WritableValue]
        public string VisiblityDataName {
            get { return visiblityDataName ?? String.Empty; }
            set { ChangeProperty<string>(ref visiblityDataName, value ?? String.Empty, "VisiblityDataName"); }
        }

        [PropertyClassificationAttribute(2, "Button Font Attributes", "Common")]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes TextFont {
            get { return buttonFontAttributes; }
            set {
                // Null becomes default attributes, so the editor never receives null back after a
                // set.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }

        [PropertyClassificationAttribute(0, "Name", "Common")]
        [WritableValue]
        public override string ComponentName {
            get { return base.ComponentName; }
            set {
                base.ComponentName = value;
                // For example, naming the component "Button: Approve" sets the outcome to
                // "Approve".
                if (base.ComponentName != null && base.ComponentName.StartsWith("Button: ")) {
                    OutcomePathName = base.ComponentName.Substring("Button: ".Length);
                }
            }
        }

        [PropertyClassificationAttribute(10, "Outcome Name", "Data")]
        [Decisions.Silverlight.UI.Forms.OutcomePathNameValidation]
        [WritableValue]
        public string OutcomePathName
        {
            get {
                if (String.IsNullOrWhiteSpace(outcomePathName))
                    return ComponentName;
                return outcomePathName;
            }
            set {
                // The raw old value is captured first, so the code can check whether the component
                // name was still following the previous outcome.
                string oldValue = outcomePathName;
                if (ChangeProperty<string>(ref outcomePathName, value, "OutcomePathName")) {
                    if (SyncTextAndPath)
                        Text = outcomePathName;
                    // For example, if the outcome changes from "Approve" to "Reject" and the name
                    // is "Approve" or "Button: Approve", the name becomes "Button: Reject". That
                    // rename feeds "Reject" back into this setter.
                    if (ComponentName == oldValue || ComponentName == String.Format("Button: {0}", oldValue))
                        ComponentName = String.Format("Button: {0}", OutcomePathName);
                }
            }
        }

        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream) {

            base.Read(stream);
            // If the stream has no syncText key, sync is turned off before Text and
            // OutcomePathName are restored, so restoring one does not overwrite the other. If sync
            // is on, the outcome is restored last and its value ends up in Text as well.
            if (stream.ContainsValue("syncText"))
                SyncTextAndPath = stream.GetValue<bool>("syncText");
            else SyncTextAndPath = false;

            if (stream.ContainsValue("Text"))
                Text = stream.GetValue<string>("Text");
            if (stream.ContainsValue("OutcomePathName"))
                OutcomePathName = stream.GetValue<string>("OutcomePathName");
            if (stream.ContainsValue("Translate"))
                Translate = stream.GetValue<bool>("Translate");

        }
        public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream) {
            base.Save(stream);
            // Saves the raw fields rather than the getters, so fallback values are not stored.
            // Blank values are left out, and Read then leaves them unset.
            if (!String.IsNullOrWhiteSpace(text))
                stream.Add("Text", text);
            if (!String.IsNullOrWhiteSpace(outcomePathName))
                stream.Add("OutcomePathName", outcomePathName);
            stream.Add("syncText", syncTextAndPath);
            stream.Add("Translate", Translate);
        }

        

        [PropertyClassificationAttribute(40, "Sync Text with Outcome Name", "Data")]
        [PropertyHiddenByValue("DataNameRequired", true, true)]
        public bool SyncTextAndPath {
            get { return syncTextAndPath; }
            set {
                // Turning sync on copies the outcome into Text. Turning it off leaves both values
                // as they are.
                if (ChangeProperty<bool>(ref syncTextAndPath, value, "SyncTextAndPath") && syncTextAndPath) {
                    Text = OutcomePathName;
                }
            }
        }

        public string[] PossibleOutcomeNames
        {
            get
            {
                // Because OutcomePathName falls back to ComponentName, the array is empty only
                // when both are empty, and it otherwise holds exactly one name.
                if (String.IsNullOrEmpty(OutcomePathName))
                    return new string[0];
                return new string[]{ OutcomePathName };
            }
        }

        [PropertyClassificationAttribute(10, "Needs Confirmation", "Action Confirmation")]
        [WritableValue]
        public bool NeedsConfirm
        {
            get{
                return needsConfirm;
            }

            set{
                // An unchanged value returns early, so no change notification is raised.
                if (needsConfirm == value)
                    return;

                needsConfirm = value;
                OnPropertyChanged("NeedsConfirm");
            }
        }

        [PropertyClassificationAttribute(20, "Confirmation Message", "Action Confirmation")]
        [PropertyHiddenByValue("NeedsConfirm", false, true)]
        [WritableValue]
        public String ConfirmationMessage
        {
            get{
                return confirmMessage;
            }

            set{
                if (confirmMessage == value)
                    return;

                confirmMessage = value;
                OnPropertyChanged("ConfirmationMessage");
            }
        }

        bool needsConfirm = false;

        string confirmMessage = String.Empty;

        /// <summary>
        /// ConsumeData sets this to TypedContent.
        /// </summary>
        public object ConsumeDataReturnValue { get; set; }

        public DataDescription[] InputData
        {
            get{
                List<DataDescription> descriptions = new List<DataDescription>();
                // Declares a bool input for visibility when that option is on, and a string input
                // for the text only when a data name is set.
                if(specifyVisibility)
                    descriptions.Add(new DataDescription(new DecisionsNativeType(typeof(bool)), visiblityDataName, false, true, true));
                if (DataNameRequired && !String.IsNullOrEmpty(DataName))
                    descriptions.Add(new DataDescription(new DecisionsNativeType(typeof(string)), dataName, false, false, true));
                // Returns null instead of an empty array when the button needs no input.
                if(descriptions.Count > 0)
                    return descriptions.ToArray();
                return null;
            }
        }

        public void ConsumeData(IDictionary<string, object> data)
        {
            Object buttonText;
            // A missing key gives empty content, and a null value becomes an empty string.
            if(dataNameRequired){
                if(data.ContainsKey(DataName)){
                    buttonText = data[DataName];
                    TypedContent.Content = (buttonText ?? String.Empty).ToString();
                }
                else
                {
                    TypedContent.Content = "";
                }   
            }else{
                // Uses the Text getter, so the content may be the outcome name or the component
                // name.
                TypedContent.Content = Text;
            }

            if(SpecifyVisibility) {
                // A missing visibility key turns off ConsiderVisibility. When SpecifyVisibility is
                // off, the earlier visibility settings on TypedContent are left unchanged.
                if(data.ContainsKey(VisiblityDataName)){
                    TypedContent.ConsiderVisibility = true;
                    buttonText = data[VisiblityDataName];
                    // The variable is reused here for the visibility value. A null or non-bool
                    // value leaves the button visible.
                    bool? boolVal = buttonText as bool? ?? buttonText as bool?;
                    bool enabled = boolVal == null ? true : (bool) boolVal;
                    TypedContent.Visibility = enabled;
                }
                else
                {
                    TypedContent.ConsiderVisibility = false;
                }
            }
            this.ConsumeDataReturnValue = TypedContent;
        }

    }
}
