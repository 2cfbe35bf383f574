/*
 * A form button that offers one outcome path and can declare inputs for a visibility flag and for
 * its label text. Text, OutcomePathName and ComponentName feed one another. When sync is on,
 * setting Text copies it into OutcomePathName and setting OutcomePathName copies it back into
 * Text. A ComponentName of the form "Button: X" sets the outcome to X, and renaming the outcome
 * renames a component that still carries the old outcome name. Read restores SyncTextAndPath first
 * and then Text, OutcomePathName and Translate, and Save writes the raw fields so that derived
 * fallbacks are not stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.FileSystem;
using TorveNor.Utilities.validation.Rules;

using Silverlight.Basic.Key;
using Silverlight.Basic.Silverlight;
using Silverlight.Basic.Silverlight.SilverlightFileSystem;
using Decisions.Silverlight.UI.DataFlow.Distribute;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.PageFlow;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    [TorveNor.Design.ConfigurationStorage.Attributes.Writable]
    public sealed class SilverButton : ContentBase<object>, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormOutcomePathProvider, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormDataConsumer
    {
        LabelAttributes buttonFontAttributes;
        string dataName;
        bool dataNameRequired;
        bool specifyVisibility;
        string visiblityDataName;
        /// <summary>
        /// Starts true for new buttons, but Read sets it false when a stored configuration lacks
        /// the "syncText" key.
        /// </summary>
        private bool syncTextAndPath = true;
        private bool translate = true;
        string outcomePathName;
        bool needsConfirm = false;
        string confirmMessage = String.Empty;
        string text;


        /// <summary>
        /// Incoming data is not read here; the inputs declared by InputData are not consumed in
        /// this class.
        /// </summary>
        public void ConsumeData(IDictionary<String, Object> data) { }
        /// <summary>
        /// Adds a Boolean input named by visiblityDataName when SpecifyVisibility is on, and a
        /// string input named by DataName when DataNameRequired is on and a name is set. It returns
        /// null rather than an empty array when neither applies; for example, SpecifyVisibility on
        /// and DataNameRequired off gives one description.
        /// </summary>
        public DataDescription[] InputData
        {
            get
            {
                List<DataDescription> dataDescriptionList = new List<DataDescription>();
                if (specifyVisibility) dataDescriptionList.Add(new DataDescription((TorveNor.Design.Flow.Mapping.DecisionsNativeType)typeof(Boolean) , visiblityDataName, false, true, true));
                if (DataNameRequired && !string.IsNullOrEmpty(DataName)) dataDescriptionList.Add(new DataDescription((TorveNor.Design.Flow.Mapping.DecisionsNativeType)typeof(string) , dataName, false, false, true));
                return dataDescriptionList.Count > 0 ? dataDescriptionList.ToArray() : null;
            }
        }
        [EmptyStringRule(BreakLevel.Minor)]
        [PropertyHiddenByValue("DataNameRequired", true, true)]
        [WritableValue]
        [PropertyClassification(30, "Text", new String[] { "Data" })]
        public string Text
        {
            get
            {
                // With DataNameRequired on, the label is the data name in brackets, for example
                // "[Customer]", or "[n/a]" for a blank name. Otherwise a blank text falls back to
                // OutcomePathName, which in turn falls back to ComponentName.
                if (dataNameRequired) return "[" + (string.IsNullOrWhiteSpace(this.dataName) ? "n/a" : dataName) + "]";
                else if (string.IsNullOrWhiteSpace(text)) return this.OutcomePathName;
                else return text;
            }
            set
            {
                // The outcome name is mirrored only when ChangeProperty reports a change and sync
                // is on. Because the outcome setter writes Text back, the round trip ends once
                // ChangeProperty sees the same value again.
                if (this.ChangeProperty(ref text, value, "Text") && SyncTextAndPath)
                    OutcomePathName = text;
            }
        }

        /// <summary>
        /// Carries no WritableValue attribute; Save and Read persist it explicitly under
        /// "Translate".
        /// </summary>
        [PropertyClassification(40, "Translate Text", new String[] { "Data" }) ]
        public bool Translate
        {
            get
            {
                return translate;
            }
            set
            {
                this.ChangeProperty(ref translate, value, "Translate");
            }
        }

        [PropertyClassification(30, "Data Name", new String[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true)]
        public string DataName
        {
            get
            {
                return dataName ?? string.Empty;
            }
            set
            {
                // Null is stored as "", and a "Text" notification is raised as well because the
                // bracketed label in the Text getter is built from this name.
                this.ChangeProperty(ref dataName, value ?? string.Empty, "DataName", "Text");
            }
        }

        [PropertyClassification(20, "Text from Data Name", new String[] { "Data" })]
        [WritableValue]
        public bool DataNameRequired
        {
            get
            {
                return dataNameRequired;
            }
            set
            {
                // Also notifies "Text", because this flag switches the Text getter between the
                // bracketed data name and the plain text.
                this.ChangeProperty(ref dataNameRequired, value, "DataNameRequired", "Text");
            }
        }

        [PropertyClassification(50, "Specify Visibility", new String[] { "Data" })]
        [WritableValue]
        public bool SpecifyVisibility
        {
            get
            {
                return specifyVisibility;
            }
            set
            {
                this.ChangeProperty(ref specifyVisibility, value, "SpecifyVisibility");
            }
        }
        
        [PropertyClassification(60, "Visibility Data Name", new String[] { "Data" })]
        [PropertyHiddenByValue("SpecifyVisibility", true)]
        [WritableValue]
        public string VisiblityDataName
        {
            get
            {
                return visiblityDataName ?? string.Empty;
            }
            set
            {
                this.ChangeProperty(ref visiblityDataName, value ?? string.Empty, "VisiblityDataName");
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Button Font Attributes", new String[] { "Common" })]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get
            {
                return buttonFontAttributes;
            }
            set
            {
                // A null assignment is turned into a new LabelAttributes, but the getter still
                // returns null until a setter call first happens.
                if (value == null) buttonFontAttributes = new LabelAttributes();
                else buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }

        [PropertyClassification(0, "Name", new string[] { "Common" })]
        [WritableValue]
        public override string ComponentName
        {
            get { return base.ComponentName; }
            set
            {
                base.ComponentName = value;
                // For example, ComponentName "Button: Submit" sets OutcomePathName to "Submit";
                // names without that prefix leave the outcome alone.
                if (base.ComponentName != null && base.ComponentName.StartsWith("Button: "))
                {
                    OutcomePathName = base.ComponentName.Substring("Button: ".Length);
                }
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Outcome Name", new String[] { "Data" })]
        [Decisions.Silverlight.UI.Forms.OutcomePathNameValidation()]
        public string OutcomePathName
        {
            get
            {
                // A blank or whitespace outcome falls back to ComponentName, so
                // PossibleOutcomeNames has a name whenever the component has one.
                if (string.IsNullOrWhiteSpace(outcomePathName)) return this.ComponentName;
                else return outcomePathName;
            }
            set
            {
                // The previous outcome is captured before the change so the rename check below can
                // compare ComponentName with it.
                string oldName = outcomePathName;
                if (this.ChangeProperty(ref outcomePathName, value, "OutcomePathName"))
                {
                    if (syncTextAndPath) this.Text = outcomePathName;
                    // Renames the component only when it still equals the old outcome, bare or
                    // with the "Button: " prefix. For example, ComponentName "Button: Go" with the
                    // outcome changed from "Go" to "Submit" becomes "Button: Submit". Its setter
                    // then assigns "Submit" again, which ChangeProperty treats as no change.
                    if (this.ComponentName == oldName || this.ComponentName == String.Format("Button: {0}", oldName))
                        ComponentName = String.Format("Button: {0}", this.OutcomePathName);
                }
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Needs Confirmation", new string[] { "Action Confirmation" })]
        public bool NeedsConfirm
        {
            get { return needsConfirm; }
            set
            {
                if (needsConfirm == value) return;
                needsConfirm = value;
                OnPropertyChanged("NeedsConfirm");
            }
        }

        [PropertyClassification(20, "Confirmation Message", new string[] { "Action Confirmation" })]
        [WritableValue]
        [PropertyHiddenByValue("NeedsConfirm", false, true)]
        public string ConfirmationMessage
        {
            get { return confirmMessage; }
            set
            {
                if (confirmMessage == value) return;
                confirmMessage = value;
                OnPropertyChanged("ConfirmationMessage");
            }
        }

        /// <summary>
        /// Sync is set before Text and OutcomePathName so that their setters know whether to mirror
        /// each other. With sync on, OutcomePathName is loaded last and overwrites the loaded Text
        /// with the outcome name.
        /// </summary>
        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);
            // A missing "syncText" key loads as sync off, not as the true that new instances start
            // with.
            if (stream.ContainsValue("syncText"))
                SyncTextAndPath = stream.GetValue<bool>("syncText");
            else
                SyncTextAndPath = false;

            if (stream.ContainsValue("Text"))
                Text = stream.GetValue<string>("Text");
            if (stream.ContainsValue("OutcomePathName"))
                OutcomePathName = stream.GetValue<string>("OutcomePathName");
            if (stream.ContainsValue("Translate"))
                Translate = stream.GetValue<bool>("Translate");
        }

        /// <summary>
        /// Saves the raw text and outcomePathName fields rather than the properties, so fallbacks
        /// such as "[n/a]" or the component name are not written. Blank values are left out, and
        /// Read then keeps the current values.
        /// </summary>
        public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
        {
            base.Save(stream);
            if (!string.IsNullOrWhiteSpace(text)) stream.Add("Text", text);
            if (!string.IsNullOrWhiteSpace(outcomePathName)) stream.Add("OutcomePathName", outcomePathName);
            stream.Add("syncText", syncTextAndPath);
            stream.Add("Translate", Translate);
        }
        
        /// <summary>
        /// Carries no WritableValue attribute; it is persisted by Save and Read under the key
        /// "syncText".
        /// </summary>
        [PropertyClassification(40, "Sync Text with Outcome Name", new String[] { "Data" })]
        [PropertyHiddenByValue("DataNameRequired", true, true)]
        public bool SyncTextAndPath
        {
            get
            {
                return syncTextAndPath;
            }
            set
            {
                // Turning sync on copies the current outcome name into Text immediately; turning
                // it off leaves Text as it is.
                if (this.ChangeProperty(ref syncTextAndPath, value, "SyncTextAndPath") && syncTextAndPath)
                {
                    Text = OutcomePathName;
                }
            }
        }

        public string[] PossibleOutcomeNames
        {
            get
            {
                // An empty array results only when the outcome is blank and ComponentName is null
                // or empty, because the getter falls back to the component name.
                if (string.IsNullOrEmpty(OutcomePathName)) return new string[] { };
                return new[] { OutcomePathName };
            }
        }
    }
}
