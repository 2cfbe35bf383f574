/*
 * Button component whose caption, outcome name and component name fall back on and follow one
 * another. Text shows "[DataName]" when DataNameRequired is set, else the stored text or, if that
 * is blank, ComponentName; OutcomePathName also falls back on ComponentName. While all three read
 * equal, setting Text or OutcomePathName, or renaming a component still captioned "Button",
 * carries the others along. Read applies stored values through the setters, and Save writes only
 * non-blank raw fields, so the fallbacks are worked out again after loading rather than persisted.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using System;
using System.Linq;

namespace Welnotec.Components
{
	[WritableAttribute]
	public sealed class SilverButton : ContentBase<object>
    {
		/// <summary>
		/// Stays null until TextFont is first assigned; from then on the setter keeps it non-null.
		/// </summary>
		private LabelAttributes buttonFontAttributes = null;
        private string dataName;
        private bool dataNameRequired;
        private bool needsConfirm = false;
        private bool specifyVisibility;
        private string confirmMessage = String.Empty;
        private string visiblityDataName;
        private string outcomePathName;
        private string text;

        [PropertyHiddenByValue("DataNameRequired", true, true)]
		[PropertyClassification(1, "Text", new string[] { "Data" })]
		[EmptyStringRule(TorveNor.BreakLevel.Medium)]
        [WritableValue]
        public string Text
        {
            get
            {
                // The data-name form wins over any stored text: with dataName "Total" the caption
                // reads "[Total]", and a null field formats as "[]".
                if (DataNameRequired)
                    return String.Format("[{0}]", this.dataName);

                if (String.IsNullOrWhiteSpace(text))
                    return this.ComponentName;
                return this.text;
            }
            set
            {
                // The check runs before text changes, so it sees the old values: with
                // ComponentName "Submit" and neither text nor outcome set, all three read
                // "Submit", so setting Text to "Go" moves the outcome name to "Go" too; once any
                // of them differs, they stay independent.
                if (OutcomePathName == Text && OutcomePathName == ComponentName)
                {
                    this.outcomePathName = value;
                }
                this.text = value;
                OnPropertyChanged("Text");
                // Both are raised because the outcome name may have changed along with the
                // caption.
                OnPropertyChanged("OutcomePathName");
            }
        }

        [PropertyClassification(2,"Data Name", new string[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true, false)]
        public string DataName
        {
            get
            {
                return this.dataName ?? String.Empty;
            }
            set
            {
                this.dataName = value ?? String.Empty;
                OnPropertyChanged("DataName");
                // Text is built from dataName when DataNameRequired is set, so its binding is
                // refreshed as well.
                OnPropertyChanged("Text");
            }
        }

        [WritableValue]
        [PropertyClassification(1,"Text from Data Name", new string[] { "Data" })]
        public bool DataNameRequired
        {
            get
            {
                return this.dataNameRequired;
            }
            set
            {
                this.dataNameRequired = value;
                OnPropertyChanged("DataNameRequired");
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Specify Visibility", new string[] { "Data" })]
        public bool SpecifyVisibility
        {
            get
            {
                return this.specifyVisibility;
            }
            set
            {
                this.specifyVisibility = value;
                OnPropertyChanged("SpecifyVisibility");
            }
        }

        [PropertyClassification(3,"Visibility Data Name", new string[] { "Data" })]
        [PropertyHiddenByValue("SpecifyVisibility", true, false)]
        [WritableValue]
        public string VisiblityDataName
        {
            get
            {
                return this.visiblityDataName ?? String.Empty;
            }
            set
            {
                this.visiblityDataName = value ?? String.Empty;
                OnPropertyChanged("VisiblityDataName");
                OnPropertyChanged("Text");
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get
            {
                return this.buttonFontAttributes;
            }
            set
            {
                // Null is swapped for a fresh LabelAttributes, so any read after a write gets a
                // non-null value.
                if (value == null)
                    this.buttonFontAttributes = new LabelAttributes();
                else
                    this.buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }

        public override string ComponentName {
            get
            {
                return base.ComponentName;
            }
            set
            {
                // Text is assigned before the base name changes, so its coupling check still sees
                // the old name: renaming from "Button" to "Save" with no text or outcome set makes
                // all three read "Save".
                if (this.Text == "Button")
                {
                    this.Text = value;
                }
                base.ComponentName = value;
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Outcome Name", new string[] { "Data" })]
        public string OutcomePathName
        {
            get
            {
                if (String.IsNullOrWhiteSpace(outcomePathName))
                    return this.ComponentName;
                return this.outcomePathName;
            }
            set
            {
                // Mirrors the Text setter: while outcome, caption and name all agree, a new
                // outcome name also becomes the stored caption.
                if (OutcomePathName == Text && OutcomePathName == ComponentName)
                {
                    this.text = value;
                }
                this.outcomePathName = value;
                OnPropertyChanged("Text");
                OnPropertyChanged("OutcomePathName");
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Needs Confirmation", new string[] { "Action Confirmation" })]
        public bool NeedsConfirm
        {
            get
            {
                return needsConfirm;
            }
            set
            {
                // Returning early on an equal value keeps the notification from firing when
                // nothing changed.
                if (this.needsConfirm == value) return;
                this.needsConfirm = value;
                OnPropertyChanged("NeedsConfirm");
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("NeedsConfirm", false, true)]
        [PropertyClassification(20, "Confirmation Message", new string[] { "Action Confirmation" })]
        public string ConfirmationMessage
        {
            get
            {
                return confirmMessage;
            }
            set
            {
                if (this.confirmMessage == value) return;
                this.confirmMessage = value;
                OnPropertyChanged("ConfirmationMessage");
            }
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Values pass through the property setters, so the coupling rules run during loading;
            // Text is applied before OutcomePathName, so a stored outcome name replaces one that
            // Text carried along.
            if (stream.ContainsValue("Text"))
                this.Text = stream.GetValue<String>("Text");
            if (stream.ContainsValue("OutcomePathName"))
                this.OutcomePathName = stream.GetValue<String>("OutcomePathName");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            // Raw fields are written only when non-blank, so a caption or outcome that merely
            // falls back on ComponentName is not saved and falls back again after reading.
            if (!String.IsNullOrWhiteSpace(text))
                stream.Add("Text", text);
            if (!String.IsNullOrWhiteSpace(outcomePathName))
                stream.Add("OutcomePathName", outcomePathName);
        }
    }
}
